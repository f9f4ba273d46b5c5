// Stand-in for Borland's VCL for .NET unit Borland.Vcl.Controls; not that library.
// Each VCL control owns a Windows Forms control as its window (NativeControl) and hands its
// position, size, visibility, caption, color, font and click events on to it.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using WF = System.Windows.Forms;
using Borland.Vcl.Classes;
using Borland.Vcl.Graphics;
using Borland.Vcl.Menus;

namespace Borland.Vcl.Controls
{
    public enum TAlign { alNone, alTop, alBottom, alLeft, alRight, alClient, alCustom }
    public enum TAlignment { taLeftJustify, taRightJustify, taCenter }
    [Flags] public enum TAnchors { akLeft = 1, akTop = 2, akRight = 4, akBottom = 8 }
    public enum TBevelCut { bvNone, bvLowered, bvRaised, bvSpace }
    public enum TBiDiMode { bdLeftToRight, bdRightToLeft, bdRightToLeftNoAlign, bdRightToLeftReadingOnly }
    public enum TCursor { crDefault = 0, crDrag = -12 }
    public enum TDragKind { dkDrag, dkDock }
    public enum TDragMode { dmManual, dmAutomatic }
    public enum TDragState { dsDragEnter, dsDragLeave, dsDragMove }
    public enum TMouseButton { mbLeft, mbRight, mbMiddle }
    [Flags] public enum TShiftState { ssShift = 1, ssAlt = 2, ssCtrl = 4, ssLeft = 8, ssRight = 16, ssMiddle = 32, ssDouble = 64 }
    [Flags] public enum TControlStyle { csAcceptsControls = 1, csCaptureMouse = 2, csClickEvents = 4, csFramed = 8, csSetCaption = 16, csOpaque = 32, csDoubleClicks = 64 }
    /// <summary>The VCL's numbers: mrOk and the others equal the dialog box command ids.</summary>
    public enum TModalResult { mrNone, mrOk, mrCancel, mrAbort, mrRetry, mrIgnore, mrYes, mrNo, mrAll, mrNoToAll, mrYesToAll }

    // Integer subrange types of the VCL.
    public struct TBevelWidth { private int V; public static implicit operator TBevelWidth(int I) { return new TBevelWidth { V = I }; } public static implicit operator int(TBevelWidth W) { return W.V; } }
    public struct TBorderWidth { private int V; public static implicit operator TBorderWidth(int I) { return new TBorderWidth { V = I }; } public static implicit operator int(TBorderWidth W) { return W.V; } }
    public struct TTabOrder { private int V; public static implicit operator TTabOrder(int I) { return new TTabOrder { V = I }; } public static implicit operator int(TTabOrder T) { return T.V; } }

    public class TSizeConstraints { public int MaxHeight { get; set; } public int MaxWidth { get; set; } public int MinHeight { get; set; } public int MinWidth { get; set; } }

    public delegate void TCanResizeEvent(object Sender, ref int NewWidth, ref int NewHeight, ref bool Resize);
    public delegate void TConstrainedResizeEvent(object Sender, ref int MinWidth, ref int MinHeight, ref int MaxWidth, ref int MaxHeight);
    public delegate void TContextPopupEvent(object Sender, Point MousePos, ref bool Handled);
    public delegate void TDockDropEvent(object Sender, object Source, int X, int Y);
    public delegate void TDockOverEvent(object Sender, object Source, int X, int Y, TDragState State, ref bool Accept);
    public delegate void TDragDropEvent(object Sender, object Source, int X, int Y);
    public delegate void TDragOverEvent(object Sender, object Source, int X, int Y, TDragState State, ref bool Accept);
    public delegate void TEndDragEvent(object Sender, object Target, int X, int Y);
    public delegate void TGetSiteInfoEvent(object Sender, TControl DockClient, ref Rectangle InfluenceRect, Point MousePos, ref bool CanDock);
    public delegate void TMouseEvent(object Sender, TMouseButton Button, TShiftState Shift, int X, int Y);
    public delegate void TMouseMoveEvent(object Sender, TShiftState Shift, int X, int Y);
    public delegate void TStartDockEvent(object Sender, ref object DragObject);
    public delegate void TStartDragEvent(object Sender, ref object DragObject);
    public delegate void TUnDockEvent(object Sender, TControl Client, TWinControl NewTarget, ref bool Allow);

    public static class Unit
    {
        public const TCursor crDefault = TCursor.crDefault;
        public const TCursor crDrag = TCursor.crDrag;
    }

    public class TControl : Component
    {
        private readonly WF.Control FNative;
        private TWinControl FParent;
        private TAlign FAlign;
        private TColor FColor = TColor.clBtnFace;
        private TFont FFont;
        private bool FEnabled = true;
        private Size FAsked;
        internal bool FVisible = true;

        public TControl(Component AOwner)
        {
            TComponentHelper.Create(this, AOwner);
            FNative = CreateNativeControl();
            FNative.Click += (S, E) => Click();
            FNative.DoubleClick += (S, E) => DblClick();
        }

        /// <summary>The Windows Forms control that is this control's window.</summary>
        public WF.Control NativeControl { get { return FNative; } }

        protected virtual WF.Control CreateNativeControl() { return new WF.Control(); }

        /// <summary>The control that shows this one; it lists this control in its Controls.</summary>
        public TWinControl Parent
        {
            get { return FParent; }
            set
            {
                if (FParent == value) return;
                if (FParent != null) FParent.FControls.Remove(this);
                FParent = value;
                FNative.Parent = value?.NativeControl;
                if (value == null) return;
                value.FControls.Add(this);
                // Windows Forms docks the back of the z-order first; the VCL aligns in creation order.
                FNative.BringToFront();
            }
        }

        public int Left { get { return FNative.Left; } set { FNative.Left = value; } }
        public int Top { get { return FNative.Top; } set { FNative.Top = value; } }
        public int Width { get { return FNative.Width; } set { FAsked.Width = value; FNative.Width = value; } }
        public int Height { get { return FNative.Height; } set { FAsked.Height = value; FNative.Height = value; } }

        /// <summary>The control's own flag: true even while its form is not shown.</summary>
        public bool Visible { get { return FVisible; } set { FVisible = value; FNative.Visible = value; } }
        public bool Enabled { get { return FEnabled; } set { FEnabled = value; FNative.Enabled = value; } }
        public string Caption { get { return FNative.Text; } set { FNative.Text = value; } }
        public string Text { get { return FNative.Text; } set { FNative.Text = value; } }

        /// <summary>Turned off, the control takes the size last set (as a form file sets it before AutoSize).</summary>
        public bool AutoSize
        {
            get { return FNative.AutoSize; }
            set
            {
                // Turning AutoSize off here puts back the last Width or Height assigned, if it was
                // above 0. The VCL leaves the control at its current size when AutoSize goes off.
                FNative.AutoSize = value;
                if (value) return;
                if (FAsked.Width > 0) FNative.Width = FAsked.Width;
                if (FAsked.Height > 0) FNative.Height = FAsked.Height;
            }
        }

        /// <summary>
        /// Setting Color here leaves ParentColor as it was, so stored_Color still depends only on
        /// ParentColor. The VCL's Color setter also sets ParentColor to false.
        /// </summary>
        public TColor Color { get { return FColor; } set { FColor = value; FNative.BackColor = ColorMap.ToNative(value); } }

        public TAlign Align
        {
            get { return FAlign; }
            set
            {
                FAlign = value;
                var Docks = new[] { WF.DockStyle.None, WF.DockStyle.Top, WF.DockStyle.Bottom, WF.DockStyle.Left, WF.DockStyle.Right, WF.DockStyle.Fill, WF.DockStyle.None };
                FNative.Dock = Docks[(int)value];
            }
        }

        public TFont Font
        {
            get
            {
                if (FFont == null)
                {
                    FFont = new TFont(FNative.Font);
                    // A font change reaches the window through this handler but leaves ParentFont
                    // true. In the VCL, any change to a control's font sets ParentFont to false.
                    FFont.OnChange = Sender => { FNative.Font = FFont.ToNative(); FNative.ForeColor = ColorMap.ToNative(FFont.Color); };
                }
                return FFont;
            }
            set { Font.Assign(value); }
        }

        public TNotifyEvent OnClick { get; set; }
        public TNotifyEvent OnDblClick { get; set; }
        protected virtual void Click() { OnClick?.Invoke(this); }
        protected virtual void DblClick() { OnDblClick?.Invoke(this); }

        /// <summary>Called once the form file has been read; clears csLoading.</summary>
        protected virtual void Loaded() { TComponentHelper.Loaded(this); }

        public virtual void Destroy() { Dispose(); }

        protected override void Dispose(bool Disposing)
        {
            if (Disposing)
            {
                TComponentHelper.DestroyComponents(this);
                var Owner = TComponentHelper.get_Owner(this);
                if (Owner != null) TComponentHelper.RemoveComponent(Owner, this);
                Parent = null;
                FNative.Dispose();
            }
            base.Dispose(Disposing);
        }

        // Kept only to be published; they have no effect on the window.
        public TControlStyle ControlStyle { get; set; } = TControlStyle.csCaptureMouse | TControlStyle.csClickEvents | TControlStyle.csSetCaption | TControlStyle.csDoubleClicks;
        public TAnchors Anchors { get; set; } = TAnchors.akLeft | TAnchors.akTop;
        public TBiDiMode BiDiMode { get; set; }
        public TSizeConstraints Constraints { get; set; } = new TSizeConstraints();
        public TCursor DragCursor { get; set; } = TCursor.crDrag;
        public TDragKind DragKind { get; set; }
        public TDragMode DragMode { get; set; }
        public bool ParentBiDiMode { get; set; } = true;
        public bool ParentColor { get; set; }
        public bool ParentFont { get; set; } = true;
        public bool ParentShowHint { get; set; } = true;
        public TPopupMenu PopupMenu { get; set; }
        public bool ShowHint { get; set; }
        /// <summary>
        /// This stub never calls any of these handlers. The VCL calls them on resizing, context
        /// menus, mouse input, dragging and docking.
        /// </summary>
        public TCanResizeEvent OnCanResize { get; set; }
        public TConstrainedResizeEvent OnConstrainedResize { get; set; }
        public TContextPopupEvent OnContextPopup { get; set; }
        public TDragDropEvent OnDragDrop { get; set; }
        public TDragOverEvent OnDragOver { get; set; }
        public TEndDragEvent OnEndDock { get; set; }
        public TEndDragEvent OnEndDrag { get; set; }
        public TMouseEvent OnMouseDown { get; set; }
        public TMouseMoveEvent OnMouseMove { get; set; }
        public TMouseEvent OnMouseUp { get; set; }
        public TNotifyEvent OnResize { get; set; }
        public TStartDockEvent OnStartDock { get; set; }
        public TStartDragEvent OnStartDrag { get; set; }

        // Whether a published property is written to a form file (no action links here).
        public bool stored_Anchors() { return Anchors != (TAnchors.akLeft | TAnchors.akTop); }
        public bool stored_BiDiMode() { return !ParentBiDiMode; }
        public bool stored_Caption() { return true; }
        public bool stored_Color() { return !ParentColor; }
        public bool stored_Enabled() { return true; }
        public bool stored_Font() { return !ParentFont; }
        public bool stored_OnClick() { return true; }
        public bool stored_ShowHint() { return !ParentShowHint; }
        public bool stored_Visible() { return true; }
    }

    /// <summary>A control that can hold other controls.</summary>
    public class TWinControl : TControl
    {
        internal readonly List<TControl> FControls = new List<TControl>();

        public TWinControl(Component AOwner) : base(AOwner) { }

        public int ControlCount { get { return FControls.Count; } }
        public TControl get_Controls(int Index) { return FControls[Index]; }

        public TTabOrder TabOrder { get { return NativeControl.TabIndex; } set { if (value >= 0) NativeControl.TabIndex = value; } }
        public bool TabStop { get { return NativeControl.TabStop; } set { NativeControl.TabStop = value; } }

        // Kept only to be published.
        public bool Ctl3D { get; set; } = true;
        public bool ParentCtl3D { get; set; } = true;
        public bool DockSite { get; set; }
        public bool UseDockManager { get; set; }
        public TDockDropEvent OnDockDrop { get; set; }
        public TDockOverEvent OnDockOver { get; set; }
        public TNotifyEvent OnEnter { get; set; }
        public TNotifyEvent OnExit { get; set; }
        public TGetSiteInfoEvent OnGetSiteInfo { get; set; }
        public TUnDockEvent OnUnDock { get; set; }
        public bool stored_Ctl3D() { return !ParentCtl3D; }
    }

    public class TCustomControl : TWinControl
    {
        public TCustomControl(Component AOwner) : base(AOwner) { }
    }

    public class TGraphicControl : TControl
    {
        public TGraphicControl(Component AOwner) : base(AOwner) { }
    }
}
