// Stand-in for Borland's VCL for .NET unit Borland.Vcl.Forms; not that library.
// A form is a Windows Forms Form; TForm(AOwner) reads the class's text form file (.nfm) the way
// the VCL's form streaming does. Application runs the Windows Forms message loop.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using WF = System.Windows.Forms;
using Borland.Vcl.Classes;
using Borland.Vcl.Controls;

namespace Borland.Vcl.Forms
{
    /// <summary>Only selects the TForm constructor that makes a form without its form file.</summary>
    public struct __n5282dcb73b7e25acd120ba7d { }

    public enum TBorderStyle { bsNone, bsSingle }
    public enum TFormBorderStyle { bsNone, bsSingle, bsSizeable, bsDialog, bsToolWindow, bsSizeToolWin }
    public enum TPosition { poDesigned, poDefault, poDefaultPosOnly, poDefaultSizeOnly, poScreenCenter, poDesktopCenter, poMainFormCenter, poOwnerFormCenter }

    public class TForm : TWinControl
    {
        private TModalResult FModalResult;
        private TFormBorderStyle FBorderStyle = TFormBorderStyle.bsSizeable;
        private TPosition FPosition;

        /// <summary>Creates the form and reads its form file, resource "ClassName.nfm" of the class's assembly.</summary>
        public TForm(Component AOwner) : this(AOwner, 0, default(__n5282dcb73b7e25acd120ba7d))
        {
            // A missing resource raises InvalidOperationException here, where the VCL raises
            // EResNotFound.
            new TFormReader(this).Read();
        }

        /// <summary>Creates the form without reading a form file.</summary>
        public TForm(Component AOwner, int Dummy, __n5282dcb73b7e25acd120ba7d @as) : base(AOwner)
        {
            FVisible = false;
            Form.StartPosition = WF.FormStartPosition.Manual;
        }

        protected override WF.Control CreateNativeControl() { return new WF.Form(); }

        private WF.Form Form { get { return (WF.Form)NativeControl; } }

        public int ClientWidth { get { return Form.ClientSize.Width; } set { Form.ClientSize = new Size(value, Form.ClientSize.Height); } }
        public int ClientHeight { get { return Form.ClientSize.Height; } set { Form.ClientSize = new Size(Form.ClientSize.Width, value); } }

        public TFormBorderStyle BorderStyle
        {
            get { return FBorderStyle; }
            set
            {
                FBorderStyle = value;
                var Styles = new[] { WF.FormBorderStyle.None, WF.FormBorderStyle.FixedSingle, WF.FormBorderStyle.Sizable, WF.FormBorderStyle.FixedDialog, WF.FormBorderStyle.FixedToolWindow, WF.FormBorderStyle.SizableToolWindow };
                Form.FormBorderStyle = Styles[(int)value];
                Form.MinimizeBox = Form.MaximizeBox = value != TFormBorderStyle.bsDialog;
            }
        }

        public TPosition Position
        {
            get { return FPosition; }
            set
            {
                FPosition = value;
                // poDefault and poDefaultSizeOnly only get a default location here and keep the
                // form's set size, while the VCL lets Windows choose their size as well.
                Form.StartPosition = value == TPosition.poDesigned ? WF.FormStartPosition.Manual
                    : value == TPosition.poScreenCenter || value == TPosition.poDesktopCenter ? WF.FormStartPosition.CenterScreen
                    : value == TPosition.poMainFormCenter || value == TPosition.poOwnerFormCenter ? WF.FormStartPosition.CenterParent
                    : WF.FormStartPosition.WindowsDefaultLocation;
            }
        }

        /// <summary>Setting a result other than mrNone closes a modal form; ShowModal returns it.</summary>
        public TModalResult ModalResult
        {
            get { return FModalResult; }
            set
            {
                FModalResult = value;
                if (value != TModalResult.mrNone && Form.Modal)
                    Form.DialogResult = value <= TModalResult.mrNo ? (WF.DialogResult)(int)value : WF.DialogResult.OK;
            }
        }

        // Written by the form designer; no effect here.
        public int PixelsPerInch { get; set; } = 96;
        public int TextHeight { get; set; }
        public bool OldCreateOrder { get; set; }

        /// <summary>Shows the form modally and returns the TModalResult that closed it, as an integer.</summary>
        public int ShowModal()
        {
            // The VCL raises EInvalidOperation when ShowModal is called on a form that is already
            // visible; this method makes no such check.
            FModalResult = TModalResult.mrNone;
            FVisible = true;
            try
            {
                var Result = Form.ShowDialog();
                if (FModalResult == TModalResult.mrNone) FModalResult = (TModalResult)(int)Result;
            }
            finally
            {
                FVisible = false;
            }
            return (int)FModalResult;
        }

        public void Show() { Visible = true; }
        public void Close() { Form.Close(); FVisible = false; }
    }

    public class TApplication : Component
    {
        public TForm MainForm { get; private set; }

        /// <summary>
        /// Does nothing here, while the VCL's Initialize calls InitProc when one is set.
        /// </summary>
        public void Initialize() { }

        /// <summary>Creates a form owned by the application; the first one created is the main form.</summary>
        public TForm CreateForm(Type InstanceClass)
        {
            var Result = (TForm)TFormReader.Invoke(InstanceClass.GetConstructor(new[] { typeof(Component) }), null, new object[] { this });
            if (MainForm == null) MainForm = Result;
            return Result;
        }

        /// <summary>Shows the main form and runs the message loop until it closes.</summary>
        public void Run()
        {
            if (MainForm == null) return;
            MainForm.Visible = true;
            WF.Application.Run((WF.Form)MainForm.NativeControl);
        }

        /// <summary>Handles the messages waiting in the queue, so windows repaint.</summary>
        public void ProcessMessages() { WF.Application.DoEvents(); }
    }

    public static class Unit
    {
        public static readonly TApplication Application = new TApplication();
    }

    /// <summary>
    /// Reads a text form file: nested "object Name: TClass ... end" blocks of "Prop = value" lines.
    /// Components are created with the form as owner, named, marked csLoading, parented to the
    /// enclosing control and stored in the form's field of the same name. Event properties bind to
    /// the form's method of that name; other names are enum values or, once every component exists,
    /// references to the form's components. Then Loaded runs on each component and on the form.
    /// </summary>
    internal class TFormReader
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private readonly TForm FForm;
        private readonly List<Component> FCreated = new List<Component>();
        private readonly List<Action> FFixups = new List<Action>();
        private string FText;
        private int FPos;

        private class Ident { public string Name; }

        public TFormReader(TForm Form) { FForm = Form; }

        public void Read()
        {
            string ResName = FForm.GetType().Name + ".nfm";
            using (var S = FForm.GetType().Assembly.GetManifestResourceStream(ResName))
            {
                if (S == null) throw new InvalidOperationException("Resource " + ResName + " not found");
                FText = new StreamReader(S, Encoding.UTF8).ReadToEnd();
            }
            SetLoading(FForm);
            ReadObject(null);
            foreach (var Fixup in FFixups) Fixup();
            foreach (var C in FCreated) CallLoaded(C);
            CallLoaded(FForm);
        }

        private static void SetLoading(Component C)
        {
            TComponentHelper.set_ComponentState(C, TComponentHelper.get_ComponentState(C) | TComponentState.csLoading);
        }

        private static void CallLoaded(Component C)
        {
            var M = C.GetType().GetMethod("Loaded", Members, null, Type.EmptyTypes, null);
            if (M == null) TComponentHelper.Loaded(C);
            else Invoke(M, C, null);
        }

        /// <summary>Calls through reflection; an exception comes out as it was thrown.</summary>
        internal static object Invoke(MethodBase M, object Target, object[] Args)
        {
            try
            {
                return M is ConstructorInfo Ctor && Target == null ? Ctor.Invoke(Args) : M.Invoke(Target, Args);
            }
            catch (TargetInvocationException E)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(E.InnerException).Throw();
                throw;
            }
        }

        private void ReadObject(TControl Parent)
        {
            string Keyword = Next();
            // 'inherited' and 'inline' are read like 'object', so a nested one always creates a
            // new component. In the VCL they change a component the ancestor form already made,
            // and a root 'inherited' first reads the ancestor's form file.
            if (Keyword != "object" && Keyword != "inherited" && Keyword != "inline") throw Error("'object' expected");
            string Name = Next();
            Expect(":");
            string ClassName = Next();
            var Comp = Parent == null ? FForm : Create(ClassName, Name, Parent);
            if (Parent == null) TComponentHelper.SetName(FForm, Name);
            while (Peek() != "end")
            {
                if (Peek() == "object" || Peek() == "inherited" || Peek() == "inline")
                {
                    ReadObject(Comp as TWinControl ?? Parent);
                    continue;
                }
                string Prop = Next();
                Expect("=");
                SetProperty(Comp, Prop, ReadValue());
            }
            Next();
        }

        private Component Create(string ClassName, string Name, TControl Parent)
        {
            Type T = FindType(FForm.GetType().Assembly, ClassName) ?? FindType(typeof(TForm).Assembly, ClassName);
            if (T == null) throw Error("Class " + ClassName + " not found");
            var Ctor = T.GetConstructor(new[] { typeof(Component) });
            if (Ctor == null) throw Error(ClassName + " has no constructor (Component AOwner)");
            var C = (Component)Invoke(Ctor, null, new object[] { FForm });
            TComponentHelper.SetName(C, Name);
            SetLoading(C);
            if (C is TControl Control && Parent is TWinControl) Control.Parent = (TWinControl)Parent;
            var Field = FForm.GetType().GetField(Name, Members);
            if (Field != null && Field.FieldType.IsInstanceOfType(C)) Field.SetValue(FForm, C);
            FCreated.Add(C);
            return C;
        }

        private static Type FindType(Assembly A, string Name)
        {
            return A.GetTypes().FirstOrDefault(T => T.Name == Name && typeof(Component).IsAssignableFrom(T));
        }

        private static PropertyInfo FindProperty(Type T, string Name)
        {
            // The most derived declaration wins, so a property re-published with "new" is the one set.
            for (; T != null; T = T.BaseType)
            {
                var P = T.GetProperty(Name, Members | BindingFlags.DeclaredOnly);
                if (P != null) return P;
            }
            return null;
        }

        private void SetProperty(Component Comp, string Path, object Value)
        {
            object Target = Comp;
            string[] Parts = Path.Split('.');
            PropertyInfo P = null;
            for (int I = 0; I < Parts.Length; I++)
            {
                if (I > 0) Target = P.GetValue(Target);
                P = FindProperty(Target.GetType(), Parts[I]);
                if (P == null) throw Error("Property " + Path + " of " + TComponentHelper.GetName(Comp) + " does not exist");
            }
            Type T = P.PropertyType;
            var Id = Value as Ident;
            if (Id != null && typeof(Delegate).IsAssignableFrom(T))
            {
                var M = FForm.GetType().GetMethod(Id.Name, Members);
                if (M == null) throw Error("Method " + Id.Name + " not found");
                P.SetValue(Target, Delegate.CreateDelegate(T, FForm, M));
            }
            else if (Id != null && !T.IsEnum)
            {
                object Owner = Target;
                FFixups.Add(() =>
                {
                    // Only the form's own components are searched here; the VCL also resolves a
                    // dotted reference to a component of another form.
                    var Ref = TComponentHelper.FindComponent(FForm, Id.Name);
                    if (Ref == null) throw new InvalidOperationException("Component " + Id.Name + " not found");
                    P.SetValue(Owner, Ref);
                });
            }
            else P.SetValue(Target, Convert(Id != null ? Id.Name : Value, T));
        }

        private static object Convert(object Value, Type T)
        {
            if (T.IsEnum)
            {
                if (Value is string Name) return Enum.Parse(T, Name);
                if (Value is string[] Set) return Enum.ToObject(T, Set.Aggregate(0L, (A, N) => A | System.Convert.ToInt64(Enum.Parse(T, N))));
                return Enum.ToObject(T, Value);
            }
            if (T == typeof(char)) return ((string)Value)[0];
            var Implicit = T.GetMethod("op_Implicit", new[] { typeof(int) });
            if (Implicit != null && Value is long) return Implicit.Invoke(null, new object[] { System.Convert.ToInt32(Value) });
            return System.Convert.ChangeType(Value, T, CultureInfo.InvariantCulture);
        }

        private object ReadValue()
        {
            string Token = Next();
            char C = Token[0];
            if (C == '\'' || C == '#')
            {
                var S = new StringBuilder(Token.Substring(1));
                while (Peek() == "+")
                {
                    Next();
                    S.Append(Next().Substring(1));
                }
                return S.ToString();
            }
            if (C == '[')
            {
                var Names = new List<string>();
                for (string T = Next(); T != "]"; T = Next()) if (T != ",") Names.Add(T);
                return Names.ToArray();
            }
            if (C == '-' || C == '$' || char.IsDigit(C))
            {
                if (C == '$') return long.Parse(Token.Substring(1), NumberStyles.HexNumber);
                if (Token.IndexOfAny(new[] { '.', 'E', 'e' }) >= 0) return double.Parse(Token, CultureInfo.InvariantCulture);
                return long.Parse(Token, CultureInfo.InvariantCulture);
            }
            if (Token == "True" || Token == "False") return Token == "True";
            if (char.IsLetter(C) || C == '_') return new Ident { Name = Token };
            // Values the VCL's text format also allows, such as '(' string lists, '<' collections
            // and '{' binary data, reach this error here.
            throw Error("Unexpected " + Token);
        }

        private void Expect(string Token)
        {
            if (Next() != Token) throw Error("'" + Token + "' expected");
        }

        private string Peek()
        {
            int Save = FPos;
            string Result = Next();
            FPos = Save;
            return Result;
        }

        /// <summary>The next token; a string comes back decoded, behind a leading quote.</summary>
        private string Next()
        {
            while (FPos < FText.Length && char.IsWhiteSpace(FText[FPos])) FPos++;
            if (FPos >= FText.Length) throw Error("Unexpected end of file");
            int Start = FPos;
            char C = FText[FPos];
            if (char.IsLetter(C) || C == '_')
            {
                while (FPos < FText.Length && (char.IsLetterOrDigit(FText[FPos]) || FText[FPos] == '_' || FText[FPos] == '.')) FPos++;
                return FText.Substring(Start, FPos - Start);
            }
            if (char.IsDigit(C) || C == '-' || C == '$')
            {
                FPos++;
                while (FPos < FText.Length && (char.IsLetterOrDigit(FText[FPos]) || FText[FPos] == '.')) FPos++;
                return FText.Substring(Start, FPos - Start);
            }
            if (C == '\'' || C == '#')
            {
                var S = new StringBuilder("'");
                while (FPos < FText.Length && (FText[FPos] == '\'' || FText[FPos] == '#'))
                {
                    if (FText[FPos] == '#')
                    {
                        int From = ++FPos;
                        while (FPos < FText.Length && char.IsDigit(FText[FPos])) FPos++;
                        S.Append((char)int.Parse(FText.Substring(From, FPos - From)));
                        continue;
                    }
                    for (FPos++; ; FPos++)
                    {
                        if (FPos >= FText.Length) throw Error("Unterminated string");
                        if (FText[FPos] != '\'') S.Append(FText[FPos]);
                        else if (FPos + 1 < FText.Length && FText[FPos + 1] == '\'') S.Append(FText[++FPos]);
                        else break;
                    }
                    FPos++;
                }
                return S.ToString();
            }
            FPos++;
            return C.ToString();
        }

        private Exception Error(string Message)
        {
            int Line = FText.Take(Math.Min(FPos, FText.Length)).Count(Ch => Ch == '\n') + 1;
            return new InvalidDataException("Error reading " + FForm.GetType().Name + ".nfm, line " + Line + ": " + Message);
        }
    }
}
