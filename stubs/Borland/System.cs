// Stand-in for Borland's VCL for .NET runtime unit Borland.Delphi.System; not that library.
// The obfuscated member names are kept exactly as the project's code calls them.
using System;
using System.Runtime.InteropServices;

namespace Borland.Delphi.System
{
    public static class Unit
    {
        /// <summary>The exception object of the handler that is running (set and cleared by the callers).</summary>
        public static object __n27183e02080b4dd4d85181a9;

        /// <summary>String compare: 0 when equal, else the ordinal difference.</summary>
        public static int __n5c13c701d68c16d38d30a747(string S1, string S2)
        {
            return string.CompareOrdinal(S1 ?? "", S2 ?? "");
        }

        /// <summary>Copy: Count characters from the 1-based Index, clipped to the string.</summary>
        public static string __n96faef23f3f411bd0cf79c45(string S, int Index, int Count)
        {
            S = S ?? "";
            if (Index < 1) Index = 1;
            if (Index > S.Length || Count <= 0) return "";
            return S.Substring(Index - 1, Math.Min(Count, S.Length - Index + 1));
        }

        /// <summary>Delete: removes Count characters from the 1-based Index, clipped to the string.</summary>
        public static void __n69a0037439630d3c9fbaef53(ref string S, int Index, int Count)
        {
            S = S ?? "";
            if (Index < 1 || Index > S.Length || Count <= 0) return;
            S = S.Remove(Index - 1, Math.Min(Count, S.Length - Index + 1));
        }

        /// <summary>A double to Int64, rounded as Delphi rounds a Double into a Comp.</summary>
        public static long __nc995c433d07adee8dfab3c3e(double Value)
        {
            return (long) Math.Round(Value);
        }

        /// <summary>1-based position of SubStr in S, 0 when absent.</summary>
        public static int Pos(string SubStr, string S)
        {
            if (string.IsNullOrEmpty(SubStr) || S == null) return 0;
            return S.IndexOf(SubStr, StringComparison.Ordinal) + 1;
        }
    }

    /// <summary>Delphi's TDateTime: days since 1899-12-30, the fraction being the time of day.</summary>
    public struct TDateTime
    {
        public double Value;

        public TDateTime(double Value) { this.Value = Value; }

        public static implicit operator double(TDateTime D) { return D.Value; }
        public static implicit operator TDateTime(DateTime D) { return new TDateTime(D.ToOADate()); }
        public static implicit operator DateTime(TDateTime D) { return DateTime.FromOADate(D.Value); }
    }

    /// <summary>A 16-bit boolean: true is -1.</summary>
    public struct WordBool
    {
        public short Value;

        public static explicit operator WordBool(int I) { return new WordBool { Value = (short) I }; }
        public static explicit operator int(WordBool B) { return B.Value; }
    }

    /// <summary>A class reference: the metaclass of a type.</summary>
    public class TClass
    {
        protected internal RuntimeTypeHandle FInstanceTypeHandle;

        public TClass() { }
        public TClass(Type InstanceType) { FInstanceTypeHandle = InstanceType.TypeHandle; }

        public Type InstanceType { get { return Type.GetTypeFromHandle(FInstanceTypeHandle); } }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TAliasTypeAttribute : Attribute
    {
        public TAliasTypeAttribute(Type AliasType) { }
    }
}
