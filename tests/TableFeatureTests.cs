/*
 * Checks the DAO-backed table against fresh copies of the sample Items data: filtering in both
 * directions, field and index definitions, an encrypter component that rewrites string and memo
 * values, browsing with TableType set to 8, and memo reads with and without caching. Each test
 * opens tables through Sample.Table with a setup action for the property under test. Several open
 * further tables on the same file, either to read back what an earlier table posted or to compare
 * how settings change the definitions.
 */
using System;
using System.ComponentModel;
using Borland.Vcl.Db;
using Xunit;

namespace Project1.Tests
{
    public class TableFeatureTests
    {
        [Fact]
        public void AFilterSkipsRejectedRecordsBothWays()
        {
            var Table = Sample.Table(Sample.Copy());
            // Accepts only records whose InStock field is true; record 2 is rejected, so Next from
            // 1 lands on 3, and Last stops at 4 because any later record is rejected as well.
            Table.OnFilterRecord = (TDataSet DataSet, ref bool Accept) => Accept = (bool) DataSet.FieldByName("InStock").Value;
            Table.Filtered = true;
            Assert.Equal(1, Table.FieldByName("ID").Value);
            Table.Next();
            Assert.Equal(3, Table.FieldByName("ID").Value);
            Table.Last();
            Assert.Equal(4, Table.FieldByName("ID").Value);
            Table.Prior();
            Assert.Equal(3, Table.FieldByName("ID").Value);
            // From 3 the first Prior reaches 1; the second finds nothing accepted before it, sets
            // Bof and stays on 1.
            Table.Prior();
            Table.Prior();
            Assert.True(Table.Bof);
            Assert.Equal(1, Table.FieldByName("ID").Value);
        }

        [Fact]
        public void FieldDefinitionsAndLabelsFollowTheDaoFields()
        {
            var File = Sample.Copy();
            // UseDisplayLabels takes labels from the DAO fields, so Name reads "Item name" and
            // Price reads "Price".
            var Table = Sample.Table(File, T => T.UseDisplayLabels = true);
            var Defs = Table.FieldDefs;
            Assert.Equal(TFieldType.ftAutoInc, Defs.get_Items(0).DataType);
            Assert.Equal(TFieldType.ftString, Defs.get_Items(1).DataType);
            Assert.Equal(50, Defs.get_Items(1).Size);
            Assert.Equal(TFieldType.ftCurrency, Defs.get_Items(2).DataType);
            Assert.Equal(TFieldType.ftDate, Defs.get_Items(4).DataType);
            Assert.Equal(TFieldType.ftTime, Defs.get_Items(5).DataType);
            Assert.Equal(TFieldType.ftDateTime, Defs.get_Items(6).DataType);
            Assert.Equal(TFieldType.ftMemo, Defs.get_Items(7).DataType);
            Assert.Equal(47554944, Defs.get_Items(8).Precision);
            Assert.Equal("Item name", Table.FieldByName("Name").DisplayLabel);
            Assert.Equal("Price", Table.FieldByName("Price").DisplayLabel);
            // Without UseDaoProperties, Required is not taken from DAO.
            Assert.False(Defs.get_Items(1).Required);

            // With UseDaoProperties, Name's Required is true unless the table is ReadOnly, as the
            // next line shows.
            Assert.True(Sample.Table(File, T => T.UseDaoProperties = true).FieldDefs.get_Items(1).Required);
            Assert.False(Sample.Table(File, T => { T.UseDaoProperties = true; T.ReadOnly = true; }).FieldDefs.get_Items(1).Required);
            Assert.Equal("Name", Sample.Table(File).FieldByName("Name").DisplayLabel);
        }

        [Fact]
        public void IndexDefsListTheDaoIndexes()
        {
            var Table = Sample.Table(Sample.Copy());
            // Clearing and updating rebuilds the definitions from the DAO indexes.
            Table.IndexDefs.Clear();
            Table.IndexDefs.Update();
            Assert.Equal(4, Table.IndexDefs.Count);
            var Primary = Table.IndexDefs.get_Items(0);
            Assert.Equal("PrimaryKey", Primary.Name);
            Assert.Equal("ID", Primary.Fields);
            Assert.Equal(TIndexOptions.ixPrimary | TIndexOptions.ixUnique, Primary.Options);
            Assert.Equal(TIndexOptions.ixUnique, Table.IndexDefs.get_Items(1).Options);
            var Mixed = Table.IndexDefs.get_Items(2);
            Assert.Equal("InStock;Price", Mixed.Fields);
            // Zero options: neither primary nor unique, and no whole-index descending flag.
            Assert.Equal((TIndexOptions) 0, Mixed.Options);
            // Only Price is descending in this two-field index.
            Assert.Equal("Price", Mixed.DescFields);
            Assert.Equal(TIndexOptions.ixDescending, Table.IndexDefs.get_Items(3).Options);
        }

        /// <summary>The test's encrypter: the encoded text is the decoded one reversed.</summary>
        public class TReverser : Component
        {
            /// <summary>
            /// Holds the decoded text; Encoded reverses on each read and write, so setting Encoded
            /// to "cba" makes Decoded "abc".
            /// </summary>
            private string FText = "";
            private static string Reverse(string S) { var C = S.ToCharArray(); Array.Reverse(C); return new string(C); }
            public string Encoded { get { return Reverse(FText); } set { FText = Reverse(value); } }
            public string Decoded { get { return FText; } set { FText = value; } }
        }

        [Fact]
        public void TheEncrypterDecodesReadsAndEncodesPosts()
        {
            var File = Sample.Copy();
            // Names the encrypter's properties the table uses, with encoded text passed in through
            // one and decoded text read from the other; the tests expect reads to decode and posts
            // to encode.
            Action<BELNOTEC.Data.JaltaRex.Table.TKADaoTable> Coded = T => { T.Encrypter = new TReverser(); T.EncodedString = "Encoded"; T.DecodedString = "Decoded"; };
            var Table = Sample.Table(File, Coded);
            // The stored Name comes back reversed through the encrypter.
            Assert.Equal("remmaH", Table.FieldByName("Name").Value);
            Table.Edit();
            Table.FieldByName("Name").Value = "Secret";
            Table.FieldByName("Notes").Value = "Top note";
            Table.Post();

            var Plain = Sample.Table(File, T => T.CacheMemos = true);
            // Without the encrypter the stored text shows as posted, reversed, for both the string
            // and the memo.
            Assert.Equal("terceS", Plain.FieldByName("Name").Value);
            Assert.Equal("eton poT", Plain.FieldByName("Notes").Value);
            var Again = Sample.Table(File, Coded);
            // Reading through the encrypter again restores the posted text, memo included.
            Assert.Equal("Secret", Again.FieldByName("Name").Value);
            Assert.Equal("Top note", Again.FieldByName("Notes").Value);
        }

        [Fact]
        public void AForwardOnlyTableBrowsesForward()
        {
            var Table = Sample.Table(Sample.Copy(), T => T.TableType = 8);
            Assert.Equal(1, Table.FieldByName("ID").Value);
            Table.Next();
            Assert.Equal(2, Table.FieldByName("ID").Value);
            // With TableType 8, Prior from the second record only sets Bof and the current record
            // stays 2.
            Table.Prior();
            Assert.True(Table.Bof);
            Assert.Equal(2, Table.FieldByName("ID").Value);
            Table.Last();
            Assert.True(Table.Eof);
            // Last ends at Eof, with FRecNo reading 4.
            Assert.Equal(4, Table.FRecNo);
        }

        [Fact]
        public void MemosReadTheSameCachedOrNot()
        {
            var File = Sample.Copy();
            // One table caches memos and one fetches them over the same file, so both must read
            // the same text.
            var Cached = Sample.Table(File, T => T.CacheMemos = true);
            var Fetched = Sample.Table(File);
            Cached.Next();
            Fetched.Next();
            Assert.Equal("Fine teeth, 500 mm", Cached.FieldByName("Notes").Value);
            Assert.Equal("Fine teeth, 500 mm", Fetched.FieldByName("Notes").Value);
            // Field 7 of the fetched table's raw record data holds "18", while FieldByName returns
            // the memo text.
            Assert.Equal("18", Fetched.GetDaoInfo(Fetched.ActiveBuffer()).RecordData.get_Strings(7));
        }
    }
}
