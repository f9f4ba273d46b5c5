/*
 * Implements the record and navigation side of a TDataSet descendant that is backed by a DAO
 * recordset. Each row is read into a record buffer as a list of strings, one per field, and
 * bookmark, record number and flag data sit alongside it. GetRecord moves the recordset, tracks
 * position in FRecNo, FRecPos and FLastRecord, and calls InternalFillRecordData to convert the
 * row. InternalInitFieldDefs maps DAO field metadata to field definitions and fills the
 * index-aligned FDefaultValues and FDisplayLabels lists, which InternalInitRecord and
 * InternalSetDisplayLabels later read by the same field index. InternalEdit and InternalInitRecord
 * snapshot the active buffer into FOldValue before a change starts, and InternalCancel frees it.
 */
using System;
using System.Runtime.InteropServices;
using Borland.Vcl;
using Borland.Vcl.Classes;
using Borland.Vcl.Db;
using Borland.Vcl.Registry;
using Borland.Vcl.TypInfo;
using Borland.Vcl.SysUtils;
using Borland.Vcl.Windows;
using Borland.Vcl.Messages;
using Borland.Vcl.Variants;
using Borland.Vcl.Controls;
using Borland.Vcl.Forms;
using Borland.Vcl.Grids;
using Borland.Vcl.Menus;
using Borland.Vcl.VclUtils;
using Borland.Vcl.ComStrs;
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl.ComObj;
using Borland.Vcl.StdCtrls;
using BELNOTEC.Data;
using BELNOTEC.Data.JaltaRex.DataBase;
using BELNOTEC.Data.JaltaRex.DaoUtils;
using BELNOTEC.Data.Dao360;

namespace BELNOTEC.Data.JaltaRex.Table {
public partial class TKADaoTable : Borland.Vcl.Db.TDataSet {
    /// <summary>
    /// Converts the current row into per-field strings in the buffer's RecordData, using the
    /// FieldDefs index i for both the TField and the DAO field. With MainTable true it reads
    /// through DaoFields, otherwise through RS.Fields. It returns false only when a read raises and
    /// the last DAO error number is 3167. Any other read error leaves the value Null, so that field
    /// is stored as an empty string.
    /// </summary>
    protected internal bool InternalFillRecordData(BELNOTEC.Data.Dao360.Recordset? RS,
               bool MainTable,
               IntPtr Buffer) {
        bool Result = true;
        Borland.Vcl.Db.TField? F;
        int i;
        object? TmpValue;
        bool ReadValue;
        int PosSize;
        Borland.Vcl.SysUtils.TTimeStamp TempS;

        FDatabase.Idle();
        var DataInfo = GetDaoInfo(Buffer);
        // Without bookmark support the bookmark is 0, so InternalSetToRecord has to reposition by
        // record number instead.
        if (FBookmarkable) {
            DataInfo.BookmarkData = GetDaoBookMark(RS);
        }
        else {
            DataInfo.BookmarkData = 0;
        }

        // FRecNo has already been advanced by GetRecord, so the buffer remembers which row number
        // it holds.
        DataInfo.RecordNo = FRecNo;
        DataInfo.BookmarkFlag = Borland.Vcl.Db.TBookmarkFlag.@bfCurrent;

        // Field definitions with no matching TField are skipped, and their RecordData slots are
        // left as they were.
        for (i = 0; i <= FieldDefs.Count - 1; i++) {
            F = FindField(FieldDefs.get_Items(i).Name);

            if (!(F is null)) {
                ReadValue = true;

                // Blob data is read only when the matching cache option is set; otherwise ReadValue
                // stays false and just the size is recorded.
                if (F.IsBlob()) {
                    ReadValue = false;

                    if (F.DataType == TFieldType.ftMemo && FCacheMemos) ReadValue = true;
                    if (F.DataType == TFieldType.ftBlob && FCacheBlobs) ReadValue = true;
                }

                if (ReadValue) {
                    try {
                        if (MainTable) {
                            TmpValue = DaoFields[i].Value;
                        } else {
                            TmpValue = RS.Fields[i].Value;
                        }
                    } catch (Exception) {
                        TDaoErrRec ErrRec;

                        TmpValue = OleVariantHelper.op_Implicit(Borland.Vcl.Variants.Unit.Null());
                        ErrRec = GetLastDaoError();

                        // Returning here skips SetDaoInfo, so none of the values gathered for this
                        // row are written back to the buffer.
                        if (ErrRec.ErrNo == 3167) {
                            Result = false;
                            return Result;
                        }
                    }
                } else TmpValue = OleVariantHelper.op_Implicit("");

                // A Null variant is stored as an empty string. Dates, booleans and
                // array conversion apply only to non-null values.
                if (Borland.Vcl.Variants.Unit.VarType(OleVariantHelper.op_Implicit(TmpValue)) == Borland.Vcl.Variants.Unit.varNull) TmpValue = OleVariantHelper.op_Implicit("");
                else {
                    // Non-blob array values become a string through BlobToString, with the element
                    // count taken from the bounds; bounds 0..15 give a length of 16.
                    if (!F.IsBlob() && Borland.Vcl.Variants.Unit.VarIsArray(OleVariantHelper.op_Implicit(TmpValue))) {
                        TmpValue = OleVariantHelper.op_Implicit(BlobToString(F as TBlobField, TmpValue, Borland.Vcl.Variants.Unit.VarArrayHighBound(OleVariantHelper.op_Implicit(TmpValue), 1) - Borland.Vcl.Variants.Unit.VarArrayLowBound(OleVariantHelper.op_Implicit(TmpValue), 1) + 1));
                    }

                    // Date and time values are stored as the TTimeStamp day number and the
                    // milliseconds since midnight, joined by a space; noon on any day stores
                    // "<day> 43200000".
                    if (F.DataType == TFieldType.ftDate || F.DataType == TFieldType.ftTime || F.DataType == TFieldType.ftDateTime) {
                        TempS = Borland.Vcl.SysUtils.Unit.DateTimeToTimeStamp(VariantHelper.op_Implicit(Borland.Vcl.Variants.Unit.VarAsType(OleVariantHelper.op_Implicit(TmpValue), Borland.Vcl.Variants.Unit.varDate)));
                        TmpValue = OleVariantHelper.op_Implicit(Borland.Vcl.SysUtils.Unit.IntToStr(TempS.Date) + " " + Borland.Vcl.SysUtils.Unit.IntToStr(TempS.Time));
                    }

                    // Booleans are stored as the literal strings "True" or "False".
                    if (F.DataType == TFieldType.ftBoolean) {
                        if (OleVariantHelper.op_Implicit(TmpValue)) {
                            TmpValue = OleVariantHelper.op_Implicit("True");
                        }
                        else {
                            TmpValue = OleVariantHelper.op_Implicit("False");
                        }
                    }
                }

                if (ReadValue) {
                    // A cached binary blob uses the DAO FieldSize as the byte count for
                    // BlobToString, while every other read value is stored as its plain string
                    // conversion.
                    if (F.DataType == TFieldType.ftBlob) {
                        if (MainTable)
                            PosSize = DaoFields[i].FieldSize;
                        else
                            PosSize = RS.Fields[i].FieldSize;

                        DataInfo.RecordData.set_Strings(i, BlobToString(F as TBlobField, TmpValue, PosSize));
                    }
                    else {
                        DataInfo.RecordData.set_Strings(i, OleVariantHelper.op_Implicit(TmpValue));
                    }
                } else {
                    // For an uncached blob the slot holds its size in decimal instead of the data,
                    // for example "1200" for a 1200-byte memo. A size of zero stores an empty
                    // string.
                    if (MainTable)
                        PosSize = DaoFields[i].FieldSize;
                    else
                        PosSize = RS.Fields[i].FieldSize;

                    if (PosSize == 0) DataInfo.RecordData.set_Strings(i, "");
                    else DataInfo.RecordData.set_Strings(i, Borland.Vcl.SysUtils.Unit.IntToStr(PosSize));
                }

                // Decoding runs only on values actually read (ReadValue true). An uncached blob's
                // size string is never passed through the encrypter.
                if (FHasEncoder && ReadValue) {
                    if (F.DataType == TFieldType.ftString || F.IsBlob()) {
                        // The value is passed through FEncrypter's string properties, whose names
                        // are held in FEncodedString and FDecodedString: the stored string is
                        // written to one and the result is read back from the other.
                        Borland.Vcl.TypInfo.Unit.SetStrProp(FEncrypter, FEncodedString, DataInfo.RecordData.get_Strings(i));
                        DataInfo.RecordData.set_Strings(i, Borland.Vcl.TypInfo.Unit.GetStrProp(FEncrypter, FDecodedString));
                    }
                }

                // The per-field object flag is cleared for every fetched field; InternalInitRecord
                // sets it to true for fields that have a default expression.
                DataInfo.RecordData.set_Objects(i, false);

                TmpValue = OleVariantHelper.op_Implicit(Borland.Vcl.Variants.Unit.Null());
            }
        }

        SetDaoInfo(Buffer, DataInfo);
        return Result;
    }
    /// <summary>
    /// Moves the DAO cursor according to GetMode and fills Buffer. The do-loop repeats while the
    /// row is fetched but FilterRecord rejects it, so gmNext and gmPrior skip rejected rows, while
    /// gmCurrent reports a rejected row as grError. Insert and edit states never fetch; they return
    /// grError after leaving the pending state when needed.
    /// </summary>
    protected internal override Borland.Vcl.Db.TGetResult GetRecord(IntPtr Buffer,
               Borland.Vcl.Db.TGetMode GetMode,
               bool DoCheck) {
        Borland.Vcl.Db.TGetResult Result = Borland.Vcl.Db.TGetResult.@grOK;
        bool Quit = false;

        // During a batch post with controls disabled, any fetch other than the current row ends at
        // once with grEOF, unless filtering is on and a filter handler is assigned.
        if (base.ControlsDisabled() && FInPost && FBatchMode && !(GetMode == Borland.Vcl.Db.TGetMode.@gmCurrent))
            if (!FFiltered || FOnFilterRecord is null) {
                Result = Borland.Vcl.Db.TGetResult.@grEOF;
                return Result;
            }

        if (State == TDataSetState.dsInsert) {
            // CheckBrowseMode runs only when the recordset is not empty.
            if (!FDaoTable.BOF || !FDaoTable.EOF) CheckBrowseMode();

            Result = TGetResult.grError;
        } else if (State == TDataSetState.dsEdit) {
            if (FDaoTable.EditMode == (int)EditModeEnum.dbEditInProgress) CheckBrowseMode();

            Result = TGetResult.grError;
        } else {
            do {
                switch (GetMode) {
                case TGetMode.gmNext:
                    // A forward-only recordset at FRecNo -1 cannot step back before its first row,
                    // so the first gmNext reads the row the cursor is already on instead of
                    // moving.
                    if (!(FTableType == (int)RecordsetTypeEnum.dbOpenForwardOnly && FRecNo == -1)) {
                        if (!FDaoTable.EOF) FDaoTable.MoveNext();
                    }

                    if (FDaoTable.EOF) Result = TGetResult.grEOF;

                    if (Result == TGetResult.grOK) {
                        FRecNo += 1;
                        FRecPos += 1;
                    }
                    break;
                case TGetMode.gmPrior:
                    // A forward-only recordset cannot move backwards, so gmPrior always reports
                    // grBOF.
                    if (FTableType == (int)RecordsetTypeEnum.dbOpenForwardOnly) Result = TGetResult.grBOF;
                    else {
                        if (!FDaoTable.BOF) FDaoTable.MovePrevious();
                        if (FDaoTable.BOF) Result = TGetResult.grBOF;
                    }

                    if (Result == TGetResult.grOK) {
                        FRecNo -= 1;
                        FRecPos -= 1;
                    }
                    break;
                case TGetMode.gmCurrent:
                    if (FDaoTable.BOF) Result = TGetResult.grBOF;
                    if (FDaoTable.EOF) Result = TGetResult.grEOF;
                    break;
                }

                // FLastRecord holds one past the highest row reached on hitting EOF, for example
                // 10 when EOF follows FRecNo 9. Otherwise it keeps the highest FRecNo seen;
                // InternalLast compares it with the record count.
                if (Result == TGetResult.grEOF) FLastRecord = FRecNo + 1;
                else if (FLastRecord < FRecNo) FLastRecord = FRecNo;

                if (Result == TGetResult.grOK) {
                    // A failed fill (error 3167) stops the loop with grError.
                    if (!InternalFillRecordData(FDaoTable, true, Buffer)) {
                        Result = TGetResult.grError;
                        break;
                    }

                    Quit = FilterRecord(Buffer);
                    if (GetMode == TGetMode.gmCurrent && !Quit)
                        Result = TGetResult.grError;
                }
            } while (!(Result != TGetResult.grOK || Quit));
        }

        return Result;
    }
    /// <summary>
    /// Rebuilds FIndexDefs from the DAO TableDefs indexes, but only for a named table opened as a
    /// table-type recordset when EngineType is not 1. Otherwise the list is just cleared. Errors
    /// from Refresh, or from reading an index's name and its primary or unique flags, are ignored
    /// and leave "", false and false.
    /// </summary>
    protected internal void InternalInitIndexDefs() {
        bool FDescending;

        FIndexDefs.Clear();

        if (FTableName != "" && FTableType == (int)RecordsetTypeEnum.dbOpenTable && FDatabase.EngineType != 1) {
            BELNOTEC.Data.Dao360.Indexes Indxs = FDatabase.CoreDatabase.TableDefs[FTableName].Indexes;
            try {
                FDatabase.ComWrapper.Call(Indxs, "Refresh");
            } catch (Exception) {
            }

            for (int IndxNo = 0; IndxNo <= Indxs.Count - 1; IndxNo++) {
                var Indx = Indxs[IndxNo];
                string FIndxName;
                bool FPrim;
                bool FUnique;

                FIndxName = "";
                FPrim = false;
                FUnique = false;

                try {
                    FIndxName = Indx.Name;
                    FPrim = Indx.Primary;
                    FUnique = Indx.Unique;
                } catch (Exception) {
                }

                FDescending = true;

                string FieldNames;
                string DescFieldsNames;
                FieldNames = "";
                DescFieldsNames = "";

                int i;

                var IndxFields = Indx.Fields as BELNOTEC.Data.Dao360.IndexFields;

                int fieldsCount = IndxFields.Count;

                for (i = 0; i <= fieldsCount - 1; i++) {
                    var IndxField = IndxFields[i];

                    // Field names are joined with ";" and no trailing separator, so fields A and B
                    // give "A;B".
                    if (i < fieldsCount - 1) FieldNames += IndxField.Name + ";";
                    else FieldNames += IndxField.Name;

                    // The index is marked descending only if every field in it is descending. An
                    // index with no fields keeps FDescending true.
                    if ((IndxField.Attributes & (int)FieldAttributeEnum.dbDescending) == 0) FDescending = false;
                    else DescFieldsNames += IndxField.Name + ";";
                }

                TIndexOptions FIndxOptions = 0;
                if (FPrim) FIndxOptions |= TIndexOptions.ixPrimary;
                if (FUnique) FIndxOptions |= TIndexOptions.ixUnique;
                if (FDescending) FIndxOptions |= TIndexOptions.ixDescending;

                FIndexDefs.Add(FIndxName, FieldNames, FIndxOptions);

                // The descending list is built with a trailing ";", which is removed here ("B;"
                // becomes "B"). It is then assigned to the definition just added, which is the
                // last item.
                if (DescFieldsNames.Length > 0) DescFieldsNames = DescFieldsNames.Substring(0, DescFieldsNames.Length - 1);
                FIndexDefs.get_Items(FIndexDefs.Count - 1).DescFields = DescFieldsNames;
            }
        }
    }
    protected internal override void UpdateIndexDefs() {
        FIndexDefs.UpdateIndexes();
    }
    /// <summary>
    /// Builds FieldDefs from the DAO fields and appends one display label per field in the same
    /// order. When called outside an internal open on an inactive dataset, it opens the DAO
    /// recordset for the duration and closes it at the end.
    /// </summary>
    protected internal override void InternalInitFieldDefs() {
        int i;
        int BdeFieldSize;
        int DaoFieldType;
        TFieldType BdeFieldType;
        string FieldName;
        string FieldFormat;

        FieldDefs.Clear();
        FDisplayLabels.Clear();

        if (!InInternalOpen && !FActive) OpenDaoRecordset();

        for (i = 0; i <= FDaoTable.Fields.Count - 1; i++) {
            FieldName = DaoFields[i].Name;

            DaoFieldType = DaoFields[i].Type;
            BdeFieldSize = BELNOTEC.Data.JaltaRex.DaoUtils.Unit.DaoSizeToBDESize(DaoFieldType, DaoFields[i].Size);

            // A date field whose Format property (compared case-insensitively) is one of the three
            // time formats becomes a time field, and "General Date" becomes a timestamp. Other
            // formats stay plain dates, and a date field with no Format property becomes a
            // timestamp.
            if (DaoFieldType == (int)FieldTypeEnum.dbDate && PropertyExists(DaoFields[i].Properties, "Format")) {
                FieldFormat = DaoFields[i].Properties["Format"].Value.ToString();

                if (Borland.Vcl.SysUtils.Unit.WideCompareText(FieldFormat, "Long Time") == 0) DaoFieldType = (int)FieldTypeEnum.dbTime;
                else if (Borland.Vcl.SysUtils.Unit.WideCompareText(FieldFormat, "Medium Time") == 0) DaoFieldType = (int)FieldTypeEnum.dbTime;
                else if (Borland.Vcl.SysUtils.Unit.WideCompareText(FieldFormat, "Short Time") == 0) DaoFieldType = (int)FieldTypeEnum.dbTime;
                else if (Borland.Vcl.SysUtils.Unit.WideCompareText(FieldFormat, "General Date") == 0) DaoFieldType = (int)FieldTypeEnum.dbTimeStamp;
            }
            else if (DaoFieldType == (int)FieldTypeEnum.dbDate) DaoFieldType = (int)FieldTypeEnum.dbTimeStamp;

            // A text field that reports size 0 is given size 255.
            if (DaoFieldType == (int)FieldTypeEnum.dbText && BdeFieldSize == 0) BdeFieldSize = 255;

            // An auto-increment long field is replaced by the value 40000, which the checks below
            // and DaoToBDE receive instead of dbLong.
            if (DaoFieldType == (int)FieldTypeEnum.dbLong && (DaoFields[i].Attributes & (int)FieldAttributeEnum.dbAutoIncrField) > 0) DaoFieldType = 40000;

            // When EngineType is 2, defaults are blanked for auto-increment fields. They are also
            // blanked for numeric fields whose default contains "genuniqueid" and for GUID fields
            // whose default contains "genguid"; the text is lowercased first, so case does not
            // matter.
            if (FDatabase.EngineType == 2) {
                if (DaoFieldType == 40000) FDefaultValues.set_Strings(i, "");

                if (DaoFieldType == (int)FieldTypeEnum.dbFloat ||
                    DaoFieldType == (int)FieldTypeEnum.dbLong ||
                    DaoFieldType == (int)FieldTypeEnum.dbInteger ||
                    DaoFieldType == (int)FieldTypeEnum.dbCurrency ||
                    DaoFieldType == (int)FieldTypeEnum.dbSingle ||
                    DaoFieldType == (int)FieldTypeEnum.dbDouble ||
                    DaoFieldType == (int)FieldTypeEnum.dbBigInt ||
                    DaoFieldType == (int)FieldTypeEnum.dbNumeric ||
                    DaoFieldType == (int)FieldTypeEnum.dbDecimal)
                    if (Borland.Delphi.System.Unit.Pos("genuniqueid", Borland.Vcl.SysUtils.Unit.WideLowerCase(DaoFields[i].DefaultValue.ToString())) > 0) FDefaultValues.set_Strings(i, "");

                if (DaoFieldType == (int)FieldTypeEnum.dbGUID)
                    if (Borland.Delphi.System.Unit.Pos("genguid", Borland.Vcl.SysUtils.Unit.WideLowerCase(DaoFields[i].DefaultValue.ToString())) > 0) FDefaultValues.set_Strings(i, "");
            }

            BdeFieldType = BELNOTEC.Data.JaltaRex.DaoUtils.Unit.DaoToBDE(DaoFieldType);

            // The Required flag is taken from DAO only when the dataset is not read-only and
            // FUseDaoProperties is set; otherwise fields are never required.
            if (FReadOnly) FieldDefs.Add(FieldName, BdeFieldType, BdeFieldSize, false);
            else if (FUseDaoProperties) FieldDefs.Add(FieldName, BdeFieldType, BdeFieldSize, DaoFields[i].Required);
            else FieldDefs.Add(FieldName, BdeFieldType, BdeFieldSize, false);

            // Blob fields get no default value, whatever was set above.
            if (BdeFieldType == TFieldType.ftBlob) FDefaultValues.set_Strings(i, "");

            // The DAO Caption property is used as the label when FUseDisplayLabels is set and the
            // property exists; otherwise the field name is used, so FDisplayLabels stays aligned
            // with FieldDefs.
            if (FUseDisplayLabels && PropertyExists(DaoFields[i].Properties, "Caption"))
                FDisplayLabels.Add(DaoFields[i].Properties["Caption"].Value.ToString());
            else FDisplayLabels.Add(FieldName);

            if (DaoFieldType == (int)FieldTypeEnum.dbGUID) {
                // GUID fields are tagged through Precision with GUIDTag.
                FieldDefs.get_Items(FieldDefs.Count - 1).Precision = GUIDTag;
            }
        }

        // Index definitions are built while the recordset opened above is still open.
        InternalInitIndexDefs();
        if (!InInternalOpen && !FActive) CloseDaoRecordset();
    }
    /// <summary>
    /// Copies the labels collected by InternalInitFieldDefs onto the TField objects by FieldDefs
    /// index, skipping definitions with no TField.
    /// </summary>
    protected internal void InternalSetDisplayLabels() {
        int i;
        Borland.Vcl.Db.TField F;

        for (i = 0; i <= FieldDefs.Count - 1; i++) {
            F = FindField(FieldDefs.get_Items(i).Name);

            if (F is not null) {
                F.DisplayLabel = FDisplayLabels.get_Strings(i);
            }
        }
    }
    /// <summary>
    /// Prepares a new record: the active buffer is snapshot into a freshly allocated FOldValue, and
    /// the new buffer is filled from FDefaultValues. A field with a DefaultExpression overwrites
    /// its FDefaultValues entry with the unquoted expression, so that value stays for later
    /// inserts, and its object flag is set to true.
    /// </summary>
    protected internal override void InternalInitRecord(IntPtr Buffer) {
        if (Buffer != IntPtr.Zero) {
            if (FOldValue != IntPtr.Zero) FreeRecordBuffer(ref FOldValue);
            FOldValue = AllocRecordBuffer();

            IntPtr ActBuf = GetActiveRecordBuffer();

            if (ActBuf != IntPtr.Zero) {
                var ActInfo = GetDaoInfo(ActBuf);
                SetDaoInfo(FOldValue, ActInfo);
            }

            var DataInfo = GetDaoInfo(Buffer);

            for (int i = 0; i <= FieldDefs.Count - 1; i++) {
                DataInfo.RecordData.set_Objects(i, false);

                var F = FindField(FieldDefs.get_Items(i).Name);
                if (!(F is null)) {
                    if (F.DefaultExpression != "") {
                        FDefaultValues.set_Strings(i, UnquoteString(F.DefaultExpression));
                        DataInfo.RecordData.set_Objects(i, true);
                    }
                }

                DataInfo.RecordData.set_Strings(i, FDefaultValues.get_Strings(i));
            }

            DataInfo.BookmarkFlag = TBookmarkFlag.@bfInserted;
            DataInfo.BookmarkData = 0;
            // RecordNo -1 and bookmark 0 mark the buffer as not yet tied to any DAO row.
            DataInfo.RecordNo = -1;

            SetDaoInfo(Buffer, DataInfo);
        }
    }
    /// <summary>
    /// Zeroes the calculated-field area byte by byte, starting at offset FStartCalc and running for
    /// CalcFieldsSize bytes.
    /// </summary>
    protected internal override void ClearCalcFields(IntPtr Buffer) {
        int i;

        for (i = 0; i <= base.CalcFieldsSize - 1; i++) {
            Marshal.WriteByte(Buffer, FStartCalc + i, 0);
        }
    }
    /// <summary>
    /// Resets the counters to -1 so that the next gmNext in GetRecord yields row 0. For a
    /// scrollable, non-empty recordset, MoveFirst followed by MovePrevious leaves the cursor at
    /// BOF, so GetRecord's MoveNext lands on the first row. Errors from these moves are ignored.
    /// </summary>
    protected internal override void InternalFirst() {
        FRecNo = -1;
        FRecPos = -1;

        if (!FDaoTable.BOF || !FDaoTable.EOF)
            if (FTableType != (int)RecordsetTypeEnum.dbOpenForwardOnly) {
                try {
                    FDaoTable.MoveFirst();
                    FDaoTable.MovePrevious();
                } catch {
                }
            }
    }
    /// <summary>
    /// An empty recordset gives FRecNo -1. A forward-only recordset is walked with MoveNext to EOF,
    /// counting rows in FRecPos, then backed off by one. A scrollable one is placed at EOF via
    /// MoveLast and MoveNext, so the next gmPrior reads the last row, and FRecNo becomes
    /// RecordCount.
    /// </summary>
    protected internal override void InternalLast() {
        if (FDaoTable.BOF && FDaoTable.EOF) FRecNo = -1;
        else {
            bool DatabaseChanged = false;
            try {
                if (FTableType == (int)RecordsetTypeEnum.dbOpenForwardOnly) {
                    if (!FDaoTable.EOF) {
                        while (!FDaoTable.EOF) {
                            FDaoTable.MoveNext();

                            FRecPos += 1;
                            FRecNo = FRecPos;
                        }
                        FRecPos -= 1;
                    }

                    FRecNo = FRecPos;
                } else {
                    FDaoTable.MoveLast();
                    FDaoTable.MoveNext();

                    int CurrentRecordNo = FRecNo;
                    FRecNo = FDaoTable.RecordCount;

                    // For table-type recordsets, a count above FLastRecord, or a prior position
                    // beyond the count, triggers a recount through a snapshot's MoveLast. That
                    // recount replaces FRecNo and FLastRecord.
                    if (FTableType == (int)RecordsetTypeEnum.dbOpenTable)
                        if (FRecNo > FLastRecord || CurrentRecordNo > FRecNo) {
                            var TempRS = FDaoTable.OpenRecordset(Convert.ToByte(BELNOTEC.Data.Dao360.RecordsetTypeEnum.dbOpenSnapshot), null);
                            TempRS.MoveLast();
                            FRecNo = TempRS.RecordCount;
                            TempRS.Close();

                            FLastRecord = FRecNo;

                            // If the snapshot count differs from the table's RecordCount and
                            // FWarnOnBadDatabase is set, a database error naming the database is
                            // raised.
                            if (FRecNo != FDaoTable.RecordCount && FWarnOnBadDatabase) {
                                DatabaseChanged = true;
                                throw new Borland.Vcl.Db.EDatabaseError(Borland.Vcl.SysUtils.Unit.Format(Borland.Vcl.Resources.LoadResourceString(typeof(TKADaoTable), "KA.Data.JaltaRex.Table:E2026"), new object?[] { FDatabase.Database }));
                            }
                        }
                }
            } catch (Exception) {
                // Only the mismatch error is re-raised; every other exception in the move block is
                // swallowed.
                if (DatabaseChanged) throw;
            }
        }
    }
    /// <summary>
    /// Positions the DAO cursor on the row a buffer holds, only for non-empty recordsets and
    /// buffers flagged bfCurrent or bfInserted. FRecNo takes the buffer's RecordNo, and
    /// forward-only recordsets or the SetKey state do not move.
    /// </summary>
    protected internal override void InternalSetToRecord(IntPtr Buffer) {
        if (!FDaoTable.BOF || !FDaoTable.EOF)
            if (Buffer != IntPtr.Zero) {
                int BufNo;
                Borland.Vcl.Db.TBookmarkFlag BookmarkFlag;
                TDaoInfo DaoInfo;

                DaoInfo = GetDaoInfo(Buffer);
                BookmarkFlag = DaoInfo.BookmarkFlag;

                if (BookmarkFlag == TBookmarkFlag.bfCurrent || BookmarkFlag == TBookmarkFlag.bfInserted) {
                    BufNo = FRecNo;
                    FRecNo = DaoInfo.RecordNo;

                    if (FTableType != (int)RecordsetTypeEnum.dbOpenForwardOnly && State != TDataSetState.dsSetKey) if (FBookmarkable) {
                            try {
                                // With bookmarks, the cursor moves by bookmark except while
                                // editing or inserting. On failure the dataset returns to the
                                // first row, resyncs centred, and raises the DAO error
                                // description.
                                if (State != TDataSetState.dsEdit && State != TDataSetState.dsInsert) InternalMoveToBookmark(DaoInfo.BookmarkData);
                            } catch (Exception) {
                                string Msg;
                                TDaoErrRec DaoErr;

                                DaoErr = GetLastDaoError();
                                Msg = DaoErr.Description;

                                InternalFirst();

                                Resync(TResyncMode.rmCenter);

                                throw new Borland.Vcl.Db.EDatabaseError(Msg);
                            }
                        } else {
                            int BufDiff;

                            // Without bookmarks the move is relative: leaving row 3 for a buffer
                            // holding row 7 gives Move(4).
                            BufDiff = FRecNo - BufNo;

                            if (BufDiff != 0) {
                                try {
                                    // With an OnFilterRecord filter or range filtering, the
                                    // position is instead rebuilt from the first row using the
                                    // absolute FRecNo. The same absolute move is used if the
                                    // relative move fails.
                                    if (FFiltered && FOnFilterRecord is not null || FRangeFiltered) {
                                        FDaoTable.MoveFirst();
                                        FDaoTable.Move(FRecNo, null);
                                    }
                                    else FDaoTable.Move(BufDiff, null);
                                } catch (Exception) {
                                    FDaoTable.MoveFirst();
                                    FDaoTable.Move(FRecNo, null);
                                }
                            }
                        }
                }
            }
    }
    /// <summary>
    /// Saves the active buffer into a new FOldValue, then puts the DAO recordset into edit mode
    /// unless an edit is already in progress. After the base call, the active buffer is refilled
    /// from the recordset, so it shows the row's stored values.
    /// </summary>
    protected internal override void InternalEdit() {
        Borland.Vcl.Db.TDataAction vAction = 0;

        bool Finished;
        Exception DBError;

        if (FOldValue != IntPtr.Zero) FreeRecordBuffer(ref FOldValue);
        FOldValue = AllocRecordBuffer();

        var ActBuf = GetActiveRecordBuffer();
        if (ActBuf != IntPtr.Zero) {
            TDaoInfo DataInfo;
            TDaoInfo DataInfo2;

            DataInfo = GetDaoInfo(ActBuf);
            DataInfo2 = GetDaoInfo(FOldValue);

            DataInfo2.BookmarkData = DataInfo.BookmarkData;
            DataInfo2.BookmarkFlag = DataInfo.BookmarkFlag;

            DataInfo2.RecordNo = DataInfo.RecordNo;

            DataInfo2.RecordData.Assign(DataInfo.RecordData);

            SetDaoInfo(FOldValue, DataInfo2);
        }

        do {
            Finished = false;
            try {
                if (FDaoTable.EditMode != (int)EditModeEnum.dbEditInProgress) FDaoTable.Edit();
            } catch (Exception E) {
                DBError = E;

                var DaoError = GetLastDaoError();

                // When Edit failed without entering edit mode, Move(0) re-reads the current row
                // and Resync(0) refreshes the buffers before the error is reported.
                if (FDaoTable.EditMode != (int)EditModeEnum.dbEditInProgress) {
                    FDaoTable.Move(0, null);
                    Resync(0);
                }

                if (get_OnEditError() is not null) {
                    Borland.Vcl.SysUtils.ExceptionHelper.set_HelpContext(DBError, DaoError.HelpContext);

                    get_OnEditError().Invoke(this, DBError as Borland.Vcl.Db.EDatabaseError, ref vAction);

                    // daRetry loops back to Edit, daAbort quits silently (EAbort), and daFail
                    // re-raises. Any other action leaves the loop without an edit in progress.
                    if (vAction == Borland.Vcl.Db.TDataAction.@daRetry) Finished = true;

                    if (vAction == Borland.Vcl.Db.TDataAction.@daAbort) Borland.Vcl.SysUtils.Unit.Abort();

                    if (vAction == Borland.Vcl.Db.TDataAction.@daFail) throw;
                }
                else throw;
            }
        } while (Finished);

        base.InternalEdit();

        if (ActBuf != IntPtr.Zero) InternalFillRecordData(FDaoTable, true, ActBuf);
    }
    protected internal override void InternalInsert() {
        base.InternalInsert();
    }
    /// <summary>
    /// Drops any pending DAO update, ignoring errors, and frees the FOldValue snapshot before the
    /// base cancel runs.
    /// </summary>
    protected internal override void InternalCancel() {
        try {
            if (FDaoTable.EditMode == (int)EditModeEnum.dbEditInProgress)
                FDaoTable.CancelUpdate();
        } catch {
        }

        if (FOldValue != IntPtr.Zero) FreeRecordBuffer(ref FOldValue);

        FDatabase.Idle();

        base.InternalCancel();
    }
    /// <summary>
    /// For an append the cursor goes to the end and the buffer is flagged bfEOF before posting;
    /// otherwise the record is posted at the current position.
    /// </summary>
    protected internal override void InternalAddRecord(IntPtr Buffer, bool Append) {
        if (Append) {
            InternalLast();
            SetBookmarkFlag(Buffer, Borland.Vcl.Db.TBookmarkFlag.@bfEOF);
        }

        InternalPost();
    }
}
}
