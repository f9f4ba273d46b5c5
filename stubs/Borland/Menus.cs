// Stand-in for Borland's VCL for .NET unit Borland.Vcl.Menus; not that library.
using System.ComponentModel;
using Borland.Vcl.Classes;

namespace Borland.Vcl.Menus
{
    /// <summary>A control's context menu; the project only passes it through.</summary>
    public class TPopupMenu : Component
    {
        public TPopupMenu(Component AOwner)
        {
            TComponentHelper.Create(this, AOwner);
        }
    }
}
