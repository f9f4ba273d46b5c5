// Stand-in for Borland's VCL for .NET unit Borland.Vcl.DBGrids; not that library.
// The grid is a Windows Forms DataGridView filled from the dataset of its data source.
using System.ComponentModel;
using System.Windows.Forms;
using Borland.Vcl.Controls;
using Borland.Vcl.Db;

namespace Borland.Vcl.DBGrids
{
    public class TDBGrid : TWinControl
    {
        private TDataSource FDataSource;
        private bool FFilling;

        public TDBGrid(Component AOwner) : base(AOwner)
        {
        }

        protected override Control CreateNativeControl()
        {
            // Read-only, with no adding or deleting of rows, unlike the VCL TDBGrid, which lets
            // the user edit records by default.
            return new DataGridView
            {
                ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
                RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells
            };
        }

        public DataGridView Grid { get { return (DataGridView) NativeControl; } }

        public TDataSource DataSource
        {
            get { return FDataSource; }
            set
            {
                if (FDataSource != null) FDataSource.DataChanged -= LinkChanged;
                FDataSource = value;
                if (FDataSource != null) FDataSource.DataChanged += LinkChanged;
                LinkChanged();
            }
        }

        /// <summary>Reads every record of the open dataset into the rows, then goes back to the record that was active.</summary>
        private void LinkChanged()
        {
            if (FFilling) return;
            Grid.Rows.Clear();
            Grid.Columns.Clear();
            var DataSet = FDataSource?.DataSet;
            if (DataSet == null || !DataSet.Active) return;
            FFilling = true;
            DataSet.DisableControls();
            try
            {
                var Mark = DataSet.Bookmark;
                for (int I = 0; I < DataSet.Fields.Count; I++)
                    Grid.Columns.Add(DataSet.Fields[I].FieldName, DataSet.Fields[I].DisplayLabel);
                // Copies every record once, as display text; the VCL grid instead shows the
                // dataset's buffered records live.
                for (DataSet.First(); !DataSet.Eof; DataSet.Next())
                {
                    var Row = new object[DataSet.Fields.Count];
                    for (int I = 0; I < Row.Length; I++) Row[I] = DataSet.Fields[I].DisplayText;
                    Grid.Rows.Add(Row);
                }
                if (Mark != null) DataSet.Bookmark = Mark;
            }
            finally
            {
                DataSet.EnableControls();
                FFilling = false;
            }
        }
    }
}
