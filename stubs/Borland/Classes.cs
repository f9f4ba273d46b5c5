// Stand-in for Borland's VCL for .NET unit Borland.Vcl.Classes; not that library.
// TComponentHelper, TObjectHelper and TPersistentHelper are static helpers over any
// System.ComponentModel.Component: owner, name, tag, owned components and state are kept per component.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using Borland.Delphi.System;
using Borland.Vcl.SysUtils;

namespace Borland.Vcl.Classes
{
    public delegate void TNotifyEvent(object Sender);
    public delegate void TGetChildProc(Component Child);

    [Flags]
    public enum TComponentState
    {
        csLoading = 1, csReading = 2, csWriting = 4, csDestroying = 8, csDesigning = 16, csAncestor = 32,
        csUpdating = 64, csFixups = 128, csFreeNotification = 256, csInline = 512, csDesignInstance = 1024
    }

    public enum TOperation { opInsert, opRemove }

    [AttributeUsage(AttributeTargets.All)]
    public class TComponentNameAttribute : Attribute { }

    public class TFiler { }
    public class TReader : TFiler { }
    public class TWriter : TFiler { }
    public class TComponentSite : ISite
    {
        public Component Owner;
        public IComponent Component { get { return Owner; } }
        public IContainer Container { get { return null; } }
        public bool DesignMode { get { return false; } }
        public string Name { get { return TComponentHelper.GetName(Owner); } set { TComponentHelper.SetName(Owner, value); } }
        public object GetService(Type ServiceType) { return null; }
    }
    public interface IDesignerNotify { }

    /// <summary>An action: executes on or updates a target component that it handles.</summary>
    public class TBasicAction : Component
    {
        public virtual bool HandlesTarget(object Target) { return false; }
        public virtual void ExecuteTarget(object Target) { }
        public virtual void UpdateTarget(object Target) { }
    }

    public class EComponentError : Exception
    {
        public EComponentError(string Msg) : base(Msg) { }
    }

    public class TList
    {
        private readonly List<object> FItems = new List<object>();

        public int Count { get { return FItems.Count; } }
        public object this[int Index] { get { return FItems[Index]; } set { FItems[Index] = value; } }
        public int Add(object Item) { FItems.Add(Item); return FItems.Count - 1; }
        public int IndexOf(object Item) { return FItems.IndexOf(Item); }
        public int Remove(object Item) { int I = FItems.IndexOf(Item); if (I >= 0) FItems.RemoveAt(I); return I; }
        public void Clear() { FItems.Clear(); }
        public void Free() { FItems.Clear(); }
    }

    /// <summary>A list of strings, each with an object; lookups ignore case as the VCL's do.</summary>
    public class TStringList
    {
        private readonly List<string> FStrings = new List<string>();
        private readonly List<object> FObjects = new List<object>();

        public int Count { get { return FStrings.Count; } }

        public string Text
        {
            get { return FStrings.Count == 0 ? "" : string.Join("\r\n", FStrings) + "\r\n"; }
            set
            {
                Clear();
                if (string.IsNullOrEmpty(value)) return;
                var Lines = value.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
                for (int I = 0; I < Lines.Length - (value.EndsWith("\n") || value.EndsWith("\r") ? 1 : 0); I++) Add(Lines[I]);
            }
        }

        /// <summary>
        /// An index out of range throws ArgumentOutOfRangeException from the list here, whereas the
        /// VCL raises EStringListError.
        /// </summary>
        public string get_Strings(int Index) { return FStrings[Index]; }
        public void set_Strings(int Index, string S) { FStrings[Index] = S; }
        public object get_Objects(int Index) { return FObjects[Index]; }
        public void set_Objects(int Index, object AObject) { FObjects[Index] = AObject; }

        public int Add(string S) { return AddObject(S, null); }
        public int AddObject(string S, object AObject) { FStrings.Add(S); FObjects.Add(AObject); return FStrings.Count - 1; }

        public int IndexOf(string S)
        {
            return FStrings.FindIndex(X => string.Equals(X, S, StringComparison.OrdinalIgnoreCase));
        }

        public void Delete(int Index) { FStrings.RemoveAt(Index); FObjects.RemoveAt(Index); }
        public void Clear() { FStrings.Clear(); FObjects.Clear(); }

        public void Assign(object Source)
        {
            var S = Source as TStringList;
            if (S == null) throw new EConvertError("Cannot assign a " + (Source?.GetType().Name ?? "nil") + " to a TStringList");
            if (S == this) return;
            Clear();
            FStrings.AddRange(S.FStrings);
            FObjects.AddRange(S.FObjects);
        }

        public void Free() { Clear(); }
    }

    public static class TObjectHelper
    {
        /// <summary>Free releases what the object holds through IDisposable; nil is ignored.</summary>
        public static void Free(object Self) { (Self as IDisposable)?.Dispose(); }

        public static TClass ClassType(object Self) { return new TClass(Self.GetType()); }
        public static string ClassName(TClass Self) { return Self.InstanceType.Name; }
        public static bool ClassNameIs(TClass Self, string Name) { return string.Equals(ClassName(Self), Name, StringComparison.OrdinalIgnoreCase); }
        public static TClass ClassParent(TClass Self) { var T = Self.InstanceType.BaseType; return T == null ? null : new TClass(T); }
        public static Type ClassInfo(TClass Self) { return Self.InstanceType; }
        public static bool InheritsFrom(TClass Self, TClass AClass) { return AClass.InstanceType.IsAssignableFrom(Self.InstanceType); }
        public static MemberInfo MethodAddress(TClass Self, string AName) { return Self.InstanceType.GetMethod(AName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic); }
        public static string MethodName(TClass Self, MemberInfo ACode) { return ACode?.Name ?? ""; }
        public static object FieldAddress(object Self, string AName) { return Self.GetType().GetField(AName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(Self); }
        /// <summary>No message methods exist in this stand-in, so a message goes to no handler.</summary>
        public static void Dispatch(object Self, ref object Message) { }
    }

    public static class TPersistentHelper
    {
        public static void Assign(object Self, object Source)
        {
            if (Source != null && Source.GetType().GetMethod("AssignTo", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is MethodInfo M && M.DeclaringType != typeof(TPersistentHelper))
                M.Invoke(Source, new object[] { Self });
            else AssignTo(Source, Self);
        }

        public static void AssignTo(object Self, object Dest)
        {
            throw new EConvertError("Cannot assign a " + (Self?.GetType().Name ?? "nil") + " to a " + Dest.GetType().Name);
        }

        /// <summary>No designer runs in this stand-in.</summary>
        public static IDesignerNotify GetRootDesigner(object Self) { return null; }
    }

    public static class TComponentHelper
    {
        private class TInfo
        {
            public Component Owner;
            public string Name = "";
            public object Tag = 0;
            public TComponentState State;
            public readonly List<Component> Components = new List<Component>();
            public readonly List<Component> FreeNotifies = new List<Component>();
            public TComponentSite Site;
        }

        private static readonly ConditionalWeakTable<Component, TInfo> Infos = new ConditionalWeakTable<Component, TInfo>();

        private static TInfo Info(Component C) { return Infos.GetValue(C, _ => new TInfo()); }

        public static void Create(Component Self, Component AOwner)
        {
            if (AOwner != null) InsertComponent(AOwner, Self);
        }

        public static Component get_Owner(Component Self) { return Info(Self).Owner; }
        public static MarshalByRefObject GetOwner(Component Self) { return Info(Self).Owner; }
        public static TComponentState get_ComponentState(Component Self) { return Info(Self).State; }
        public static void set_ComponentState(Component Self, TComponentState Value) { Info(Self).State = Value; }
        public static int get_ComponentCount(Component Self) { return Info(Self).Components.Count; }
        public static Component get_Components(Component Self, int Index) { return Info(Self).Components[Index]; }

        public static string GetName(Component Self) { return Info(Self).Name; }

        /// <summary>
        /// This stub does not check that the new name is a valid identifier; the VCL's SetName
        /// does, and raises EComponentError for an invalid name.
        /// </summary>
        public static void SetName(Component Self, string NewName)
        {
            if (GetName(Self) == NewName) return;
            var Owner = Info(Self).Owner;
            if (Owner != null) ValidateRename(Owner, Self, GetName(Self), NewName);
            ChangeName(Self, NewName);
        }

        public static void ChangeName(Component Self, string NewName) { Info(Self).Name = NewName ?? ""; }
        public static void ChangeComponentName(Component Instance, string NewName) { SetName(Instance, NewName); }
        public static bool stored_Name(Component Self) { return GetName(Self) != ""; }
        public static object GetTag(Component Self) { return Info(Self).Tag; }
        public static void SetTag(Component Self, object Value) { Info(Self).Tag = Value; }

        public static void ValidateRename(Component Self, Component AComponent, string CurName, string NewName)
        {
            var Other = FindComponent(Self, NewName);
            if (Other != null && Other != AComponent)
                throw new EComponentError("A component named " + NewName + " already exists");
        }

        public static Component FindComponent(Component Self, string AName)
        {
            if (string.IsNullOrEmpty(AName)) return null;
            return Info(Self).Components.Find(C => string.Equals(GetName(C), AName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// The VCL ends InsertComponent by sending Notification with opInsert; this stub sends no
        /// notification.
        /// </summary>
        public static void InsertComponent(Component Self, Component AComponent)
        {
            ValidateContainer(AComponent, Self);
            var ChildInfo = Info(AComponent);
            if (ChildInfo.Owner != null) RemoveComponent(ChildInfo.Owner, AComponent);
            ValidateRename(Self, AComponent, null, GetName(AComponent));
            Info(Self).Components.Add(AComponent);
            ChildInfo.Owner = Self;
        }

        public static void RemoveComponent(Component Self, Component AComponent)
        {
            if (Info(Self).Components.Remove(AComponent)) Info(AComponent).Owner = null;
        }

        /// <summary>Frees every owned component, last first.</summary>
        public static void DestroyComponents(Component Self)
        {
            var List = Info(Self).Components;
            while (List.Count > 0)
            {
                var C = List[List.Count - 1];
                RemoveComponent(Self, C);
                TObjectHelper.Free(C);
            }
        }

        public static void Destroying(Component Self)
        {
            Info(Self).State |= TComponentState.csDestroying;
            foreach (var C in Info(Self).Components) Destroying(C);
        }

        /// <summary>
        /// Only Self records AComponent here. When the VCL's FreeNotification adds AComponent, it
        /// also registers Self with AComponent, so each side learns when the other is destroyed.
        /// </summary>
        public static void FreeNotification(Component Self, Component AComponent)
        {
            if (!Info(Self).FreeNotifies.Contains(AComponent)) Info(Self).FreeNotifies.Add(AComponent);
            Info(Self).State |= TComponentState.csFreeNotification;
        }

        public static void RemoveFreeNotification(Component Self, Component AComponent) { Info(Self).FreeNotifies.Remove(AComponent); }

        /// <summary>A disposed component leaves its owner's list.</summary>
        public static void HandleDisposed(Component Self, object Sender, EventArgs Args)
        {
            var Owner = Info(Self).Owner;
            if (Owner != null) RemoveComponent(Owner, Self);
        }

        /// <summary>
        /// The VCL also passes each notification on to every owned component; this stub only drops
        /// the free notification.
        /// </summary>
        public static void Notification(Component Self, Component AComponent, TOperation Operation)
        {
            if (Operation == TOperation.opRemove) RemoveFreeNotification(Self, AComponent);
        }

        public static void Loaded(Component Self) { Info(Self).State &= ~TComponentState.csLoading; }
        public static void Updating(Component Self) { Info(Self).State |= TComponentState.csUpdating; }
        public static void Updated(Component Self) { Info(Self).State &= ~TComponentState.csUpdating; }
        public static void SetAncestor(Component Self, bool Value) { SetFlag(Self, TComponentState.csAncestor, Value, true); }
        public static void SetDesigning(Component Self, bool Value, bool SetChildren) { SetFlag(Self, TComponentState.csDesigning, Value, SetChildren); }
        public static void SetInline(Component Self, bool Value) { SetFlag(Self, TComponentState.csInline, Value, false); }
        public static void SetDesignInstance(Component Self, bool Value) { SetFlag(Self, TComponentState.csDesignInstance, Value, false); }

        private static void SetFlag(Component Self, TComponentState Flag, bool Value, bool Children)
        {
            if (Value) Info(Self).State |= Flag; else Info(Self).State &= ~Flag;
            if (Children) foreach (var C in Info(Self).Components) SetFlag(C, Flag, Value, true);
        }

        /// <summary>Moves an owned component to position Order in its owner's list.</summary>
        public static void SetChildOrder(Component Self, Component Child, int Order)
        {
            var List = Info(Self).Components;
            if (!List.Remove(Child)) return;
            List.Insert(Math.Max(0, Math.Min(Order, List.Count)), Child);
        }

        public static void GetChildren(Component Self, TGetChildProc Proc, Component Root)
        {
            foreach (var C in Info(Self).Components.ToArray()) Proc(C);
        }

        public static Component GetChildOwner(Component Self) { return null; }
        public static Component GetChildParent(Component Self) { return Self; }
        public static TComponentSite GetSiteObject(Component Self) { return Info(Self).Site ?? (Info(Self).Site = new TComponentSite { Owner = Self }); }
        public static Component GetParentComponent(Component Self) { return null; }
        public static bool HasParent(Component Self) { return false; }
        public static void SetParentComponent(Component Self, Component Value) { }
        public static void SetComponentParent(Component Instance, Component Parent) { SetParentComponent(Instance, Parent); }
        /// <summary>
        /// Ignored here, whereas the VCL marks the component as a subcomponent in its style.
        /// </summary>
        public static void SetSubComponent(Component Self, bool IsSubComponent) { }

        public static string GetNamePath(Component Self) { return GetName(Self); }

        /// <summary>Streaming hooks: this stand-in reads form files itself, so a filer adds nothing.</summary>
        public static void DefineProperties(Component Self, TFiler Filer) { }
        public static void ReadState(Component Self, TReader Reader) { }
        public static void WriteState(Component Self, TWriter Writer) { }
        public static void PaletteCreated(Component Self) { }
        public static void ValidateInsert(Component Self, Component AComponent) { }
        public static void ValidateContainer(Component Self, Component AComponent) { ValidateInsert(AComponent, Self); }

        public static bool ExecuteAction(Component Self, TBasicAction Action)
        {
            if (!Action.HandlesTarget(Self)) return false;
            Action.ExecuteTarget(Self);
            return true;
        }

        public static bool UpdateAction(Component Self, TBasicAction Action)
        {
            if (!Action.HandlesTarget(Self)) return false;
            Action.UpdateTarget(Self);
            return true;
        }

        public static bool IsImplementorOf(Component Self, object I) { return ReferenceEquals(I, Self); }

        public static bool ReferenceInterface(Component Self, object I, TOperation Operation)
        {
            var C = I as Component;
            if (C == null) return false;
            if (Operation == TOperation.opInsert) FreeNotification(C, Self); else RemoveFreeNotification(C, Self);
            return true;
        }

        /// <summary>No registry here: a class is never registered as a COM server.</summary>
        public static void UpdateRegistry(TClass Self, bool Register, string ClassID, string ProgID) { }
    }
}
