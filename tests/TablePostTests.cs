/*
 * Exercises writing through the table. Each test opens a table over a fresh sample copy and
 * changes its state with Edit, Insert, Append or Cancel. It then checks the in-memory field values
 * and what a second table opened on the same file reads back. That second open is what proves a
 * value reached storage rather than only the record buffer. Error cases check that a failed post
 * leaves the table in insert mode, so the record can be corrected and posted again.
 */
using System;
using Borland.Vcl.Db;
using Xunit;

namespace Project1.Tests
{
    public class TablePostTests
    {
        [Fact]
        public void EditedValuesArePostedAndStored()
        {
            var File = Sample.Copy();
            var Table = Sample.Table(File);
            // Moves to the second record, so the reopened table below must also call Next once to
            // compare the same row.
            Table.Next();
            Table.Edit();
            Table.FieldByName("Name").Value = "Big saw";
            Table.FieldByName("Price").Value = 30.25;
            Table.FieldByName("InStock").Value = true;
            Table.FieldByName("Added").Value = new DateTime(2025, 3, 4);
            Table.Post();
            Assert.Equal(TDataSetState.dsBrowse, Table.State);
            Assert.Equal("Big saw", Table.FieldByName("Name").Value);

            var Again = Sample.Table(File);
            Again.Next();
            Assert.Equal("Big saw", Again.FieldByName("Name").Value);
            Assert.Equal(30.25, Again.FieldByName("Price").Value);
            Assert.Equal(true, Again.FieldByName("InStock").Value);
            Assert.Equal(new DateTime(2025, 3, 4), Again.FieldByName("Added").Value);
        }

        [Fact]
        public void CancelKeepsTheStoredRecord()
        {
            var File = Sample.Copy();
            var Table = Sample.Table(File);
            Table.Edit();
            Table.FieldByName("Name").Value = "Changed";
            // Cancel discards the buffer, so the first record still reads Hammer here and after a
            // fresh open.
            Table.Cancel();
            Assert.Equal("Hammer", Table.FieldByName("Name").Value);
            Assert.Equal("Hammer", Sample.Table(File).FieldByName("Name").Value);
        }

        [Fact]
        public void AppendedRecordTakesTheDefaults()
        {
            var File = Sample.Copy();
            var Table = Sample.Table(File);
            // The field-level default expression 7 fills Price. Name, Modified and the next ID (6,
            // after five sample records) are expected without being set here.
            Table.FieldByName("Price").DefaultExpression = "7";
            Table.Append();
            Table.FieldByName("InStock").Value = true;
            Table.Post();
            Assert.Equal(6, Table.FieldByName("ID").Value);

            var Again = Sample.Table(File);
            Again.Last();
            Assert.Equal(6, Again.FieldByName("ID").Value);
            Assert.Equal("Unnamed", Again.FieldByName("Name").Value);
            Assert.Equal(7.0, Again.FieldByName("Price").Value);
            Assert.Equal(new DateTime(2003, 12, 31, 17, 30, 0), Again.FieldByName("Modified").Value);
        }

        [Fact]
        public void AppendRecordStoresTheGivenValues()
        {
            var File = Sample.Copy();
            var Table = Sample.Table(File);
            // The null first slot leaves ID for the table to fill; the other values land in Name,
            // Price and Added, as the asserts check.
            Table.AppendRecord(new object[] { null, "Nails", 0.5, true, new DateTime(2025, 5, 6) });
            Assert.Equal("Nails", Table.FieldByName("Name").Value);

            var Again = Sample.Table(File);
            Again.Last();
            Assert.Equal("Nails", Again.FieldByName("Name").Value);
            Assert.Equal(0.5, Again.FieldByName("Price").Value);
            Assert.Equal(new DateTime(2025, 5, 6), Again.FieldByName("Added").Value);
        }

        [Fact]
        public void ADaoErrorKeepsTheInsertOpen()
        {
            var Table = Sample.Table(Sample.Copy());
            Table.Insert();
            // Saw is already the name of the second sample record, so this post fails with a
            // duplicate error.
            Table.FieldByName("Name").Value = "Saw";
            var Error = Assert.Throws<EDatabaseError>(() => Table.Post());
            Assert.Contains("duplicate", Error.Message);
            // The insert stays open, so an unused name can be posted afterwards.
            Assert.Equal(TDataSetState.dsInsert, Table.State);
            Table.FieldByName("Name").Value = "Chisel";
            Table.Post();
            Assert.Equal("Chisel", Table.FieldByName("Name").Value);
        }

        [Fact]
        public void ARequiredFieldLeftEmptyIsRefused()
        {
            // With UseDaoProperties on, Post refuses a null Name and the record stays in insert
            // mode.
            var Table = Sample.Table(Sample.Copy(), T => T.UseDaoProperties = true);
            Table.Append();
            Table.FieldByName("Name").Value = null;
            Assert.Throws<EDatabaseError>(() => Table.Post());
            Assert.Equal(TDataSetState.dsInsert, Table.State);
        }

        [Fact]
        public void GUIDsAreStoredAndAnEmptyOneAsNull()
        {
            var File = Sample.Copy();
            var Table = Sample.Table(File);
            var Code = Guid.NewGuid();
            Table.Edit();
            Table.FieldByName("Code").Value = Code;
            Table.Post();
            Table.Next();
            Table.Edit();
            Table.FieldByName("Code").Value = Guid.Empty;
            Table.Post();

            var Again = Sample.Table(File);
            // A non-empty GUID reads back as its 16-byte array, and the empty GUID written to the
            // second record reads back as null.
            Assert.Equal(Code.ToByteArray(), Again.FieldByName("Code").Value);
            Again.Next();
            Assert.True(Again.FieldByName("Code").IsNull);
        }

        [Fact]
        public void AnEditAbortedByTheHandlerIsNotStarted()
        {
            var Table = Sample.Table(Sample.Copy(), T => T.ReadOnly = true);
            // Edit fails on the read-only table; the handler answers daAbort, which surfaces as
            // EAbort and leaves the table browsing.
            Table.set_OnEditError((TDataSet DataSet, EDatabaseError E, ref TDataAction Action) => Action = TDataAction.daAbort);
            Assert.Throws<Borland.Vcl.SysUtils.EAbort>(() => Table.Edit());
            Assert.Equal(TDataSetState.dsBrowse, Table.State);
        }

        [Fact]
        public void DateDefaultsAreReadInTheirForms()
        {
            var Table = new BELNOTEC.Data.JaltaRex.Table.TKADaoTable(null);
            // 1/2/2003 is day 731217 of the time stamp; 1:30 PM is 48,600,000 ms.
            Assert.Equal("731217 0", Table.ProcessDTDefault("1/2/2003"));
            // Times add milliseconds to the day: 12:15 AM is 15 × 60,000 = 900,000 and 12:00 PM is
            // 12 × 3,600,000 = 43,200,000; text that is not a date gives an empty result.
            Assert.Equal("731217 900000", Table.ProcessDTDefault("1/2/2003 12:15:00 AM"));
            Assert.Equal("731217 43200000", Table.ProcessDTDefault("1/2/2003 12:00:00 PM"));
            Assert.Equal("731217 48600000", Table.ProcessDTDefault("1/2/2003 1:30 PM"));
            Assert.Equal("", Table.ProcessDTDefault("someday"));
        }
    }
}
