// Stand-in for Borland's VCL for .NET unit Borland.Vcl.StdCtrls; not that library.
using System.ComponentModel;
using WF = System.Windows.Forms;
using Borland.Vcl.Controls;

namespace Borland.Vcl.StdCtrls
{
    /// <summary>A caption; sizes itself to its text unless AutoSize is off.</summary>
    public class TLabel : TGraphicControl
    {
        public TLabel(Component AOwner) : base(AOwner) { AutoSize = true; }
        protected override WF.Control CreateNativeControl() { return new WF.Label(); }
    }

    /// <summary>A caption in a window of its own, with a sunken border.</summary>
    public class TStaticText : TWinControl
    {
        public TStaticText(Component AOwner) : base(AOwner) { AutoSize = true; }
        protected override WF.Control CreateNativeControl() { return new WF.Label { BorderStyle = WF.BorderStyle.Fixed3D }; }
    }

    /// <summary>A one-line text box; with PasswordChar set it shows that character for each typed one.</summary>
    public class TEdit : TWinControl
    {
        public TEdit(Component AOwner) : base(AOwner) { Width = 121; }
        protected override WF.Control CreateNativeControl() { return new WF.TextBox(); }
        public char PasswordChar { get { return ((WF.TextBox)NativeControl).PasswordChar; } set { ((WF.TextBox)NativeControl).PasswordChar = value; } }
    }

    public class TButton : TWinControl
    {
        private bool FDefault, FCancel;

        public TButton(Component AOwner) : base(AOwner) { Width = 75; Height = 25; }
        protected override WF.Control CreateNativeControl() { return new WF.Button(); }

        /// <summary>Enter on the form clicks a Default button, Esc a Cancel button.</summary>
        public bool Default
        {
            get { return FDefault; }
            set { FDefault = value; var F = NativeControl.FindForm(); if (F != null) F.AcceptButton = value ? (WF.Button)NativeControl : null; }
        }

        public bool Cancel
        {
            get { return FCancel; }
            set { FCancel = value; var F = NativeControl.FindForm(); if (F != null) F.CancelButton = value ? (WF.Button)NativeControl : null; }
        }
    }

    public class TGroupBox : TWinControl
    {
        public TGroupBox(Component AOwner) : base(AOwner) { Width = 185; Height = 105; }
        protected override WF.Control CreateNativeControl() { return new WF.GroupBox(); }
    }
}
