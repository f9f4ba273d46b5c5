// Stand-in for the DAO 3.6 (Jet) engine: a small working engine over System.Data; not the real DAO.
// A database is one file: a DataSet written with its schema, one DataTable per table. What System.Data
// has no place for is kept in ExtendedProperties (saved as strings): on a column "DaoType" (when the
// column's .NET type alone does not tell it), "Size", "Required", "DefaultValue" and "Prop.<Name>" for
// field properties such as Caption or Format; on a table "Indexes", as "Name:+Field;-Field:PU|...",
// where P marks the primary index, U a unique one and '-' a descending index field.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace BELNOTEC.Data.Dao360 {
public class DaoException : ExternalException {
    public int Number { get; }
    public string Description { get; }

    public DaoException(int number, string description) : base(description, unchecked((int)0x800A0000) | number) {
        Number = number;
        Description = description;
    }
}

public class Error {
    public int Number { get; internal set; }
    public string Description { get; internal set; } = "";
    public string Source { get; internal set; } = "";
    public int HelpContext { get; internal set; }
}

public class Errors {
    internal readonly List<Error> List = new List<Error>();

    public int Count => List.Count;
    public Error this[int Item] => List[Item];
}

public class DBEngine {
    public Errors Errors { get; } = new Errors();

    // Every failure replaces the Errors collection with that one error and is then thrown.
    internal DaoException Fail(object source, int number, string description) {
        Errors.List.Clear();
        Errors.List.Add(new Error { Number = number, Description = description, Source = "DAO." + source.GetType().Name, HelpContext = 5000000 + number });
        return new DaoException(number, description);
    }

    /// <summary>
    /// Options and Connect are ignored here, so DAO's exclusive mode and connect strings have no
    /// effect; only ReadOnly is read.
    /// </summary>
    public Database OpenDatabase(string Name, object? Options, object? ReadOnly, object? Connect) {
        if (!File.Exists(Name)) throw Fail(this, 3024, "Could not find file '" + Name + "'.");

        var set = new DataSet();
        try {
            // Unlike DAO, which opens Jet database files, this reads a DataSet XML file with its
            // schema; whatever ReadXml rejects becomes error 3343.
            set.ReadXml(Name, XmlReadMode.ReadSchema);
        } catch (Exception) {
            throw Fail(this, 3343, "Unrecognized database format '" + Name + "'.");
        }

        return new Database(this, Name, set, ReadOnly != null && Convert.ToBoolean(ReadOnly));
    }

    public void Idle(object? Action) {
        // Nothing to do: this engine has no background work or read cache to flush.
    }
}

public class Database {
    internal readonly DBEngine Engine;
    internal readonly DataSet Set;
    internal readonly bool ReadOnly;
    private readonly Dictionary<DataRow, int> rowIds = new Dictionary<DataRow, int>();
    private readonly Dictionary<DataColumn, long> nextAuto = new Dictionary<DataColumn, long>();
    private TableDefs? tableDefs;

    internal Database(DBEngine engine, string name, DataSet set, bool readOnly) {
        Engine = engine;
        Name = name;
        Set = set;
        ReadOnly = readOnly;

        // Auto-increment values are counted here, above the highest one stored, and not by
        // System.Data, whose counter after loading rows differs between runtimes.
        foreach (DataTable t in set.Tables) {
            foreach (DataColumn c in t.Columns) {
                if (!c.AutoIncrement) continue;
                long max = 0;
                foreach (DataRow r in t.Rows) {
                    if (!r.IsNull(c)) max = Math.Max(max, Convert.ToInt64(r[c]));
                }
                nextAuto[c] = max + 1;
            }
        }
    }

    public string Name { get; }
    public TableDefs TableDefs => tableDefs ??= new TableDefs(this);

    internal DaoException Fail(object source, int number, string description) => Engine.Fail(source, number, description);

    // A collection's item by position or by name (names ignore case); a miss fails with the collection's error.
    internal T At<T>(object source, List<T> list, int index, int number, string description) =>
        index >= 0 && index < list.Count ? list[index] : throw Fail(source, number, description);

    internal T Named<T>(object source, List<T> list, Func<T, string> name, string item, int number, string description) where T : class =>
        list.Find(x => string.Equals(name(x), item, StringComparison.OrdinalIgnoreCase)) ?? throw Fail(source, number, description);

    // The row's bookmark id: given on first use, kept for that row while the database is open.
    internal int IdOf(DataRow row) {
        if (!rowIds.TryGetValue(row, out int id)) rowIds.Add(row, id = rowIds.Count + 1);
        return id;
    }

    internal object NextAuto(DataColumn c) => Convert.ChangeType(nextAuto[c]++, c.DataType, CultureInfo.InvariantCulture);

    internal void Save() {
        try {
            Set.AcceptChanges();
            Set.WriteXml(Name, XmlWriteMode.WriteSchema);
        } catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) {
            throw Fail(this, 3051, "The engine cannot open or write the file '" + Name + "'.");
        }
    }

    public Recordset OpenRecordset(string Name, object? Type, object? Options, object? LockEdit) {
        // Only a table of the DataSet is found; DAO also takes a saved query's name or an SQL
        // statement, which here fail with 3078. LockEdit is ignored, and dbReadOnly is the only
        // option read.
        DataTable? table = Set.Tables.Contains(Name) ? Set.Tables[Name] : null;
        if (table is null) throw Fail(this, 3078, "The engine cannot find the input table or query '" + Name + "'.");

        int type = Type is null ? (int)RecordsetTypeEnum.dbOpenTable : Convert.ToInt32(Type);
        bool readOnly = Options != null && (Convert.ToInt32(Options) & (int)RecordsetOptionEnum.dbReadOnly) != 0;
        var rows = new List<DataRow>();
        foreach (DataRow r in table.Rows) rows.Add(r);
        return Recordset.Open(this, table, rows, type, !readOnly && !ReadOnly);
    }

    /// <summary>
    /// Unlike DAO, where a closed Database's members fail with error 3420, this object keeps
    /// working after Close.
    /// </summary>
    public void Close() {
        // Nothing is held open: the file was read by OpenDatabase and is written at each change.
    }
}

public class TableDefs {
    private readonly Database db;
    private readonly List<TableDef> list = new List<TableDef>();

    internal TableDefs(Database db) {
        this.db = db;
        Refresh();
    }

    public int Count => list.Count;
    public TableDef this[int Item] => db.At(this, list, Item, 3265, "Item not found in this collection.");
    public TableDef this[string Item] => db.Named(this, list, t => t.Name, Item, 3265, "Item not found in this collection.");

    public void Refresh() {
        list.Clear();
        // Lists only the DataSet's tables; DAO's TableDefs also holds the Jet system tables, whose
        // names start with MSys.
        foreach (DataTable t in db.Set.Tables) list.Add(new TableDef(db, t));
    }
}

public class TableDef {
    private readonly DataTable table;

    internal TableDef(Database db, DataTable table) {
        this.table = table;
        var fields = new List<Field>();
        foreach (DataColumn c in table.Columns) fields.Add(new Field(db, c, null));
        Fields = new Fields(db, fields);
        Indexes = new Indexes(db, table);
    }

    public string Name => table.TableName;
    public Fields Fields { get; }
    public Indexes Indexes { get; }
}

public class Indexes {
    private readonly Database db;
    private readonly DataTable table;
    private readonly List<Index> list = new List<Index>();

    internal Indexes(Database db, DataTable table) {
        this.db = db;
        this.table = table;
        Refresh();
    }

    public int Count => list.Count;
    /// <summary>
    /// Items are found by position only; DAO's Indexes also takes an index name.
    /// </summary>
    public Index this[int Item] => db.At(this, list, Item, 3265, "Item not found in this collection.");

    // Reads the definitions again from the table's "Indexes" text.
    public void Refresh() {
        list.Clear();
        string text = Meta.Ext(table.ExtendedProperties, "Indexes") ?? "";
        foreach (string entry in text.Split(new[] { '|' }, StringSplitOptions.RemoveEmptyEntries)) {
            string[] parts = entry.Split(':');
            var fields = new List<Field>();
            foreach (string f in parts[1].Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)) {
                bool desc = f[0] == '-';
                string name = f[0] == '-' || f[0] == '+' ? f.Substring(1) : f;
                fields.Add(new Field(db, table.Columns[name], null, desc ? (int)FieldAttributeEnum.dbDescending : 0));
            }
            string flags = parts.Length > 2 ? parts[2] : "";
            list.Add(new Index(parts[0], flags.Contains("P"), flags.Contains("U"), new IndexFields(db, fields)));
        }
    }
}

public class Index {
    internal Index(string name, bool primary, bool unique, IndexFields fields) {
        Name = name;
        Primary = primary;
        Unique = unique;
        Fields = fields;
    }

    public string Name { get; }
    public bool Primary { get; }
    public bool Unique { get; }
    public object Fields { get; }
}

public class IndexFields {
    private readonly Database db;
    private readonly List<Field> list;

    internal IndexFields(Database db, List<Field> list) {
        this.db = db;
        this.list = list;
    }

    public int Count => list.Count;
    public Field this[int Item] => db.At(this, list, Item, 3265, "Item not found in this collection.");
}

public class Fields {
    private readonly Database db;
    private readonly List<Field> list;

    internal Fields(Database db, List<Field> list) {
        this.db = db;
        this.list = list;
    }

    public int Count => list.Count;
    public Field this[int Item] => db.At(this, list, Item, 3265, "Item not found in this collection.");
    public Field this[string Item] => db.Named(this, list, f => f.Name, Item, 3265, "Item not found in this collection.");
}

// One class serves a table's field, a recordset's field (rs set) and an index field (attributes given).
public class Field {
    private readonly Database db;
    private readonly DataColumn col;
    private readonly Recordset? rs;
    private readonly int indexAttributes;

    internal Field(Database db, DataColumn col, Recordset? rs, int indexAttributes = -1) {
        this.db = db;
        this.col = col;
        this.rs = rs;
        this.indexAttributes = indexAttributes;
    }

    public string Name => col.ColumnName;
    public int Type => Meta.DaoType(col);
    public int Size => Meta.Size(col);
    /// <summary>
    /// Only the auto-increment bit is set for a table column; DAO also sets bits such as fixed or
    /// variable size and updatable.
    /// </summary>
    public int Attributes => indexAttributes >= 0 ? indexAttributes : col.AutoIncrement ? (int)FieldAttributeEnum.dbAutoIncrField : 0;
    public object DefaultValue => Meta.Ext(col.ExtendedProperties, "DefaultValue") ?? "";
    public bool Required => Meta.Ext(col.ExtendedProperties, "Required") == "True";

    public Properties Properties {
        get {
            // Only Name, Type, Size and the stored "Prop." entries are listed, built anew on each
            // read; DAO's Properties also holds the other built-in field properties, such as
            // Attributes and DefaultValue.
            var list = new List<Property> { new Property("Name", Name), new Property("Type", Type), new Property("Size", Size) };
            foreach (DictionaryEntry e in col.ExtendedProperties) {
                string key = e.Key.ToString();
                if (key.StartsWith("Prop.", StringComparison.Ordinal)) list.Add(new Property(key.Substring(5), e.Value?.ToString() ?? ""));
            }
            return new Properties(db, list);
        }
    }

    public object Value {
        get {
            object v = Stored();
            return v is Guid g ? "{guid " + g.ToString("B").ToUpperInvariant() + "}" : v;
        }
        set {
            if (rs is null) throw db.Fail(this, 3219, "Invalid operation.");
            rs.SetValue(col, value);
        }
    }

    // Memo: its text length; long binary: its byte count; 0 when Null.
    public int FieldSize {
        get {
            object v = Stored();
            return v is string s ? s.Length : v is byte[] b ? b.Length : 0;
        }
    }

    private object Stored() {
        if (rs is null) throw db.Fail(this, 3219, "Invalid operation.");
        return rs.GetValue(col.Ordinal);
    }
}

public class Properties {
    private readonly Database db;
    private readonly List<Property> list;

    internal Properties(Database db, List<Property> list) {
        this.db = db;
        this.list = list;
    }

    public int Count => list.Count;
    public Property this[int Item] => db.At(this, list, Item, 3270, "Property not found.");
    public Property this[string Item] => db.Named(this, list, p => p.Name, Item, 3270, "Property not found.");
}

public class Property {
    internal Property(string name, object value) {
        Name = name;
        Value = value;
    }

    public string Name { get; }
    public object Value { get; }
}

internal static class Meta {
    internal static string? Ext(PropertyCollection p, string key) => p[key]?.ToString();

    // The DAO type: stored as "DaoType", or else read from the column's .NET type.
    internal static int DaoType(DataColumn c) {
        if (int.TryParse(Ext(c.ExtendedProperties, "DaoType"), out int t)) return t;
        switch (System.Type.GetTypeCode(c.DataType)) {
        case TypeCode.Boolean: return (int)FieldTypeEnum.dbBoolean;
        case TypeCode.Byte: return (int)FieldTypeEnum.dbByte;
        case TypeCode.Int16: return (int)FieldTypeEnum.dbInteger;
        case TypeCode.Int32: return (int)FieldTypeEnum.dbLong;
        case TypeCode.Int64: return (int)FieldTypeEnum.dbBigInt;
        case TypeCode.Decimal: return (int)FieldTypeEnum.dbCurrency;
        case TypeCode.Single: return (int)FieldTypeEnum.dbSingle;
        case TypeCode.Double: return (int)FieldTypeEnum.dbDouble;
        case TypeCode.DateTime: return (int)FieldTypeEnum.dbDate;
        }
        if (c.DataType == typeof(Guid)) return (int)FieldTypeEnum.dbGUID;
        return c.DataType == typeof(byte[]) ? (int)FieldTypeEnum.dbLongBinary : (int)FieldTypeEnum.dbText;
    }

    // DAO's field sizes by type number; -1: the column's stored "Size" (255 when it has none).
    private static readonly int[] sizes = { 0, 1, 1, 2, 4, 8, 4, 8, 8, -1, -1, 0, 0, 0, 0, 16, 8, -1, -1, 16, 16, 8, 8, 8 };

    internal static int Size(DataColumn c) {
        int t = DaoType(c);
        int size = t >= 0 && t < sizes.Length ? sizes[t] : 0;
        return size >= 0 ? size : int.TryParse(Ext(c.ExtendedProperties, "Size"), out int n) ? n : 255;
    }

    // A value given to Field.Value, converted to what the column stores.
    internal static object FromDao(object? v, DataColumn c) {
        // A value that cannot be converted throws the .NET exception of that conversion, not a
        // DaoException, and Errors is not refilled; DAO reports it as a data type conversion
        // error, 3421.
        if (v is null || v is DBNull) return DBNull.Value;
        var inv = CultureInfo.InvariantCulture;
        switch ((FieldTypeEnum)DaoType(c)) {
        case FieldTypeEnum.dbGUID:
            if (v is Guid) return v;
            string s = Convert.ToString(v, inv).Trim();
            if (s.StartsWith("{guid ", StringComparison.OrdinalIgnoreCase)) s = s.Substring(6, s.Length - 7);
            return Guid.Parse(s);
        case FieldTypeEnum.dbDate:
        case FieldTypeEnum.dbTime:
        case FieldTypeEnum.dbTimeStamp:
            return v is double d ? DateTime.FromOADate(d) : Convert.ToDateTime(v, inv);
        case FieldTypeEnum.dbBoolean:
            return Convert.ToBoolean(v, inv);
        case FieldTypeEnum.dbCurrency:
            return Math.Round(Convert.ToDecimal(v, inv), 4);
        }
        return Convert.ChangeType(v, c.DataType, inv);
    }
}
}
