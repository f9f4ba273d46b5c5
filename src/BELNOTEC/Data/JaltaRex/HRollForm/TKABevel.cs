using System.ComponentModel;
using Borland.Vcl.Classes;
using Borland.Vcl.ExtCtrls;

namespace BELNOTEC.Data.JaltaRex.HRollForm
{
    /// <summary>
    /// The side of the form against which a TKAHRollForm collapses.
    /// </summary>
    public enum TRollType { rtLeft, rtRight, rtTop, rtBottom }

    /// <summary>
    /// One of the five raised bevels that make up the collapsed strip of a TKAHRollForm. Its owner
    /// is the panel; a double click on it rolls the panel in or out.
    /// </summary>
    public class TKABevel : TBevel
    {
        public TKABevel(Component AOwner) : base(AOwner)
        {
        }

        /// <summary>
        /// The bevel's own OnDblClick runs first, then the owning panel toggles.
        /// </summary>
        protected override void DblClick()
        {
            base.DblClick();
            var Panel = TComponentHelper.get_Owner(this) as TKAHRollForm;
            if (Panel != null)
            {
                Panel.DoublClick();
            }
        }
    }
}
