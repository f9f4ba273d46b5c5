using System;
using Borland.Vcl.Classes;
using Borland.Vcl.Db;
using BELNOTEC.Data.Dao360;

namespace BELNOTEC.Data.JaltaRex.DaoUtils
{
    /// <summary>
    /// What a record buffer holds besides its calculated fields: the DAO bookmark, the bookmark flag,
    /// the record number and one string a field (RecordData) in the forms InternalFillRecordData stores.
    /// </summary>
    public struct TDaoInfo
    {
        public int BookmarkData;
        public TBookmarkFlag BookmarkFlag;
        public int RecordNo;
        public TStringList RecordData;
    }

    /// <summary>The last DAO error: its number, description and help context.</summary>
    public struct TDaoErrRec
    {
        public int ErrNo;
        public string Description;
        public int HelpContext;
    }

    public static class Unit
    {
        /// <summary>The dataset field type of a DAO field type; 40000 is an auto-increment long.</summary>
        public static TFieldType DaoToBDE(int DaoType)
        {
            switch (DaoType)
            {
                case 40000: return TFieldType.ftAutoInc;
                case (int) FieldTypeEnum.dbBoolean: return TFieldType.ftBoolean;
                case (int) FieldTypeEnum.dbByte: return TFieldType.ftWord;
                case (int) FieldTypeEnum.dbInteger: return TFieldType.ftSmallint;
                case (int) FieldTypeEnum.dbLong: return TFieldType.ftInteger;
                case (int) FieldTypeEnum.dbBigInt: return TFieldType.ftLargeint;
                case (int) FieldTypeEnum.dbCurrency: return TFieldType.ftCurrency;
                case (int) FieldTypeEnum.dbSingle:
                case (int) FieldTypeEnum.dbDouble:
                case (int) FieldTypeEnum.dbFloat:
                case (int) FieldTypeEnum.dbNumeric:
                case (int) FieldTypeEnum.dbDecimal: return TFieldType.ftFloat;
                case (int) FieldTypeEnum.dbDate: return TFieldType.ftDate;
                case (int) FieldTypeEnum.dbTime: return TFieldType.ftTime;
                case (int) FieldTypeEnum.dbTimeStamp: return TFieldType.ftDateTime;
                case (int) FieldTypeEnum.dbText:
                case (int) FieldTypeEnum.dbChar: return TFieldType.ftString;
                case (int) FieldTypeEnum.dbMemo: return TFieldType.ftMemo;
                case (int) FieldTypeEnum.dbLongBinary: return TFieldType.ftBlob;
                case (int) FieldTypeEnum.dbBinary:
                case (int) FieldTypeEnum.dbVarBinary:
                case (int) FieldTypeEnum.dbGUID: return TFieldType.ftBytes;
                default: return TFieldType.ftUnknown;
            }
        }

        /// <summary>The dataset field size: text and binary keep their DAO size, a GUID takes its 16 bytes.</summary>
        public static int DaoSizeToBDESize(int DaoType, int Size)
        {
            switch (DaoType)
            {
                case (int) FieldTypeEnum.dbText:
                case (int) FieldTypeEnum.dbChar:
                case (int) FieldTypeEnum.dbBinary:
                case (int) FieldTypeEnum.dbVarBinary: return Size;
                case (int) FieldTypeEnum.dbGUID: return 16;
                default: return 0;
            }
        }
    }
}
