// Stand-in for Borland's VCL for .NET unit Borland.Vcl.Graphics; not that library.
// TColor and TFont are handed on to Windows Forms colors and fonts.
using System;
using System.Drawing;
using Borland.Vcl.Classes;

namespace Borland.Vcl.Graphics
{
    /// <summary>$00BBGGRR, or a system color: $FF000000 plus the Windows color index.</summary>
    public enum TColor
    {
        clBlack = 0, clMaroon = 0x80, clGreen = 0x8000, clOlive = 0x8080, clNavy = 0x800000, clPurple = 0x800080,
        clTeal = 0x808000, clGray = 0x808080, clSilver = 0xC0C0C0, clRed = 0xFF, clLime = 0xFF00, clYellow = 0xFFFF,
        clBlue = 0xFF0000, clFuchsia = 0xFF00FF, clAqua = 0xFFFF00, clWhite = 0xFFFFFF,
        clWindow = -16777211, clWindowText = -16777208, clHighlight = -16777203, clHighlightText = -16777202,
        clBtnFace = -16777201, clBtnShadow = -16777200, clGrayText = -16777199, clBtnText = -16777198, clInfoBk = -16777192
    }

    [Flags]
    public enum TFontStyles { fsBold = 1, fsItalic = 2, fsUnderline = 4, fsStrikeOut = 8 }

    internal static class ColorMap
    {
        internal static Color ToNative(TColor Value)
        {
            int V = (int)Value;
            if (V >= 0) return Color.FromArgb(V & 0xFF, (V >> 8) & 0xFF, (V >> 16) & 0xFF);
            switch (V & 0xFF)
            {
                case 5: return SystemColors.Window;
                case 8: return SystemColors.WindowText;
                case 13: return SystemColors.Highlight;
                case 14: return SystemColors.HighlightText;
                case 16: return SystemColors.ControlDark;
                case 17: return SystemColors.GrayText;
                case 18: return SystemColors.ControlText;
                case 24: return SystemColors.Info;
                // Any other system color index falls back to the button face color here, whereas
                // VCL's ColorToRGB asks Windows for the color of that index.
                default: return SystemColors.Control;
            }
        }
    }

    /// <summary>A font description; OnChange tells the control that shows it.</summary>
    public class TFont
    {
        private string FName = SystemFonts.DefaultFont.Name;
        private int FSize = 8;
        private TColor FColor = TColor.clWindowText;
        private TFontStyles FStyle;

        public TNotifyEvent OnChange;

        public TFont() { }

        internal TFont(Font Native)
        {
            FName = Native.Name;
            FSize = (int)Math.Round(Native.SizeInPoints);
            FStyle = (TFontStyles)(int)Native.Style;
        }

        public string Name { get { return FName; } set { FName = value; Changed(); } }
        public int Size { get { return FSize; } set { FSize = value; Changed(); } }
        /// <summary>Negative: the character height in pixels at 96 pixels per inch.</summary>
        public int Height { get { return -(FSize * 96 + 36) / 72; } set { FSize = (Math.Abs(value) * 72 + 48) / 96; Changed(); } }
        public TColor Color { get { return FColor; } set { FColor = value; Changed(); } }
        public TFontStyles Style { get { return FStyle; } set { FStyle = value; Changed(); } }

        public void Assign(TFont Source)
        {
            FName = Source.FName;
            FSize = Source.FSize;
            FColor = Source.FColor;
            FStyle = Source.FStyle;
            Changed();
        }

        internal Font ToNative() { return new Font(FName, FSize, (FontStyle)(int)FStyle); }

        private void Changed() { OnChange?.Invoke(this); }
    }
}
