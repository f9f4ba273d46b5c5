using System.ComponentModel;
using Borland.Vcl.DBGrids;

namespace BELNOTEC.Data.JaltaRex.DBGrid
{
    /// <summary>
    /// The grid of the table's records: a column a field under its display label, a row a record.
    /// </summary>
    public class TKADaoDBGrid : TDBGrid
    {
        public TKADaoDBGrid(Component AOwner) : base(AOwner)
        {
        }
    }
}
