// Stand-in for Borland's VCL for .NET unit Borland.Vcl.Windows; not that library.
using System.Windows.Forms;

namespace Borland.Vcl.Windows
{
    public static class Unit
    {
        public const int SM_CXSIZE = 30;
        public const int SM_CYSIZE = 31;

        /// <summary>The width or height of a button in a window's caption bar.</summary>
        public static int GetSystemMetrics(int nIndex)
        {
            switch (nIndex)
            {
                case SM_CXSIZE: return SystemInformation.CaptionButtonSize.Width;
                case SM_CYSIZE: return SystemInformation.CaptionButtonSize.Height;
                default: return 0;
            }
        }
    }
}
