/*
 * Checks reading and navigation on a table opened over a sample copy. Every field type is read on
 * the first record, then Next, Last, Prior and First are driven past both ends to confirm Bof, Eof
 * and the current record. A second test checks that opening a missing table raises a database
 * error naming it.
 */
using System;
using Borland.Vcl.Db;
using Xunit;

namespace Project1.Tests
{
    public class TableTests
    {
        [Fact]
        public void BrowsingReadsEveryFieldTypeBothWays()
        {
            var Table = Sample.Table(Sample.Copy(), T => T.CacheMemos = true);
            Assert.True(Table.Bof);
            Assert.Equal(1, Table.FieldByName("ID").Value);
            Assert.Equal("Hammer", Table.FieldByName("Name").Value);
            Assert.Equal(12.5, Table.FieldByName("Price").Value);
            Assert.Equal(true, Table.FieldByName("InStock").Value);
            Assert.Equal(new DateTime(2024, 1, 15), Table.FieldByName("Added").Value);
            // A time-only field carries the 1899-12-30 base date.
            Assert.Equal(new DateTime(1899, 12, 30, 8, 30, 0), Table.FieldByName("StartTime").Value);
            Assert.Equal(new DateTime(2024, 2, 1, 14, 45, 10), Table.FieldByName("Modified").Value);
            Assert.Equal("Steel head", Table.FieldByName("Notes").Value);
            Assert.Equal(16, ((byte[]) Table.FieldByName("Code").Value).Length);

            Table.Next();
            Assert.False(Table.Bof);
            Assert.Equal("Saw", Table.FieldByName("Name").AsString);
            Assert.Equal(false, Table.FieldByName("InStock").Value);

            Table.Last();
            Assert.True(Table.Eof);
            Assert.Equal(5, Table.FieldByName("ID").Value);
            // Next at the end stays on the last record, ID 5, with Eof still set.
            Table.Next();
            Assert.True(Table.Eof);
            Assert.Equal(5, Table.FieldByName("ID").Value);

            Table.Prior();
            Assert.False(Table.Eof);
            Assert.Equal(4, Table.FieldByName("ID").Value);
            Assert.True(Table.FieldByName("Notes").IsNull);
            Assert.True(Table.FieldByName("Code").IsNull);

            Table.First();
            // Prior on the first record sets Bof and keeps ID 1.
            Table.Prior();
            Assert.True(Table.Bof);
            Assert.Equal(1, Table.FieldByName("ID").Value);
        }

        [Fact]
        public void AMissingTableRaisesTheDaoDescription()
        {
            // TableName is changed in the setup callback, so opening fails inside Sample.Table
            // itself.
            var Error = Assert.Throws<EDatabaseError>(() => Sample.Table(Sample.Copy(), T => T.TableName = "Nothing"));
            Assert.Contains("Nothing", Error.Message);
        }
    }
}
