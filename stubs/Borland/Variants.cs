// Stand-in for Borland's VCL for .NET units Borland.Vcl.Variants and Borland.Vcl.TypInfo; not that library.
// A variant is a plain object here: Null is DBNull, Unassigned is null.
using System;
using System.Globalization;
using Borland.Delphi.System;

namespace Borland.Vcl.Variants
{
    [AttributeUsage(AttributeTargets.All)]
    public class VariantAttribute : Attribute { }

    /// <summary>A variant value that converts implicitly to the types its readers ask for.</summary>
    public struct OleVariant
    {
        public object Value;

        public static object Unwrap(object V) { return V is OleVariant O ? O.Value : V; }

        public static implicit operator bool(OleVariant V) { return Convert.ToBoolean(V.Value, CultureInfo.InvariantCulture); }
        /// <summary>
        /// A Null (DBNull) becomes empty text here, whereas Delphi raises EVariantTypeCastError
        /// when a Null variant is converted to a string.
        /// </summary>
        public static implicit operator string(OleVariant V) { return V.Value is DBNull ? "" : Convert.ToString(V.Value, CultureInfo.CurrentCulture) ?? ""; }
        public static implicit operator TDateTime(OleVariant V) { return V.Value is DateTime D ? D : new TDateTime(Convert.ToDouble(V.Value, CultureInfo.InvariantCulture)); }
    }

    public static class OleVariantHelper
    {
        public static OleVariant op_Implicit(object V) { return new OleVariant { Value = OleVariant.Unwrap(V) }; }
    }

    public static class VariantHelper
    {
        public static OleVariant op_Implicit(object V) { return OleVariantHelper.op_Implicit(V); }
    }

    public static class Unit
    {
        public const int varEmpty = 0, varNull = 1, varSmallint = 2, varInteger = 3, varSingle = 4, varDouble = 5,
            varCurrency = 6, varDate = 7, varOleStr = 8, varBoolean = 11, varByte = 17, varInt64 = 20, varArray = 0x2000;

        public static object Null() { return DBNull.Value; }

        public static int VarType(object V)
        {
            V = OleVariant.Unwrap(V);
            switch (V)
            {
                case null: return varEmpty;
                case DBNull _: return varNull;
                case short _: return varSmallint;
                case int _: return varInteger;
                case float _: return varSingle;
                case double _: return varDouble;
                case decimal _: return varCurrency;
                case DateTime _: return varDate;
                case bool _: return varBoolean;
                case byte _: return varByte;
                case long _: return varInt64;
                case byte[] _: return varArray | varByte;
                default: return varOleStr;
            }
        }

        public static bool VarIsArray(object V) { return OleVariant.Unwrap(V) is Array; }

        public static int VarArrayLowBound(object V, int Dim) { return ((Array) OleVariant.Unwrap(V)).GetLowerBound(Dim - 1); }

        public static int VarArrayHighBound(object V, int Dim) { return ((Array) OleVariant.Unwrap(V)).GetUpperBound(Dim - 1); }

        /// <summary>The value converted to the variant type VarType (varDate gives a DateTime).</summary>
        public static object VarAsType(object V, int VarType)
        {
            V = OleVariant.Unwrap(V);
            if (VarType == varDate)
                return V is DateTime ? V : V is string S ? DateTime.Parse(S, CultureInfo.InvariantCulture) : DateTime.FromOADate(Convert.ToDouble(V, CultureInfo.InvariantCulture));
            if (VarType == varOleStr) return Convert.ToString(V, CultureInfo.InvariantCulture);
            if (VarType == varBoolean) return Convert.ToBoolean(V, CultureInfo.InvariantCulture);
            if (VarType == varDouble) return Convert.ToDouble(V, CultureInfo.InvariantCulture);
            if (VarType == varInteger) return Convert.ToInt32(V, CultureInfo.InvariantCulture);
            // Any other target type throws InvalidCastException, not Delphi's
            // EVariantTypeCastError.
            throw new InvalidCastException("Invalid variant type conversion");
        }
    }
}

namespace Borland.Vcl.TypInfo
{
    public static class Unit
    {
        public static string GetStrProp(object Instance, string PropName)
        {
            // An unknown property name makes GetProperty return null and the call fail with
            // NullReferenceException, where Delphi's GetStrProp raises EPropertyError.
            return (string) Instance.GetType().GetProperty(PropName).GetValue(Instance, null);
        }

        public static void SetStrProp(object Instance, string PropName, string Value)
        {
            Instance.GetType().GetProperty(PropName).SetValue(Instance, Value, null);
        }
    }
}
