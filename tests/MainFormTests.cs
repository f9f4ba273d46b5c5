/*
 * Opens the program's main form against a fresh copy of the sample data and checks that its table
 * is active and its grid shows the Items rows. The working directory is switched to the copy's
 * folder while the form is created, then restored in finally so later tests see the original
 * directory.
 */
using System;
using System.IO;
using Xunit;

namespace Project1.Tests
{
    public class MainFormTests
    {
        [Fact]
        public void TheMainFormListsTheTableInItsGrid()
        {
            var Old = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Path.GetDirectoryName(Sample.Copy());
            try
            {
                var Form = new Unit1.TForm1(null);
                Assert.True(Form.JaltaRexTable1.Active);
                var Grid = Form.JaltaRexDBGrid1.Grid;
                Assert.Equal(9, Grid.Columns.Count);
                Assert.Equal("Item name", Grid.Columns[1].HeaderText);
                Assert.Equal(5, Grid.Rows.Count);
                Assert.Equal("Drill", Grid.Rows[2].Cells[1].Value);
                Assert.Equal("True", Grid.Rows[2].Cells[3].Value);
                Assert.Equal(1, Form.JaltaRexTable1.FieldByName("ID").Value);
            }
            finally
            {
                Environment.CurrentDirectory = Old;
            }
        }
    }
}
