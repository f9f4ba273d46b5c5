// Stand-in for the DAO 3.6 (Jet) engine: a small working engine over System.Data; not the real DAO.
// The enumerations keep DAO's own numbers.

namespace BELNOTEC.Data.Dao360 {
public enum FieldTypeEnum {
    dbBoolean = 1, dbByte = 2, dbInteger = 3, dbLong = 4, dbCurrency = 5, dbSingle = 6, dbDouble = 7,
    dbDate = 8, dbBinary = 9, dbText = 10, dbLongBinary = 11, dbMemo = 12, dbGUID = 15, dbBigInt = 16,
    dbVarBinary = 17, dbChar = 18, dbNumeric = 19, dbDecimal = 20, dbFloat = 21, dbTime = 22, dbTimeStamp = 23
}

public enum FieldAttributeEnum {
    dbDescending = 1,
    dbAutoIncrField = 16
}

public enum RecordsetTypeEnum {
    dbOpenTable = 1,
    dbOpenDynaset = 2,
    dbOpenSnapshot = 4,
    dbOpenForwardOnly = 8
}

public enum RecordsetOptionEnum {
    dbReadOnly = 4
}

public enum EditModeEnum {
    dbEditNone = 0,
    dbEditInProgress = 1,
    dbEditAdd = 2
}
}
