// Stand-in for the DAO 3.6 (Jet) engine: a small working engine over System.Data; not the real DAO.
// A recordset is a list of a table's rows and a position in it. A row deleted from the table stays in
// the list as a marker (a detached DataRow), so a cursor or bookmark on it reports "Record is deleted."

using System;
using System.Collections.Generic;
using System.Data;

namespace BELNOTEC.Data.Dao360 {
public class Recordset {
    private readonly Database db;
    private readonly DataTable table;
    private readonly List<DataRow> rows;
    private int pos;             // -1: before the first row (BOF); rows.Count: after the last (EOF)
    private object[]? edit;      // the edit copy of the values while EditMode is not dbEditNone
    private DataRow? lastModified;

    internal Recordset(Database db, DataTable table, List<DataRow> rows, int type, bool updatable) {
        this.db = db;
        this.table = table;
        this.rows = rows;
        Type = type;
        Updatable = updatable && (type == (int)RecordsetTypeEnum.dbOpenTable || type == (int)RecordsetTypeEnum.dbOpenDynaset);
        pos = rows.Count > 0 ? 0 : -1;
        var fields = new List<Field>();
        foreach (DataColumn c in table.Columns) fields.Add(new Field(db, c, this));
        Fields = new Fields(db, fields);
    }

    public int Type { get; }
    public bool Updatable { get; }
    public int EditMode { get; private set; }
    public Fields Fields { get; }
    public bool Bookmarkable => !ForwardOnly;
    /// <summary>
    /// Counts every row that is not deleted, wherever the cursor is; DAO's RecordCount on a
    /// dynaset, snapshot or forward-only recordset counts only the records accessed so far until
    /// the last one is reached, and is exact at once only for table-type recordsets.
    /// </summary>
    public int RecordCount => rows.FindAll(r => !Deleted(r)).Count;
    public bool BOF => pos < 0 || pos >= rows.Count && RecordCount == 0;
    public bool EOF => pos >= rows.Count || pos < 0 && RecordCount == 0;

    private bool ForwardOnly => Type == (int)RecordsetTypeEnum.dbOpenForwardOnly;
    private bool HasCurrent => pos >= 0 && pos < rows.Count;
    private static bool Deleted(DataRow r) => r.RowState == DataRowState.Detached;

    private DaoException Fail(int number, string description) => db.Fail(this, number, description);
    private DaoException NoCurrent() => Fail(3021, "No current record.");
    private DaoException Invalid() => Fail(3219, "Invalid operation.");
    private DaoException IsDeleted() => Fail(3167, "Record is deleted.");
    private DaoException NoEdit() => Fail(3020, "Update or CancelUpdate without AddNew or Edit.");
    private DaoException ReadOnly() => Fail(3027, "Cannot update. Database or object is read-only.");

    // The next row that is not deleted from index 'from' in direction 'dir', or -1 / rows.Count.
    private int Step(int from, int dir) {
        int i = from + dir;
        while (i >= 0 && i < rows.Count && Deleted(rows[i])) i += dir;
        return i < 0 ? -1 : Math.Min(i, rows.Count);
    }

    // Moving drops an edit in progress, as DAO does.
    private void GoTo(int i) {
        edit = null;
        EditMode = (int)EditModeEnum.dbEditNone;
        pos = i;
    }

    public void MoveFirst() {
        int i = Step(-1, 1);
        if (i >= rows.Count) throw NoCurrent();
        if (ForwardOnly && pos > i) throw Invalid();
        GoTo(i);
    }

    public void MoveLast() {
        int i = Step(rows.Count, -1);
        if (i < 0) throw NoCurrent();
        GoTo(i);
    }

    public void MoveNext() {
        if (EOF) throw NoCurrent();
        GoTo(Step(pos, 1));
    }

    public void MovePrevious() {
        if (ForwardOnly) throw Invalid();
        if (BOF) throw NoCurrent();
        GoTo(Step(pos, -1));
    }

    public void Move(int Rows, object? StartBookmark) {
        if (ForwardOnly && (Rows < 0 || StartBookmark != null)) throw Invalid();
        int i = StartBookmark != null ? IndexOf(StartBookmark) : pos;
        if (StartBookmark == null && !HasCurrent) throw NoCurrent();
        for (int n = Math.Abs(Rows); n > 0 && i >= 0 && i < rows.Count; n--) i = Step(i, Math.Sign(Rows));
        GoTo(i);
    }

    public object Bookmark {
        get {
            if (ForwardOnly) throw Fail(3251, "Operation is not supported for this type of object.");
            if (!HasCurrent) throw NoCurrent();
            return BitConverter.GetBytes(db.IdOf(rows[pos]));
        }
        set {
            if (ForwardOnly) throw Invalid();
            GoTo(IndexOf(value));
        }
    }

    public object LastModified => lastModified is null ? throw NoCurrent() : BitConverter.GetBytes(db.IdOf(lastModified));

    private int IndexOf(object bookmark) {
        if (bookmark is byte[] b && b.Length >= 4) {
            int id = BitConverter.ToInt32(b, 0);
            int i = rows.FindIndex(r => db.IdOf(r) == id);
            if (i >= 0) return i;
        }
        throw Fail(3159, "Not a valid bookmark.");
    }

    internal object GetValue(int ordinal) {
        if (edit != null) return edit[ordinal];
        if (!HasCurrent) throw NoCurrent();
        if (Deleted(rows[pos])) throw IsDeleted();
        return rows[pos][ordinal];
    }

    internal void SetValue(DataColumn col, object? value) {
        if (edit is null) throw NoEdit();
        object v;
        try {
            v = Meta.FromDao(value, col);
        } catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException) {
            throw Fail(3421, "Data type conversion error.");
        }
        int type = Meta.DaoType(col);
        if (v is string s && (type == (int)FieldTypeEnum.dbText || type == (int)FieldTypeEnum.dbChar) && s.Length > Meta.Size(col))
            throw Fail(3163, "The field is too small to accept the amount of data you attempted to add.");
        edit[col.Ordinal] = v;
    }

    public void Edit() {
        if (!Updatable) throw ReadOnly();
        if (!HasCurrent) throw NoCurrent();
        if (Deleted(rows[pos])) throw IsDeleted();
        edit = rows[pos].ItemArray;
        EditMode = (int)EditModeEnum.dbEditInProgress;
    }

    public void AddNew() {
        if (!Updatable) throw ReadOnly();
        DataRow row = table.NewRow();
        foreach (DataColumn c in table.Columns) {
            if (c.AutoIncrement) row[c] = db.NextAuto(c);
        }
        edit = row.ItemArray;
        EditMode = (int)EditModeEnum.dbEditAdd;
    }

    public void Update() {
        if (edit is null) throw NoEdit();
        bool adding = EditMode == (int)EditModeEnum.dbEditAdd;
        DataRow row = adding ? table.NewRow() : rows[pos];
        if (!adding && Deleted(row)) throw IsDeleted();
        object[] before = row.ItemArray;
        try {
            row.ItemArray = edit;
            if (adding) table.Rows.Add(row);
        } catch (Exception e) when (e is ConstraintException || e is NoNullAllowedException) {
            // The row goes back to what it was; the edit stays, to be fixed and updated again.
            if (row.HasVersion(DataRowVersion.Proposed)) row.CancelEdit();
            if (!adding) row.ItemArray = before;
            if (e is ConstraintException)
                throw Fail(3022, "The changes you requested to the table were not successful because they would create duplicate values in the index, primary key, or relationship.");
            string name = "";
            foreach (DataColumn c in table.Columns) {
                if (!c.AllowDBNull && edit[c.Ordinal] is DBNull) {
                    name = c.ColumnName;
                    break;
                }
            }
            throw Fail(3314, "The field '" + table.TableName + "." + name + "' cannot contain a Null value because the Required property for this field is set to True.");
        }
        if (adding) {
            bool atEnd = pos >= rows.Count;
            rows.Add(row);
            if (atEnd) pos = rows.Count;
        }
        lastModified = row;
        edit = null;
        EditMode = (int)EditModeEnum.dbEditNone;
        db.Save();
    }

    public void CancelUpdate() {
        if (edit is null) throw NoEdit();
        GoTo(pos);
    }

    public void Delete() {
        if (!Updatable) throw ReadOnly();
        if (!HasCurrent) throw NoCurrent();
        if (Deleted(rows[pos])) throw IsDeleted();
        GoTo(pos);
        table.Rows.Remove(rows[pos]);
        db.Save();
    }

    // A new recordset over this one's rows (a snapshot gets its own copy of them).
    public Recordset OpenRecordset(object? Type, object? Options) {
        int type = Type is null ? (this.Type == (int)RecordsetTypeEnum.dbOpenTable ? (int)RecordsetTypeEnum.dbOpenDynaset : this.Type) : Convert.ToInt32(Type);
        bool readOnly = Options != null && (Convert.ToInt32(Options) & (int)RecordsetOptionEnum.dbReadOnly) != 0;
        return Open(db, table, rows.FindAll(r => !Deleted(r)), type, Updatable && !readOnly);
    }

    internal static Recordset Open(Database db, DataTable table, List<DataRow> rows, int type, bool updatable) {
        if (type == (int)RecordsetTypeEnum.dbOpenSnapshot) {
            table = table.Clone();
            foreach (DataRow r in rows) table.ImportRow(r);
            rows = new List<DataRow>();
            foreach (DataRow r in table.Rows) rows.Add(r);
        }
        return new Recordset(db, table, rows, type, updatable);
    }

    public void Close() {
        // After Close the recordset behaves as an empty one, so later moves report no current
        // record; in DAO any use of a closed recordset raises error 3420, Object invalid or no
        // longer set.
        GoTo(-1);
        rows.Clear();
    }
}
}
