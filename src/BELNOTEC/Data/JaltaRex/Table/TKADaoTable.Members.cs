/*
 * Presents one DAO recordset as a VCL dataset whose record buffers carry text rather than native
 * values. OpenDaoRecordset opens the recordset through the database component and gathers each
 * field's default, and InternalOpen then builds the field definitions and fields. Each buffer from
 * AllocRecordBuffer is an unmanaged block for the calculated fields, paired in FBufferInfos with a
 * TDaoInfo whose list holds one string and one flag per field definition; an empty string stands
 * for null. GetFieldData parses those strings into the native buffers that fields read,
 * SetFieldData turns written values back into strings, and InternalPost converts them with
 * DaoValue and writes them through AddNew or Edit and then Update. Memo and blob content that the
 * record data does not hold is read from DAO in CreateBlobStream, and passes through the Encrypter
 * component when one is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Borland.Vcl.Classes;
using Borland.Vcl.Db;
using Borland.Vcl.Variants;
using BELNOTEC.Data.Dao360;
using BELNOTEC.Data.JaltaRex.DataBase;
using BELNOTEC.Data.JaltaRex.DaoUtils;

namespace BELNOTEC.Data.JaltaRex.Table
{
    /// <summary>
    /// A dataset over one DAO table: each record buffer holds a TDaoInfo whose RecordData keeps one
    /// string a field, read from the DAO recordset by InternalFillRecordData.
    /// </summary>
    public partial class TKADaoTable
    {
        /// <summary>Precision of a GUID field's definition, so that its bytes are read as a GUID.</summary>
        internal const int GUIDTag = 47554944;

        /// <summary>
        /// The database component whose CoreDatabase opens the recordset. OpenDaoRecordset connects
        /// it when needed, so it must be assigned before the table opens.
        /// </summary>
        internal TKADaoDatabase FDatabase;
        /// <summary>
        /// The open DAO recordset, or null when the table is closed. IsCursorOpen reports exactly
        /// this, and DaoFields reads its Fields.
        /// </summary>
        internal Recordset FDaoTable;
        internal string FTableName = "";
        internal int FTableType = (int) RecordsetTypeEnum.dbOpenTable;
        internal bool FReadOnly;
        internal bool FCacheMemos;
        internal bool FCacheBlobs;
        internal bool FUseDaoProperties;
        internal bool FUseDisplayLabels;
        internal bool FBookmarkable;
        /// <summary>
        /// The cursor's record number and position; -1 means no position, and InternalOpen resets
        /// all three to it. InternalGotoBookmark restores the two from a bookmark, and InternalPost
        /// sets them after an insert.
        /// </summary>
        internal int FRecNo = -1;
        internal int FRecPos = -1;
        internal int FLastRecord = -1;
        /// <summary>
        /// True only while InternalPost runs; its finally block resets it even when the post fails.
        /// </summary>
        internal bool FInPost;
        internal bool FBatchMode;
        internal bool FFiltered;
        internal TFilterRecordEvent FOnFilterRecord;
        internal bool FRangeFiltered;
        internal bool FWarnOnBadDatabase;
        /// <summary>
        /// A record buffer that InternalClose frees when it is not IntPtr.Zero. FreeRecordBuffer
        /// zeroes it, so a second close skips it.
        /// </summary>
        internal IntPtr FOldValue;
        /// <summary>
        /// The buffer that FilterRecord is testing; GetActiveRecordBuffer returns it while the
        /// state is dsFilter.
        /// </summary>
        internal IntPtr FFilterBuffer;
        /// <summary>
        /// The offset in a record buffer where the calculated fields begin. AllocRecordBuffer sizes
        /// each block as this offset plus CalcFieldsSize.
        /// </summary>
        internal int FStartCalc;
        internal TKADaoIndexDefs FIndexDefs;
        /// <summary>
        /// OpenDaoRecordset fills this list index-matched to DaoFields, so entry i holds field i's
        /// default.
        /// </summary>
        internal TStringList FDisplayLabels = new TStringList();
        internal TStringList FDefaultValues = new TStringList();
        /// <summary>
        /// Set by SetHasEncoder. Only when it is true do CreateBlobStream and DaoValue pass text
        /// through the Encrypter.
        /// </summary>
        internal bool FHasEncoder;
        internal Component FEncrypter;
        internal string FEncodedString = "";
        internal string FDecodedString = "";
        /// <summary>
        /// The TDaoInfo of each live record buffer, keyed by the buffer's pointer.
        /// AllocRecordBuffer adds the entry and FreeRecordBuffer removes it, so a freed pointer
        /// finds nothing.
        /// </summary>
        private readonly Dictionary<IntPtr, TDaoInfo> FBufferInfos = new Dictionary<IntPtr, TDaoInfo>();

        public TKADaoTable(Component AOwner) : base(AOwner)
        {
            FIndexDefs = new TKADaoIndexDefs(this);
        }

        public TKADaoDatabase Database { get { return FDatabase; } set { FDatabase = value; } }
        public string TableName { get { return FTableName; } set { FTableName = value; } }
        /// <summary>The DAO recordset type: 1 table, 2 dynaset, 4 snapshot, 8 forward-only.</summary>
        public int TableType { get { return FTableType; } set { FTableType = value; } }
        public bool ReadOnly { get { return FReadOnly; } set { FReadOnly = value; } }
        public bool CacheMemos { get { return FCacheMemos; } set { FCacheMemos = value; } }
        public bool CacheBlobs { get { return FCacheBlobs; } set { FCacheBlobs = value; } }
        public bool UseDaoProperties { get { return FUseDaoProperties; } set { FUseDaoProperties = value; } }
        public bool UseDisplayLabels { get { return FUseDisplayLabels; } set { FUseDisplayLabels = value; } }
        public TKADaoIndexDefs IndexDefs { get { return FIndexDefs; } }

        public bool Filtered
        {
            get { return FFiltered; }
            // Restarting from the first record makes the new filter setting apply to the records
            // shown.
            set { FFiltered = value; if (Active) First(); }
        }

        public TFilterRecordEvent OnFilterRecord
        {
            get { return FOnFilterRecord; }
            // A new handler rereads the records only when filtering is on; otherwise it takes
            // effect when Filtered is set.
            set { FOnFilterRecord = value; if (Active && FFiltered) First(); }
        }

        /// <summary>A component with two string properties: text set on EncodedString reads back decoded from DecodedString, and the reverse.</summary>
        public Component Encrypter { get { return FEncrypter; } set { FEncrypter = value; SetHasEncoder(); } }
        /// <summary>
        /// EncodedString and DecodedString are used as names of string properties on the Encrypter:
        /// CreateBlobStream and DaoValue set one property by its name and read the other back.
        /// </summary>
        public string EncodedString { get { return FEncodedString; } set { FEncodedString = value; SetHasEncoder(); } }
        public string DecodedString { get { return FDecodedString; } set { FDecodedString = value; SetHasEncoder(); } }

        private void SetHasEncoder()
        {
            // Encoding is on only when the component and both property names are given; an empty
            // name turns it off.
            FHasEncoder = FEncrypter != null && FEncodedString != "" && FDecodedString != "";
        }

        internal Fields DaoFields { get { return FDaoTable.Fields; } }

        protected internal void OpenDaoRecordset()
        {
            if (!FDatabase.Connected) FDatabase.Connected = true;
            // Any failure to open is rethrown as EDatabaseError carrying the description of the
            // engine's first DAO error. That description is empty text when the Errors collection
            // holds none.
            try
            {
                FDaoTable = FDatabase.CoreDatabase.OpenRecordset(FTableName, FTableType, FReadOnly ? (int) RecordsetOptionEnum.dbReadOnly : 0, null);
            }
            catch (Exception)
            {
                throw new EDatabaseError(GetLastDaoError().Description);
            }
            // Copied once here, because GetBookmarkData, CreateBlobStream and InternalPost check
            // it on every record.
            FBookmarkable = FDaoTable.Bookmarkable;

            // One default a field, in the record data's forms: text unquoted, dates as "<days> <ms>".
            FDefaultValues.Clear();
            for (int i = 0; i <= DaoFields.Count - 1; i++)
            {
                // A quoted default such as 'N/A' is kept as N/A. A missing default becomes an
                // empty string, which the record data reads as null.
                string S = UnquoteString(Convert.ToString(DaoFields[i].DefaultValue));
                if (DaoFields[i].Type == (int) FieldTypeEnum.dbDate) S = ProcessDTDefault(S);
                FDefaultValues.Add(S);
            }
        }

        protected internal void CloseDaoRecordset()
        {
            // The field is cleared even when it was already null, so IsCursorOpen reports false
            // afterwards.
            if (FDaoTable != null) FDaoTable.Close();
            FDaoTable = null;
        }

        protected internal override void InternalOpen()
        {
            // The recordset is opened before the field definitions and fields are built. The three
            // positions are reset last, so no record is current until the dataset first moves.
            OpenDaoRecordset();
            InternalInitFieldDefs();
            CreateFields();
            InternalSetDisplayLabels();
            FRecNo = -1;
            FRecPos = -1;
            FLastRecord = -1;
        }

        protected internal override void InternalClose()
        {
            if (FOldValue != IntPtr.Zero) FreeRecordBuffer(ref FOldValue);
            CloseDaoRecordset();
        }

        protected internal override bool IsCursorOpen()
        {
            return FDaoTable != null;
        }

        protected internal override IntPtr AllocRecordBuffer()
        {
            // The size is kept at one byte or more: with no calculated fields the sum is 0, yet
            // each buffer still needs its own allocated pointer to key its entry in FBufferInfos.
            IntPtr Result = Marshal.AllocHGlobal(Math.Max(1, FStartCalc + CalcFieldsSize));
            var Data = new TStringList();
            // One slot per field definition, at index FieldNo - 1. An empty string marks null, and
            // false marks a value that SetFieldData has not written.
            for (int i = 0; i <= FieldDefs.Count - 1; i++) Data.AddObject("", false);
            // A new buffer starts as bfCurrent, with record number -1 and bookmark 0, until it is
            // filled.
            FBufferInfos[Result] = new TDaoInfo { BookmarkFlag = TBookmarkFlag.bfCurrent, RecordNo = -1, RecordData = Data };
            return Result;
        }

        protected internal override void FreeRecordBuffer(ref IntPtr Buffer)
        {
            // The entry is removed first, and the caller's variable is zeroed after the free, so
            // it never keeps a freed pointer.
            FBufferInfos.Remove(Buffer);
            Marshal.FreeHGlobal(Buffer);
            Buffer = IntPtr.Zero;
        }

        /// <summary>The buffer's info; its RecordData is the buffer's own list.</summary>
        protected internal TDaoInfo GetDaoInfo(IntPtr Buffer)
        {
            // A pointer that AllocRecordBuffer did not hand out, or one already freed, throws
            // KeyNotFoundException. The struct returned is a copy, but RecordData is the buffer's
            // own list, so writing to that list changes the buffer without a SetDaoInfo call.
            return FBufferInfos[Buffer];
        }

        /// <summary>Writes the info into the buffer, copying the strings into the buffer's own list.</summary>
        protected internal void SetDaoInfo(IntPtr Buffer, TDaoInfo Info)
        {
            var Own = FBufferInfos[Buffer].RecordData;
            // Lists are copied, never shared, so two buffers cannot alias one list. A TDaoInfo
            // taken from the same buffer skips the copy.
            if (Info.RecordData != Own) Own.Assign(Info.RecordData);
            Info.RecordData = Own;
            FBufferInfos[Buffer] = Info;
        }

        protected internal override void SetBookmarkFlag(IntPtr Buffer, TBookmarkFlag Value)
        {
            var Info = GetDaoInfo(Buffer);
            Info.BookmarkFlag = Value;
            SetDaoInfo(Buffer, Info);
        }

        /// <summary>A record's DAO bookmark and record number; null when the recordset has no bookmarks.</summary>
        protected internal override object GetBookmarkData(IntPtr Buffer)
        {
            var Info = GetDaoInfo(Buffer);
            // Pairs the DAO bookmark with the record number, so InternalGotoBookmark can restore
            // both.
            return FBookmarkable ? new int[] { Info.BookmarkData, Info.RecordNo } : null;
        }

        protected internal override void InternalGotoBookmark(object Bookmark)
        {
            var Mark = (int[]) Bookmark;
            // The DAO cursor moves first, then both position fields take the saved record number.
            InternalMoveToBookmark(Mark[0]);
            FRecNo = Mark[1];
            FRecPos = Mark[1];
        }

        /// <summary>The record the dataset's state works on: the one being filtered, or the active one.</summary>
        protected internal IntPtr GetActiveRecordBuffer()
        {
            if (State == TDataSetState.dsFilter) return FFilterBuffer;
            // An empty browse dataset has no record, so field reads get IntPtr.Zero: GetFieldData
            // then reports null and CreateBlobStream returns an empty stream.
            if (State == TDataSetState.dsBrowse && IsEmpty()) return IntPtr.Zero;
            return ActiveBuffer();
        }

        protected internal int GetDaoBookMark(Recordset RS)
        {
            // Only the first four bytes of DAO's bookmark are kept, read in machine byte order.
            // InternalMoveToBookmark writes them back with GetBytes in the same order, so the two
            // round-trip: on a little-endian machine the bytes 5, 0, 0, 0 give 5, and 5 gives
            // those bytes again.
            return BitConverter.ToInt32((byte[]) RS.Bookmark, 0);
        }

        protected internal void InternalMoveToBookmark(int Bookmark)
        {
            FDaoTable.Bookmark = BitConverter.GetBytes(Bookmark);
        }

        protected internal TDaoErrRec GetLastDaoError()
        {
            var Result = new TDaoErrRec { Description = "" };
            var Errors = FDatabase.CoreDBEngine.Errors;
            if (Errors.Count > 0)
            {
                // Only the first error in the collection is reported.
                Result.ErrNo = Errors[0].Number;
                Result.Description = Errors[0].Description;
                Result.HelpContext = Errors[0].HelpContext;
            }
            return Result;
        }

        protected internal bool PropertyExists(Properties Props, string Name)
        {
            // A linear search that compares names without regard to case.
            for (int i = 0; i <= Props.Count - 1; i++)
                if (string.Equals(Props[i].Name, Name, StringComparison.OrdinalIgnoreCase)) return true;
            return false;
        }

        /// <summary>A byte array as a string of one character a byte, at most Size of them.</summary>
        protected internal string BlobToString(TBlobField Field, object Value, int Size)
        {
            var Bytes = OleVariantHelper.op_Implicit(Value).Value as byte[];
            // A value that is not a byte array is returned as text, without the Size limit.
            // Otherwise each byte becomes the character with the same code, so bytes 65, 66, 67
            // with Size 2 give "AB".
            if (Bytes == null) return OleVariantHelper.op_Implicit(Value);
            var Chars = new char[Math.Min(Size, Bytes.Length)];
            for (int i = 0; i < Chars.Length; i++) Chars[i] = (char) Bytes[i];
            return new string(Chars);
        }

        /// <summary>The inverse of BlobToString: one byte a character.</summary>
        private static byte[] StringToBlob(string S)
        {
            // Each character is cut to its low byte, so this exactly reverses BlobToString only
            // for text whose characters are all below 256.
            return Array.ConvertAll(S.ToCharArray(), C => (byte) C);
        }

        /// <summary>Whether the record data holds a memo's or blob's content rather than its size.</summary>
        private bool IsCached(TField Field)
        {
            // Memos follow CacheMemos; every other field passed in follows CacheBlobs.
            return Field.DataType == TFieldType.ftMemo ? FCacheMemos : FCacheBlobs;
        }

        /// <summary>The text inside a pair of double or single quotes or date marks (#).</summary>
        protected internal string UnquoteString(string S)
        {
            S = (S ?? "").Trim();
            // For example, 'abc' in single quotes becomes abc. A string whose two ends differ, or
            // a lone quote, is left unchanged, because both ends must match and the text needs at
            // least two characters. Null gives an empty string.
            if (S.Length >= 2 && S[0] == S[S.Length - 1] && (S[0] == '"' || S[0] == '\'' || S[0] == '#')) S = S.Substring(1, S.Length - 2);
            return S;
        }

        /// <summary>Runs OnFilterRecord on the record in Buffer, which the field values read while it runs.</summary>
        protected internal bool FilterRecord(IntPtr Buffer)
        {
            // Every record is accepted when filtering is off or no handler is set.
            bool Accept = true;
            if (FFiltered && FOnFilterRecord != null)
            {
                // Set before the temporary state begins, so GetActiveRecordBuffer hands this
                // buffer to the fields the handler reads. It is not cleared afterwards.
                FFilterBuffer = Buffer;
                var OldState = SetTempState(TDataSetState.dsFilter);
                try
                {
                    FOnFilterRecord(this, ref Accept);
                }
                finally
                {
                    // Restored in finally, so a handler that throws does not leave the dataset in
                    // dsFilter.
                    RestoreState(OldState);
                }
            }
            return Accept;
        }

        private bool IsGUID(TField Field)
        {
            // The field's definition is found at FieldNo - 1, the same index the record data uses.
            return FieldDefs.get_Items(Field.FieldNo - 1).Precision == GUIDTag;
        }

        public override bool GetFieldData(TField Field, IntPtr Buffer)
        {
            IntPtr RecBuf = GetActiveRecordBuffer();
            if (RecBuf == IntPtr.Zero) return false;
            string S = GetDaoInfo(RecBuf).RecordData.get_Strings(Field.FieldNo - 1);
            // An empty string is null and is reported as false. A zero Buffer only asks whether a
            // value exists.
            if (S == "") return false;
            if (Buffer == IntPtr.Zero) return true;
            switch (Field.DataType)
            {
                case TFieldType.ftString:
                    // Text longer than the field is cut: with size 3, "abcd" copies "abc" and a
                    // terminating zero, at two bytes per character.
                    if (S.Length > Field.Size) S = S.Substring(0, Field.Size);
                    Marshal.Copy((S + "\0").ToCharArray(), 0, Buffer, S.Length + 1);
                    return true;
                case TFieldType.ftSmallint:
                // For a word field, "65535" is parsed as int and cut to short, which writes the
                // bits 0xFFFF. SetFieldData reads them back as ushort, so 65535 returns.
                case TFieldType.ftWord: Marshal.WriteInt16(Buffer, (short) int.Parse(S)); return true;
                case TFieldType.ftInteger:
                case TFieldType.ftAutoInc: Marshal.WriteInt32(Buffer, int.Parse(S)); return true;
                case TFieldType.ftLargeint: Marshal.WriteInt64(Buffer, long.Parse(S)); return true;
                case TFieldType.ftFloat:
                // The double's eight bytes are written as one Int64 bit pattern.
                case TFieldType.ftCurrency: Marshal.WriteInt64(Buffer, BitConverter.DoubleToInt64Bits(double.Parse(S))); return true;
                case TFieldType.ftBoolean: return BooleanToBuffer(Buffer, S);
                case TFieldType.ftDate: return DateToBuffer(Buffer, S);
                case TFieldType.ftTime: return TimeToBuffer(Buffer, S);
                case TFieldType.ftDateTime: return DateTimeToBuffer(Buffer, S);
                case TFieldType.ftBytes:
                    if (IsGUID(Field)) return GUIDToBuffer(Buffer, S);
                    // Plain binary copies at most Field.Size bytes, taking the low byte of each
                    // character.
                    for (int i = 0; i < Math.Min(S.Length, Field.Size); i++) Marshal.WriteByte(Buffer, i, (byte) S[i]);
                    return true;
            }
            // Memo and blob types end here as unavailable through the buffer; their content comes
            // from CreateBlobStream.
            return false;
        }

        protected internal override void SetFieldData(TField Field, IntPtr Buffer)
        {
            string S = "";
            // A zero Buffer leaves S empty, which the record data treats as null.
            if (Buffer != IntPtr.Zero)
                switch (Field.DataType)
                {
                    case TFieldType.ftSmallint: S = Marshal.ReadInt16(Buffer).ToString(); break;
                    case TFieldType.ftWord: S = ((ushort) Marshal.ReadInt16(Buffer)).ToString(); break;
                    case TFieldType.ftInteger:
                    case TFieldType.ftAutoInc: S = Marshal.ReadInt32(Buffer).ToString(); break;
                    case TFieldType.ftLargeint: S = Marshal.ReadInt64(Buffer).ToString(); break;
                    case TFieldType.ftFloat:
                    case TFieldType.ftCurrency: S = BufferToFloat(Buffer); break;
                    // A boolean is a 16-bit value, and any nonzero one is stored as "True".
                    case TFieldType.ftBoolean: S = Marshal.ReadInt16(Buffer) != 0 ? "True" : "False"; break;
                    case TFieldType.ftDate: S = BufferToDate(Buffer); break;
                    case TFieldType.ftTime: S = BufferToTime(Buffer); break;
                    case TFieldType.ftDateTime: S = BufferToDateTime(Buffer); break;
                    case TFieldType.ftBytes:
                        if (IsGUID(Field)) S = BufferToGUID(Buffer);
                        else { var Bytes = new byte[Field.Size]; Marshal.Copy(Buffer, Bytes, 0, Field.Size); S = BlobToString(null, Bytes, Field.Size); }
                        break;
                    // Other types, strings among them, are read as zero-terminated UTF-16 text.
                    default: S = Marshal.PtrToStringUni(Buffer); break;
                }
            // Written straight into the active buffer's own list, so no SetDaoInfo call is needed.
            var Data = GetDaoInfo(GetActiveRecordBuffer()).RecordData;
            Data.set_Strings(Field.FieldNo - 1, S);
            // The slot now holds the value itself, even for a blob that is not cached.
            Data.set_Objects(Field.FieldNo - 1, true);
        }

        /// <summary>A memo's or blob's content: from the record data when it holds it, else read from DAO.</summary>
        public override Stream CreateBlobStream(TField Field, TBlobStreamMode Mode)
        {
            IntPtr RecBuf = GetActiveRecordBuffer();
            if (RecBuf == IntPtr.Zero) return new MemoryStream();
            int i = Field.FieldNo - 1;
            var Data = GetDaoInfo(RecBuf).RecordData;
            string S = Data.get_Strings(i);
            // DAO is read only when the content is not cached, was not written by SetFieldData,
            // the record is not being inserted, and the slot is not empty (null). In every other
            // case the slot's string is the content.
            if (!IsCached(Field) && !(Data.get_Objects(i) is true) && State != TDataSetState.dsInsert && S != "")
            {
                // The cursor moves to the buffer's record only when DAO has no AddNew or Edit
                // pending; during an edit it stays where it is.
                if (FBookmarkable && FDaoTable.EditMode == (int) EditModeEnum.dbEditNone) InternalMoveToBookmark(GetDaoInfo(RecBuf).BookmarkData);
                var Value = DaoFields[i].Value;
                // What is read here is not stored back into the record data, so every call for an
                // uncached field reads DAO again.
                S = Field.DataType == TFieldType.ftMemo ? OleVariantHelper.op_Implicit(Value) : BlobToString(Field as TBlobField, Value, DaoFields[i].FieldSize);
                if (FHasEncoder)
                {
                    // With encoding on, the DAO text is set on the property named by
                    // EncodedString, and the decoded text is read from the property named by
                    // DecodedString.
                    Borland.Vcl.TypInfo.Unit.SetStrProp(FEncrypter, FEncodedString, S);
                    S = Borland.Vcl.TypInfo.Unit.GetStrProp(FEncrypter, FDecodedString);
                }
            }
            // Memo text becomes UTF-16 bytes; other content becomes one byte per character.
            if (Field.DataType == TFieldType.ftMemo) return new MemoryStream(System.Text.Encoding.Unicode.GetBytes(S));
            return new MemoryStream(StringToBlob(S));
        }

        /// <summary>A field's record data as the typed value its DAO field takes.</summary>
        private object DaoValue(TField F, string S)
        {
            if (S == "") return DBNull.Value;
            // Text and memo values are stored encoded, the inverse of the decoding when they are read.
            if (FHasEncoder && (F.DataType == TFieldType.ftString || F.IsBlob()))
            {
                Borland.Vcl.TypInfo.Unit.SetStrProp(FEncrypter, FDecodedString, S);
                S = Borland.Vcl.TypInfo.Unit.GetStrProp(FEncrypter, FEncodedString);
            }
            switch (F.DataType)
            {
                case TFieldType.ftDate:
                case TFieldType.ftTime:
                case TFieldType.ftDateTime:
                    int Space = S.IndexOf(' ');
                    // Record-data dates are "<days> <ms>". The days minus DateDelta are added to
                    // the base date in the code, then the milliseconds: days of DateDelta + 1 and
                    // ms of 3600000 give the base plus one day and one hour.
                    return new DateTime(1899, 12, 30).AddDays(int.Parse(S.Substring(0, Space)) - Borland.Vcl.SysUtils.Unit.DateDelta).AddMilliseconds(int.Parse(S.Substring(Space + 1)));
                case TFieldType.ftBoolean:
                    // BooleanToBuffer writes into a zeroed two-byte block, and a nonzero result
                    // reads as true. The block is freed in finally even if parsing throws.
                    IntPtr B = Marshal.AllocHGlobal(2);
                    try
                    {
                        Marshal.WriteInt16(B, 0);
                        BooleanToBuffer(B, S);
                        return Marshal.ReadInt16(B) != 0;
                    }
                    finally { Marshal.FreeHGlobal(B); }
                case TFieldType.ftSmallint:
                case TFieldType.ftWord:
                case TFieldType.ftInteger:
                // Every integer type goes to DAO as a long, whatever the field's size.
                case TFieldType.ftLargeint: return long.Parse(S);
                case TFieldType.ftFloat:
                case TFieldType.ftCurrency: return double.Parse(S);
                case TFieldType.ftBlob:
                case TFieldType.ftBytes:
                    // A GUID stays a string, and other binary or blob content becomes bytes. Memos
                    // are not among these cases and reach DAO as text.
                    if (IsGUID(F)) return S;
                    return StringToBlob(S);
            }
            return S;
        }

        /// <summary>Writes the active record to DAO: a new record in insert state, the edit begun by InternalEdit otherwise.</summary>
        protected internal override void InternalPost()
        {
            // The base post runs before any DAO call; FInPost marks the span of the DAO write that
            // follows.
            base.InternalPost();
            FInPost = true;
            try
            {
                bool Inserting = State == TDataSetState.dsInsert;
                if (Inserting)
                {
                    // AddNew or Edit runs only when DAO is not already in the matching mode, so an
                    // edit begun earlier is reused rather than restarted.
                    if (FDaoTable.EditMode != (int) EditModeEnum.dbEditAdd) FDaoTable.AddNew();
                }
                else if (FDaoTable.EditMode != (int) EditModeEnum.dbEditInProgress) FDaoTable.Edit();

                var Data = GetDaoInfo(GetActiveRecordBuffer()).RecordData;
                for (int i = 0; i <= FieldDefs.Count - 1; i++)
                {
                    // Definition i pairs with DAO field i and record-data slot i, and each field
                    // object is found by its definition's name. Definitions without a field object
                    // are skipped, as are auto-increment fields, whose value DAO assigns.
                    var F = FindField(FieldDefs.get_Items(i).Name);
                    if (F is null || F.DataType == TFieldType.ftAutoInc) continue;
                    // An uncached blob that was not set holds only its size, and DAO keeps its content.
                    if (F.IsBlob() && !IsCached(F) && !Inserting && !(Data.get_Objects(i) is true)) continue;
                    DaoFields[i].Value = DaoValue(F, Data.get_Strings(i));
                }
                FDaoTable.Update();

                // The cursor goes to the posted record, so that reading the current record gives it.
                if (FBookmarkable) FDaoTable.Bookmark = FDaoTable.LastModified;
                if (Inserting)
                {
                    // The inserted record is taken as the last one: with 10 records after the
                    // insert, FRecNo and FRecPos become 9.
                    FRecNo = FDaoTable.RecordCount - 1;
                    FRecPos = FRecNo;
                }
            }
            catch (EDatabaseError)
            {
                // Database errors pass through unchanged. Any other failure is replaced by an
                // EDatabaseError carrying DAO's first error description.
                throw;
            }
            catch (Exception)
            {
                throw new EDatabaseError(GetLastDaoError().Description);
            }
            finally
            {
                FInPost = false;
            }
        }
    }

    /// <summary>The table's index definitions, read from its DAO indexes.</summary>
    public class TKADaoIndexDefs : TIndexDefs
    {
        public TKADaoIndexDefs(TKADaoTable DataSet) : base(DataSet) { }

        /// <summary>
        /// The cast holds because the constructor only accepts a TKADaoTable as the dataset.
        /// </summary>
        public void UpdateIndexes()
        {
            ((TKADaoTable) DataSet).InternalInitIndexDefs();
        }
    }
}
