// Stand-in for Borland's VCL for .NET unit Borland.Vcl.ExtCtrls; not that library.
using System.ComponentModel;
using System.Drawing;
using WF = System.Windows.Forms;
using Borland.Vcl.Controls;
using Borland.Vcl.Forms;

namespace Borland.Vcl.ExtCtrls
{
    public enum TBevelStyle { bsLowered, bsRaised }
    public enum TBevelShape { bsBox, bsFrame, bsTopLine, bsBottomLine, bsLeftLine, bsRightLine, bsSpacer }

    /// <summary>A 3-D box, frame or line, drawn on a label-like window.</summary>
    public class TBevel : TGraphicControl
    {
        private TBevelStyle FStyle;
        private TBevelShape FShape;

        public TBevel(Component AOwner) : base(AOwner)
        {
            Width = 50;
            Height = 50;
            NativeControl.Paint += PaintBevel;
        }

        protected override WF.Control CreateNativeControl() { return new WF.Label(); }

        public TBevelStyle Style { get { return FStyle; } set { FStyle = value; NativeControl.Invalidate(); } }
        public TBevelShape Shape { get { return FShape; } set { FShape = value; NativeControl.Invalidate(); } }

        private void PaintBevel(object Sender, WF.PaintEventArgs E)
        {
            bool Raised = FStyle == TBevelStyle.bsRaised;
            var Sides = new[] { WF.Border3DSide.All, WF.Border3DSide.All, WF.Border3DSide.Top, WF.Border3DSide.Bottom, WF.Border3DSide.Left, WF.Border3DSide.Right };
            if (FShape == TBevelShape.bsSpacer) return;
            var Kind = FShape == TBevelShape.bsBox
                ? (Raised ? WF.Border3DStyle.Raised : WF.Border3DStyle.Sunken)
                : (Raised ? WF.Border3DStyle.Bump : WF.Border3DStyle.Etched);
            WF.ControlPaint.DrawBorder3D(E.Graphics, NativeControl.ClientRectangle, Kind, Sides[(int)FShape]);
        }
    }

    /// <summary>A panel: a window holding controls, with optional 3-D bevels round it.</summary>
    public class TCustomPanel : TCustomControl
    {
        private TBevelCut FBevelInner;
        private TBevelCut FBevelOuter = TBevelCut.bvRaised;
        private TBorderStyle FBorderStyle;

        public TCustomPanel(Component AOwner) : base(AOwner)
        {
            Width = 185;
            Height = 41;
            NativeControl.Paint += PaintBevels;
        }

        protected override WF.Control CreateNativeControl() { return new WF.Panel(); }

        public TBevelCut BevelInner { get { return FBevelInner; } set { FBevelInner = value; NativeControl.Invalidate(); } }
        public TBevelCut BevelOuter { get { return FBevelOuter; } set { FBevelOuter = value; NativeControl.Invalidate(); } }

        public TBorderStyle BorderStyle
        {
            get { return FBorderStyle; }
            set { FBorderStyle = value; ((WF.Panel)NativeControl).BorderStyle = value == TBorderStyle.bsSingle ? WF.BorderStyle.FixedSingle : WF.BorderStyle.None; }
        }

        // Kept only to be published.
        public TAlignment Alignment { get; set; } = TAlignment.taCenter;
        /// <summary>
        /// The VCL draws each bevel BevelWidth pixels wide and leaves BorderWidth pixels inside the
        /// outer bevel; PaintBevels here ignores both and always draws one-pixel bevels.
        /// </summary>
        public TBevelWidth BevelWidth { get; set; } = 1;
        public TBorderWidth BorderWidth { get; set; }
        public bool FullRepaint { get; set; } = true;
        public bool Locked { get; set; }

        private void PaintBevels(object Sender, WF.PaintEventArgs E)
        {
            var R = NativeControl.ClientRectangle;
            foreach (var Cut in new[] { FBevelOuter, FBevelInner })
            {
                if (Cut == TBevelCut.bvLowered || Cut == TBevelCut.bvRaised)
                    WF.ControlPaint.DrawBorder3D(E.Graphics, R, Cut == TBevelCut.bvRaised ? WF.Border3DStyle.RaisedInner : WF.Border3DStyle.SunkenOuter);
                if (Cut != TBevelCut.bvNone) R.Inflate(-1, -1);
            }
        }
    }
}
