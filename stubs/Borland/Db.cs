// Stand-in for Borland's VCL for .NET unit Borland.Vcl.Db; not that library.
// TDataSet does the dataset's work: state, one active record buffer allocated by the descendant,
// GetRecord for moves, InternalSetToRecord for repositioning, edit/insert/post/cancel, and fields whose
// values pass only through the descendant's GetFieldData/SetFieldData in the VCL native buffer formats.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using Borland.Delphi.System;
using Borland.Vcl.Classes;
using Borland.Vcl.SysUtils;
using SysUnit = Borland.Vcl.SysUtils.Unit;

namespace Borland.Vcl.Db
{
    public enum TFieldType
    {
        ftUnknown, ftString, ftSmallint, ftInteger, ftWord, ftBoolean, ftFloat, ftCurrency, ftBCD, ftDate, ftTime,
        ftDateTime, ftBytes, ftVarBytes, ftAutoInc, ftBlob, ftMemo, ftGraphic, ftFmtMemo, ftParadoxOle, ftDBaseOle,
        ftTypedBinary, ftCursor, ftFixedChar, ftWideString, ftLargeint, ftADT, ftArray, ftReference, ftDataSet,
        ftOraBlob, ftOraClob, ftVariant, ftInterface, ftIDispatch, ftGuid
    }

    public enum TDataSetState
    {
        dsInactive, dsBrowse, dsEdit, dsInsert, dsSetKey, dsCalcFields, dsFilter, dsNewValue, dsOldValue,
        dsCurValue, dsBlockRead, dsInternalCalc, dsOpening
    }

    public enum TGetMode { gmCurrent, gmNext, gmPrior }
    public enum TGetResult { grOK, grBOF, grEOF, grError }
    public enum TBookmarkFlag { bfCurrent, bfBOF, bfEOF, bfInserted }
    public enum TDataAction { daFail, daAbort, daRetry }
    public enum TBlobStreamMode { bmRead, bmWrite, bmReadWrite }
    [Flags] public enum TResyncMode { rmExact = 1, rmCenter = 2 }
    [Flags] public enum TIndexOptions { ixPrimary = 1, ixUnique = 2, ixDescending = 4, ixCaseInsensitive = 8, ixExpression = 16, ixNonMaintained = 32 }

    public delegate void TDataSetErrorEvent(TDataSet DataSet, EDatabaseError E, ref TDataAction Action);
    public delegate void TFilterRecordEvent(TDataSet DataSet, ref bool Accept);

    public class EDatabaseError : Exception
    {
        public EDatabaseError(string Msg) : base(Msg) { }
    }

    public class TFieldDef
    {
        public string Name = "";
        public TFieldType DataType;
        public int Size;
        public bool Required;
        public int Precision;
    }

    public class TFieldDefs
    {
        private readonly List<TFieldDef> FItems = new List<TFieldDef>();

        public int Count { get { return FItems.Count; } }
        public TFieldDef get_Items(int Index) { return FItems[Index]; }
        public void Clear() { FItems.Clear(); }

        public void Add(string Name, TFieldType DataType, int Size, bool Required)
        {
            FItems.Add(new TFieldDef { Name = Name, DataType = DataType, Size = Size, Required = Required });
        }
    }

    public class TIndexDef
    {
        public string Name = "";
        public string Fields = "";
        public TIndexOptions Options;
        public string DescFields = "";
    }

    public class TIndexDefs
    {
        private readonly List<TIndexDef> FItems = new List<TIndexDef>();
        public readonly TDataSet DataSet;

        public TIndexDefs(TDataSet DataSet) { this.DataSet = DataSet; }

        public int Count { get { return FItems.Count; } }
        public TIndexDef get_Items(int Index) { return FItems[Index]; }
        public void Clear() { FItems.Clear(); }
        public void Add(string Name, string Fields, TIndexOptions Options) { FItems.Add(new TIndexDef { Name = Name, Fields = Fields, Options = Options }); }
        public void Update() { DataSet.UpdateIndexDefs(); }
    }

    /// <summary>A field; its value is read and written through the dataset's GetFieldData/SetFieldData.</summary>
    public class TField : Component
    {
        public TDataSet DataSet;
        public string FieldName = "";
        public TFieldType DataType;
        public int Size;
        public int FieldNo;
        public bool Required;
        public string DefaultExpression = "";
        private string FDisplayLabel;

        public TField(Component AOwner) { TComponentHelper.Create(this, AOwner); }

        public string DisplayLabel { get { return string.IsNullOrEmpty(FDisplayLabel) ? FieldName : FDisplayLabel; } set { FDisplayLabel = value; } }

        public virtual bool IsBlob() { return false; }

        /// <summary>Bytes of the native buffer: text is UTF-16 ending in a 0 char, the rest as the VCL keeps them.</summary>
        protected virtual int DataSize
        {
            get
            {
                switch (DataType)
                {
                    case TFieldType.ftString: case TFieldType.ftFixedChar: case TFieldType.ftWideString: return (Size + 1) * 2;
                    case TFieldType.ftSmallint: case TFieldType.ftWord: case TFieldType.ftBoolean: return 2;
                    case TFieldType.ftInteger: case TFieldType.ftAutoInc: case TFieldType.ftDate: case TFieldType.ftTime: return 4;
                    case TFieldType.ftBytes: return Size;
                    default: return 8;
                }
            }
        }

        public virtual object Value
        {
            get
            {
                IntPtr Buffer = Marshal.AllocHGlobal(DataSize);
                try
                {
                    for (int I = 0; I < DataSize; I++) Marshal.WriteByte(Buffer, I, 0);
                    return DataSet.GetFieldData(this, Buffer) ? FromNative(Buffer) : DBNull.Value;
                }
                finally { Marshal.FreeHGlobal(Buffer); }
            }
            set
            {
                if (value == null || value is DBNull) { DataSet.WriteField(this, IntPtr.Zero); return; }
                IntPtr Buffer = Marshal.AllocHGlobal(DataSize);
                try
                {
                    ToNative(value, Buffer);
                    DataSet.WriteField(this, Buffer);
                }
                finally { Marshal.FreeHGlobal(Buffer); }
            }
        }

        private object FromNative(IntPtr Buffer)
        {
            switch (DataType)
            {
                case TFieldType.ftString: case TFieldType.ftFixedChar: case TFieldType.ftWideString: return Marshal.PtrToStringUni(Buffer);
                case TFieldType.ftSmallint: return Marshal.ReadInt16(Buffer);
                case TFieldType.ftWord: return (int) (ushort) Marshal.ReadInt16(Buffer);
                case TFieldType.ftInteger: case TFieldType.ftAutoInc: return Marshal.ReadInt32(Buffer);
                case TFieldType.ftLargeint: return Marshal.ReadInt64(Buffer);
                case TFieldType.ftBoolean: return Marshal.ReadInt16(Buffer) != 0;
                case TFieldType.ftDate: return ToDateTime(new TTimeStamp { Date = Marshal.ReadInt32(Buffer) });
                case TFieldType.ftTime: return ToDateTime(new TTimeStamp { Date = SysUnit.DateDelta, Time = Marshal.ReadInt32(Buffer) });
                case TFieldType.ftDateTime:
                    return ToDateTime(SysUnit.MSecsToTimeStamp((long) Math.Round(BitConverter.Int64BitsToDouble(Marshal.ReadInt64(Buffer)))));
                case TFieldType.ftBytes:
                    var Bytes = new byte[Size];
                    Marshal.Copy(Buffer, Bytes, 0, Size);
                    return Bytes;
                default: return BitConverter.Int64BitsToDouble(Marshal.ReadInt64(Buffer));
            }
        }

        private void ToNative(object V, IntPtr Buffer)
        {
            var C = CultureInfo.CurrentCulture;
            switch (DataType)
            {
                case TFieldType.ftString: case TFieldType.ftFixedChar: case TFieldType.ftWideString:
                    var S = Convert.ToString(V, C);
                    if (S.Length > Size) S = S.Substring(0, Size);
                    Marshal.Copy((S + "\0").ToCharArray(), 0, Buffer, S.Length + 1);
                    break;
                // The cast to short wraps a value outside 16 bits, so 70000 is stored as 4464. The
                // VCL's smallint and word fields raise an out-of-range error for such a value.
                case TFieldType.ftSmallint: case TFieldType.ftWord: Marshal.WriteInt16(Buffer, (short) Convert.ToInt32(V, C)); break;
                case TFieldType.ftInteger: case TFieldType.ftAutoInc: Marshal.WriteInt32(Buffer, Convert.ToInt32(V, C)); break;
                case TFieldType.ftLargeint: Marshal.WriteInt64(Buffer, Convert.ToInt64(V, C)); break;
                case TFieldType.ftBoolean: Marshal.WriteInt16(Buffer, (short) (Convert.ToBoolean(V, C) ? -1 : 0)); break;
                case TFieldType.ftDate: Marshal.WriteInt32(Buffer, Stamp(V).Date); break;
                case TFieldType.ftTime: Marshal.WriteInt32(Buffer, Stamp(V).Time); break;
                case TFieldType.ftDateTime: Marshal.WriteInt64(Buffer, BitConverter.DoubleToInt64Bits(SysUnit.TimeStampToMSecs(Stamp(V)))); break;
                case TFieldType.ftBytes:
                    var Bytes = V as byte[] ?? (V is Guid G ? G.ToByteArray() : throw new EDatabaseError("Invalid value for field '" + FieldName + "'"));
                    Marshal.Copy(Bytes, 0, Buffer, Math.Min(Size, Bytes.Length));
                    break;
                default: Marshal.WriteInt64(Buffer, BitConverter.DoubleToInt64Bits(Convert.ToDouble(V, C))); break;
            }
        }

        private static TTimeStamp Stamp(object V) { return SysUnit.DateTimeToTimeStamp(V is DateTime D ? D : Convert.ToDateTime(V, CultureInfo.CurrentCulture)); }

        private static DateTime ToDateTime(TTimeStamp S) { return new DateTime(1, 1, 1).AddDays(S.Date - 1).AddMilliseconds(S.Time); }

        /// <summary>A value as text: Null empty, bytes one character each.</summary>
        protected static string ToText(object V)
        {
            return V == null || V is DBNull ? "" : V is byte[] B ? new string(Array.ConvertAll(B, X => (char) X)) : Convert.ToString(V, CultureInfo.CurrentCulture);
        }

        public bool IsNull { get { return Value is DBNull; } }

        public string AsString
        {
            get { return ToText(Value); }
            set { Value = value; }
        }

        /// <summary>The text a grid shows: dates, times and booleans in their display forms.</summary>
        public virtual string DisplayText
        {
            get
            {
                var V = Value;
                if (V is DBNull) return "";
                switch (DataType)
                {
                    case TFieldType.ftDate: return ((DateTime) V).ToShortDateString();
                    case TFieldType.ftTime: return ((DateTime) V).ToLongTimeString();
                    case TFieldType.ftDateTime: var D = (DateTime) V; return D.TimeOfDay.Ticks == 0 ? D.ToShortDateString() : D.ToShortDateString() + " " + D.ToLongTimeString();
                    case TFieldType.ftCurrency: return Convert.ToDouble(V).ToString("C", CultureInfo.CurrentCulture);
                    case TFieldType.ftBytes: return "(Bytes)";
                    default: return AsString;
                }
            }
        }
    }

    /// <summary>A memo or binary field: its content passes through the dataset's blob stream.</summary>
    public class TBlobField : TField
    {
        public TBlobField(Component AOwner) : base(AOwner) { }

        public override bool IsBlob() { return true; }

        public override object Value
        {
            get
            {
                using (var Stream = DataSet.CreateBlobStream(this, TBlobStreamMode.bmRead))
                {
                    var Bytes = new MemoryStream();
                    Stream?.CopyTo(Bytes);
                    if (Bytes.Length == 0) return DBNull.Value;
                    return DataType == TFieldType.ftMemo ? (object) System.Text.Encoding.Unicode.GetString(Bytes.ToArray()) : Bytes.ToArray();
                }
            }
            set
            {
                string S = ToText(value);
                IntPtr Buffer = Marshal.StringToHGlobalUni(S);
                try { DataSet.WriteField(this, S == "" ? IntPtr.Zero : Buffer); }
                finally { Marshal.FreeHGlobal(Buffer); }
            }
        }

        /// <summary>
        /// This gives the same text whether or not the field holds data. The VCL shows (MEMO) or
        /// (BLOB) in capitals when the field has content, and this mixed case only when it is
        /// empty.
        /// </summary>
        public override string DisplayText { get { return DataType == TFieldType.ftMemo ? "(Memo)" : "(Blob)"; } }
    }

    public class TMemoField : TBlobField
    {
        public TMemoField(Component AOwner) : base(AOwner) { }
    }

    public class TFields
    {
        internal readonly List<TField> FList = new List<TField>();
        public int Count { get { return FList.Count; } }
        public TField this[int Index] { get { return FList[Index]; } }
    }

    /// <summary>Links data-aware controls to a dataset; they are told when the dataset's data changes.</summary>
    public class TDataSource : Component
    {
        private TDataSet FDataSet;
        internal event Action DataChanged;

        public TDataSource(Component AOwner) { TComponentHelper.Create(this, AOwner); }

        public TDataSet DataSet
        {
            get { return FDataSet; }
            set
            {
                FDataSet?.FDataSources.Remove(this);
                FDataSet = value;
                FDataSet?.FDataSources.Add(this);
                DataEvent();
            }
        }

        internal void DataEvent() { DataChanged?.Invoke(); }

        protected virtual void Loaded() { TComponentHelper.Loaded(this); }
    }

    public abstract class TDataSet : Component
    {
        protected internal bool FActive;
        private bool FStreamedActive;
        private TDataSetState FState = TDataSetState.dsInactive;
        private IntPtr FActiveBuffer, FSpareBuffer;
        private bool FBOF = true, FEOF = true, FEmpty = true, FModified, FInInternalOpen;
        private int FDisableCount;
        private TDataSetErrorEvent FOnEditError;
        private readonly TFieldDefs FFieldDefs;
        internal readonly List<TDataSource> FDataSources = new List<TDataSource>();
        public readonly TFields Fields = new TFields();

        protected TDataSet(Component AOwner)
        {
            TComponentHelper.Create(this, AOwner);
            FFieldDefs = new TFieldDefs();
        }

        public TFieldDefs FieldDefs { get { return FFieldDefs; } }
        public TDataSetState State { get { return FState; } }
        public bool Bof { get { return FBOF; } }
        public bool Eof { get { return FEOF; } }
        public bool InInternalOpen { get { return FInInternalOpen; } }
        /// <summary>
        /// This is always 0 here because this stub creates no calculated or lookup fields. In the
        /// VCL the value is the buffer space that such fields take up.
        /// </summary>
        protected internal int CalcFieldsSize { get { return 0; } }
        /// <summary>
        /// The handler is only stored here: Edit never calls it. The VCL passes a failure of
        /// InternalEdit to this handler, which can choose to fail, abort or retry.
        /// </summary>
        public TDataSetErrorEvent get_OnEditError() { return FOnEditError; }
        public void set_OnEditError(TDataSetErrorEvent Value) { FOnEditError = Value; }

        // The descendant's part.
        protected internal abstract IntPtr AllocRecordBuffer();
        protected internal abstract void FreeRecordBuffer(ref IntPtr Buffer);
        protected internal abstract TGetResult GetRecord(IntPtr Buffer, TGetMode GetMode, bool DoCheck);
        protected internal abstract void InternalOpen();
        protected internal abstract void InternalClose();
        protected internal abstract bool IsCursorOpen();
        protected internal abstract void InternalInitFieldDefs();
        protected internal abstract void InternalFirst();
        protected internal abstract void InternalLast();
        protected internal abstract void InternalSetToRecord(IntPtr Buffer);
        protected internal abstract void InternalInitRecord(IntPtr Buffer);
        protected internal abstract void InternalAddRecord(IntPtr Buffer, bool Append);
        protected internal abstract void SetBookmarkFlag(IntPtr Buffer, TBookmarkFlag Value);
        protected internal abstract object GetBookmarkData(IntPtr Buffer);
        protected internal abstract void InternalGotoBookmark(object Bookmark);
        public abstract bool GetFieldData(TField Field, IntPtr Buffer);
        protected internal abstract void SetFieldData(TField Field, IntPtr Buffer);
        protected internal virtual void ClearCalcFields(IntPtr Buffer) { }
        protected internal virtual void InternalEdit() { }
        protected internal virtual void InternalInsert() { }
        protected internal virtual void InternalCancel() { }
        protected internal virtual void UpdateIndexDefs() { }
        public virtual Stream CreateBlobStream(TField Field, TBlobStreamMode Mode) { return null; }

        /// <summary>The base post checks that every required field has a value.</summary>
        protected internal virtual void InternalPost()
        {
            foreach (var F in Fields.FList)
                if (F.Required && F.IsNull) throw new EDatabaseError("Field '" + F.DisplayLabel + "' must have a value");
        }

        protected internal IntPtr ActiveBuffer() { return FActiveBuffer; }

        /// <summary>Marks the active record; setting it makes that record active again. Null where the cursor has none.</summary>
        public object Bookmark
        {
            get { return FEmpty ? null : GetBookmarkData(FActiveBuffer); }
            set
            {
                CheckBrowseMode();
                InternalGotoBookmark(value);
                Resync(TResyncMode.rmExact | TResyncMode.rmCenter);
            }
        }
        public bool IsEmpty() { return FEmpty; }

        public bool Active
        {
            get { return FActive; }
            set
            {
                if ((TComponentHelper.get_ComponentState(this) & TComponentState.csLoading) != 0) FStreamedActive = value;
                else if (value && !FActive) Open();
                else if (!value && FActive) Close();
            }
        }

        protected virtual void Loaded()
        {
            TComponentHelper.Loaded(this);
            if (FStreamedActive) Active = true;
        }

        public void Open()
        {
            if (FActive) return;
            FState = TDataSetState.dsOpening;
            FInInternalOpen = true;
            try
            {
                InternalOpen();
            }
            catch
            {
                FState = TDataSetState.dsInactive;
                try { InternalClose(); } catch { }
                throw;
            }
            finally { FInInternalOpen = false; }
            FActiveBuffer = AllocRecordBuffer();
            FSpareBuffer = AllocRecordBuffer();
            FActive = true;
            FState = TDataSetState.dsBrowse;
            First();
            DataEvent();
        }

        public void Close()
        {
            if (!FActive) return;
            if (FState == TDataSetState.dsEdit || FState == TDataSetState.dsInsert) Cancel();
            InternalClose();
            FreeRecordBuffer(ref FActiveBuffer);
            FreeRecordBuffer(ref FSpareBuffer);
            FActive = false;
            FState = TDataSetState.dsInactive;
            FBOF = FEOF = FEmpty = true;
            foreach (var F in Fields.FList) F.Dispose();
            Fields.FList.Clear();
            DataEvent();
        }

        /// <summary>Creates one field for each field definition.</summary>
        protected internal void CreateFields()
        {
            Fields.FList.Clear();
            for (int I = 0; I < FFieldDefs.Count; I++)
            {
                var Def = FFieldDefs.get_Items(I);
                TField F = Def.DataType == TFieldType.ftMemo ? new TMemoField(this) : Def.DataType == TFieldType.ftBlob ? new TBlobField(this) : new TField(this);
                F.DataSet = this;
                F.FieldName = Def.Name;
                F.DataType = Def.DataType;
                F.Size = Def.Size;
                F.Required = Def.Required;
                F.FieldNo = I + 1;
                Fields.FList.Add(F);
            }
        }

        public TField FindField(string FieldName)
        {
            return Fields.FList.Find(F => string.Equals(F.FieldName, FieldName, StringComparison.OrdinalIgnoreCase));
        }

        public TField FieldByName(string FieldName)
        {
            // The message starts with the class name here. The VCL's DatabaseError starts it with
            // the dataset's component Name, when that Name is not empty.
            return FindField(FieldName) ?? throw new EDatabaseError(GetType().Name + ": Field '" + FieldName + "' not found");
        }

        internal void WriteField(TField Field, IntPtr Buffer)
        {
            if (FState != TDataSetState.dsEdit && FState != TDataSetState.dsInsert) throw new EDatabaseError("Dataset not in edit or insert mode");
            SetFieldData(Field, Buffer);
            FModified = true;
        }

        public void DisableControls() { FDisableCount++; }
        /// <summary>
        /// Reaching zero only lowers the count here, so data sources are not told about changes
        /// made while controls were disabled. The VCL's EnableControls sends a data event once the
        /// count returns to zero.
        /// </summary>
        public void EnableControls() { if (FDisableCount > 0) FDisableCount--; }
        public bool ControlsDisabled() { return FDisableCount > 0; }

        protected internal void DataEvent()
        {
            if (!ControlsDisabled()) foreach (var S in FDataSources.ToArray()) S.DataEvent();
        }

        protected internal TDataSetState SetTempState(TDataSetState Value) { var Old = FState; FState = Value; return Old; }
        protected internal void RestoreState(TDataSetState Value) { FState = Value; }

        private void CheckActive() { if (!FActive) throw new EDatabaseError("Cannot perform this operation on a closed dataset"); }

        /// <summary>Puts the cursor back on the active record.</summary>
        protected internal void UpdateCursorPos() { if (!FEmpty) InternalSetToRecord(FActiveBuffer); }

        private TGetResult Fetch(TGetMode Mode)
        {
            var Result = GetRecord(FSpareBuffer, Mode, true);
            if (Result == TGetResult.grOK)
            {
                var T = FActiveBuffer; FActiveBuffer = FSpareBuffer; FSpareBuffer = T;
                FEmpty = false;
            }
            return Result;
        }

        public void First()
        {
            CheckBrowseMode();
            InternalFirst();
            FEmpty = true;
            Fetch(TGetMode.gmNext);
            FBOF = true;
            FEOF = FEmpty;
        }

        public void Last()
        {
            CheckBrowseMode();
            InternalLast();
            FEmpty = true;
            Fetch(TGetMode.gmPrior);
            FEOF = true;
            FBOF = FEmpty;
        }

        public void Next() { MoveBy(1); }
        public void Prior() { MoveBy(-1); }

        /// <summary>
        /// First, Last and MoveBy never call DataEvent here, so linked data sources are not told
        /// about a scroll. The VCL notifies them after each move. Open and Resync still notify
        /// them.
        /// </summary>
        public int MoveBy(int Distance)
        {
            CheckBrowseMode();
            int Moved = 0;
            if (Distance > 0 && !FEOF || Distance < 0 && !FBOF)
            {
                FBOF = FEOF = false;
                UpdateCursorPos();
                while (Moved != Distance)
                {
                    if (Fetch(Distance > 0 ? TGetMode.gmNext : TGetMode.gmPrior) != TGetResult.grOK)
                    {
                        if (Distance > 0) FEOF = true; else FBOF = true;
                        break;
                    }
                    Moved += Math.Sign(Distance);
                }
            }
            return Moved;
        }

        /// <summary>Reads the record under the cursor again, or a neighbour when it is gone.</summary>
        public void Resync(TResyncMode Mode)
        {
            // Mode is not used here. With rmExact, the VCL raises a record-not-found error when
            // gmCurrent fails. This stub always falls back to the next record and then the prior
            // one, and that includes the Bookmark setter.
            FEmpty = true;
            if (Fetch(TGetMode.gmCurrent) != TGetResult.grOK && Fetch(TGetMode.gmNext) != TGetResult.grOK)
                Fetch(TGetMode.gmPrior);
            FBOF = FEOF = FEmpty;
            DataEvent();
        }

        public void CheckBrowseMode()
        {
            CheckActive();
            if (FState == TDataSetState.dsEdit || FState == TDataSetState.dsInsert)
            {
                if (FModified) Post(); else Cancel();
            }
        }

        public void Edit()
        {
            // There is no CanModify check here. The VCL's Edit and Insert call CheckCanModify,
            // which raises an error for a dataset whose CanModify is false.
            if (FState == TDataSetState.dsEdit || FState == TDataSetState.dsInsert) return;
            if (FEmpty) { Insert(); return; }
            CheckBrowseMode();
            UpdateCursorPos();
            InternalEdit();
            FState = TDataSetState.dsEdit;
            FModified = false;
        }

        public void Insert() { BeginInsert(false); }
        public void Append() { BeginInsert(true); }

        private void BeginInsert(bool Append)
        {
            CheckBrowseMode();
            UpdateCursorPos();
            InternalInitRecord(FSpareBuffer);
            ClearCalcFields(FSpareBuffer);
            SetBookmarkFlag(FSpareBuffer, Append ? TBookmarkFlag.bfEOF : TBookmarkFlag.bfInserted);
            var T = FActiveBuffer; FActiveBuffer = FSpareBuffer; FSpareBuffer = T;
            InternalInsert();
            FState = TDataSetState.dsInsert;
            FModified = false;
        }

        public void Post()
        {
            if (FState != TDataSetState.dsEdit && FState != TDataSetState.dsInsert) return;
            InternalPost();
            FState = TDataSetState.dsBrowse;
            FModified = false;
            Resync(0);
        }

        public void Cancel()
        {
            if (FState != TDataSetState.dsEdit && FState != TDataSetState.dsInsert) return;
            bool WasInsert = FState == TDataSetState.dsInsert;
            InternalCancel();
            if (WasInsert) { var T = FActiveBuffer; FActiveBuffer = FSpareBuffer; FSpareBuffer = T; }
            FState = TDataSetState.dsBrowse;
            FModified = false;
            UpdateCursorPos();
            Resync(0);
        }

        public void AppendRecord(object[] Values) { AddRecord(Values, true); }
        public void InsertRecord(object[] Values) { AddRecord(Values, false); }

        private void AddRecord(object[] Values, bool Append)
        {
            BeginInsert(Append);
            try
            {
                for (int I = 0; I < Values.Length && I < Fields.Count; I++)
                    if (Values[I] != null) Fields[I].Value = Values[I];
                InternalAddRecord(FActiveBuffer, Append);
            }
            catch
            {
                Cancel();
                throw;
            }
            FState = TDataSetState.dsBrowse;
            FModified = false;
            Resync(0);
        }
    }
}
