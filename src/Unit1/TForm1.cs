/*
 * Main form that holds a JaltaRex table, a TDataSource and a JaltaRex grid, the three parts of the
 * VCL data-aware chain in which a grid shows a dataset's rows through a data source.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.Classes;
using Borland.Delphi.System;
using Borland.Vcl;
using BELNOTEC.Data.JaltaRex.Table;
using Borland.Vcl.Forms;
using Borland.Vcl.Controls;
using Borland.Vcl.Db;
using BELNOTEC.Data.JaltaRex.DBGrid;

namespace Unit1 {
	public class TForm1 : Borland.Vcl.Forms.TForm {
		public Borland.Vcl.Db.TDataSource DataSource1;
		public BELNOTEC.Data.JaltaRex.Table.TKADaoTable JaltaRexTable1;
		public BELNOTEC.Data.JaltaRex.DBGrid.TKADaoDBGrid JaltaRexDBGrid1;
		public TForm1(System.ComponentModel.Component AOwner) : base(AOwner) {
		}
		/// <summary>
		/// Both constructors only pass their arguments on to the TForm base.
		/// </summary>
		public TForm1(System.ComponentModel.Component AOwner, int Dummy = 0, [In] Borland.Vcl.Forms.__n5282dcb73b7e25acd120ba7d @as = default(Borland.Vcl.Forms.__n5282dcb73b7e25acd120ba7d)) : base(AOwner, Dummy, @as) {
		}
	}
}
