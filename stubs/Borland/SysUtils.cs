// Stand-in for Borland's VCL for .NET unit Borland.Vcl.SysUtils (and the resource loader of Borland.Vcl);
// not that library.
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Borland.Delphi.System;

namespace Borland.Vcl.SysUtils
{
    /// <summary>A date as a day count from 0001-01-01 (day 1) and the milliseconds of the day.</summary>
    public struct TTimeStamp
    {
        public int Time;
        public int Date;
    }

    /// <summary>A field buffer's date/time value: Date, Time and DateTime share the same bytes.</summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct TDateTimeRec
    {
        [FieldOffset(0)] public int Date;
        [FieldOffset(0)] public int Time;
        [FieldOffset(0)] public double DateTime;
    }

    [Flags]
    public enum TReplaceFlags { rfReplaceAll = 1, rfIgnoreCase = 2 }

    public class EConvertError : Exception
    {
        public EConvertError(string Msg) : base(Msg) { }
    }

    /// <summary>The silent exception: it ends an operation without an error message.</summary>
    public class EAbort : Exception
    {
        public EAbort(string Msg) : base(Msg) { }
    }

    public static class ExceptionHelper
    {
        public static void set_HelpContext(Exception E, int Value) { E.Data["HelpContext"] = Value; }
    }

    public static class Unit
    {
        /// <summary>Days from 0001-01-01 to 1899-12-30, the day TDateTime counts from.</summary>
        public const int DateDelta = 693594;
        internal const int MSecsPerDay = 86400000;

        public static string WideLowerCase(string S) { return (S ?? "").ToLowerInvariant(); }

        public static string WideUpperCase(string S) { return (S ?? "").ToUpperInvariant(); }

        public static int WideCompareText(string S1, string S2)
        {
            // Ordinal, case-insensitive order here; Delphi's WideCompareText orders by the user's
            // locale, so strings with accented or non-Latin letters can sort differently.
            return string.Compare(S1 ?? "", S2 ?? "", StringComparison.OrdinalIgnoreCase);
        }

        public static int StrToInt(string S)
        {
            int Result;
            // Only decimal digits with an optional sign are accepted after trimming; Delphi's
            // StrToInt also reads hexadecimal written with a $ or 0x prefix.
            if (!int.TryParse((S ?? "").Trim(), NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out Result))
                throw new EConvertError("'" + S + "' is not a valid integer value");
            return Result;
        }

        public static string IntToStr(long Value) { return Value.ToString(CultureInfo.InvariantCulture); }

        public static double TimeStampToMSecs(TTimeStamp TimeStamp)
        {
            return (double) TimeStamp.Date * MSecsPerDay + TimeStamp.Time;
        }

        public static TTimeStamp MSecsToTimeStamp(long MSecs)
        {
            return new TTimeStamp { Date = (int) (MSecs / MSecsPerDay), Time = (int) (MSecs % MSecsPerDay) };
        }

        public static TTimeStamp DateTimeToTimeStamp(TDateTime DateTime)
        {
            long MSecs = (long) Math.Round(DateTime.Value * MSecsPerDay);
            long Days = MSecs / MSecsPerDay;
            long Time = Math.Abs(MSecs % MSecsPerDay);
            return new TTimeStamp { Date = (int) (Days + DateDelta), Time = (int) Time };
        }

        public static TDateTime EncodeDate(ushort Year, ushort Month, ushort Day)
        {
            if (Year < 1 || Year > 9999 || Month < 1 || Month > 12 || Day < 1 || Day > System.DateTime.DaysInMonth(Year, Month))
                throw new EConvertError("Invalid argument to date encode");
            return new System.DateTime(Year, Month, Day);
        }

        public static TDateTime EncodeTime(ushort Hour, ushort Min, ushort Sec, ushort MSec)
        {
            if (Hour >= 24 || Min >= 60 || Sec >= 60 || MSec >= 1000)
                throw new EConvertError("Invalid argument to time encode");
            return new TDateTime((((Hour * 60 + Min) * 60 + Sec) * 1000 + MSec) / (double) MSecsPerDay);
        }

        /// <summary>The GUID's digits in groups, in braces: {XXXXXXXX-XXXX-XXXX-XXXX-XXXXXXXXXXXX}.</summary>
        public static string GUIDToString(Guid GUID) { return GUID.ToString("B").ToUpperInvariant(); }

        /// <summary>Raises the silent exception.</summary>
        public static void Abort() { throw new EAbort("Operation aborted"); }

        public static Guid StringToGUID(string S)
        {
            Guid Result;
            if (!Guid.TryParse(S, out Result)) throw new EConvertError("'" + S + "' is not a valid GUID value");
            return Result;
        }

        public static string StringReplace(string S, string OldPattern, string NewPattern, TReplaceFlags Flags)
        {
            var Comparison = (Flags & TReplaceFlags.rfIgnoreCase) != 0 ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            int From = 0, I;
            while (OldPattern.Length > 0 && (I = S.IndexOf(OldPattern, From, Comparison)) >= 0)
            {
                S = S.Substring(0, I) + NewPattern + S.Substring(I + OldPattern.Length);
                From = I + NewPattern.Length;
                if ((Flags & TReplaceFlags.rfReplaceAll) == 0) break;
            }
            return S;
        }

        /// <summary>Delphi's Format for the %s and %d specifiers, taking the arguments in order.</summary>
        public static string Format(string Fmt, object[] Args)
        {
            var Result = new System.Text.StringBuilder();
            int ArgNo = 0;
            for (int I = 0; I < Fmt.Length; I++)
            {
                if (Fmt[I] == '%' && I + 1 < Fmt.Length)
                {
                    I++;
                    // Any character after a percent sign other than another percent sign takes the
                    // next argument, and a missing argument gives empty text; Delphi's Format
                    // reads width, precision and type letters and raises EConvertError when an
                    // argument is missing.
                    if (Fmt[I] == '%') Result.Append('%');
                    else Result.Append(Convert.ToString(ArgNo < Args.Length ? Args[ArgNo++] : null, CultureInfo.InvariantCulture));
                }
                else Result.Append(Fmt[I]);
            }
            return Result.ToString();
        }
    }
}

namespace Borland.Vcl
{
    public static class Resources
    {
        /// <summary>The string resource of that name in the unit's assembly, or the name itself when it has none.</summary>
        public static string LoadResourceString(Type UnitType, string Ident)
        {
            try
            {
                return new System.Resources.ResourceManager(UnitType.Assembly.GetName().Name, UnitType.Assembly).GetString(Ident) ?? Ident;
            }
            catch (System.Resources.MissingManifestResourceException)
            {
                return Ident;
            }
        }
    }
}
