/*
 * Converts between text and raw field buffers for boolean, date, time, date-time, float and GUID
 * values, and turns date-time default text into timestamp text. Each *ToBuffer method takes an
 * unmanaged pointer and a string, returns false without writing when the pointer is IntPtr.Zero,
 * and writes a fixed-size value through Marshal. Each BufferTo* method reads that pointer back
 * into text. Dates and times travel as "<date number> <time number>" text: the writers split it at
 * the first space, and the readers and ProcessDTDefault produce it. Most conversion failures are
 * caught and end as false or an empty string, but the GUID methods catch nothing.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Borland.Delphi;
using Borland.Delphi.System;
using Borland.Vcl;
using Borland.Vcl.Db;
using Borland.Vcl.DbCtrls;
using Borland.Vcl.SysUtils;
using Unit = Borland.Delphi.System.Unit;
using SysUtils = Borland.Vcl.SysUtils;

namespace BELNOTEC.Data.JaltaRex.Table
{
	public partial class TKADaoTable : TDataSet
	{
		/// <summary>
		/// Writes S as a two-byte boolean. Besides the listed words, any integer text is accepted,
		/// and a leading '=' is stripped before matching.
		/// </summary>
		protected internal bool BooleanToBuffer(IntPtr Buffer, String S)
		{
			bool result;
			result = false;
			if (Buffer != IntPtr.Zero)
			{
				// Only when this check of S against "" is non-zero does anything get written.
				// Otherwise the method returns false.
				result = Unit.__n5c13c701d68c16d38d30a747(S, "") != 0;
				if (result)
				{
					if (S[0] == '=')
						Unit.__n69a0037439630d3c9fbaef53(ref S, 1, 1);
					if (Unit.__n5c13c701d68c16d38d30a747(SysUtils.Unit.WideLowerCase(S), "false") == 0)
						S = "0";
					else
						if (Unit.__n5c13c701d68c16d38d30a747(SysUtils.Unit.WideLowerCase(S), "true") == 0)
							S = "1";
						else
							if (Unit.__n5c13c701d68c16d38d30a747(SysUtils.Unit.WideLowerCase(S), "no") == 0)
								S = "0";
							else
								if (Unit.__n5c13c701d68c16d38d30a747(SysUtils.Unit.WideLowerCase(S), "yes") == 0)
									S = "1";
								else
									if (Unit.__n5c13c701d68c16d38d30a747(SysUtils.Unit.WideLowerCase(S), "on") == 0)
										S = "1";
									else
										if (Unit.__n5c13c701d68c16d38d30a747(SysUtils.Unit.WideLowerCase(S), "off") == 0)
											S = "0";
										else
											if (Unit.__n5c13c701d68c16d38d30a747(S, "") == 0)
												S = "0";
											else
												if (Unit.__n5c13c701d68c16d38d30a747(S, "-1") == 0)
													S = "1";
					// Text that matches none of the words above and is not an integer makes
					// StrToInt throw. The exception is swallowed, the buffer is left unwritten,
					// and the method returns false.
					try
					{
						WordBool B; 
						// StrToInt(S) != 0 gives 1, which is negated to -1. So any non-zero
						// integer, such as "5", is stored as -1, and "0" is stored as 0.
						B = (WordBool) (-(SysUtils.Unit.StrToInt(S) != 0 ? 1 : 0));
						Marshal.WriteInt16(Buffer, (short) (int) B);
					}
					catch (Exception __e)
					{
                         Object E = __e is RuntimeWrappedException ? ((RuntimeWrappedException) __e).WrappedException : __e; 
					    {
                             Unit.__n27183e02080b4dd4d85181a9 = E;
							result = false;
							Unit.__n27183e02080b4dd4d85181a9 = (Exception) null;
					    }
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Expects "&lt;date&gt; &lt;time&gt;" and stores only the date number, through
		/// DT.DateTime, as an 8-byte double. The time part must still parse as an integer, or the
		/// catch leaves result false.
		/// </summary>
		protected internal bool DateToBuffer(IntPtr Buffer, String S)
		{
			int i = 0;
			bool result;
			result = false;
			TTimeStamp Stamp;
			Stamp = new TTimeStamp();
			TDateTimeRec DT = new TDateTimeRec();
			if (Buffer != IntPtr.Zero)
			{
				// Without a space, i is 0, so the buffer is left untouched and the method returns
				// false.
				i = Unit.Pos(" ", S);
				if (i != 0)
				{
					try
					{
						Stamp.Date = SysUtils.Unit.StrToInt(Unit.__n96faef23f3f411bd0cf79c45(S, 1, i - 1));
						Unit.__n69a0037439630d3c9fbaef53(ref S, 1, i);
						Stamp.Time = SysUtils.Unit.StrToInt(S);
						DT.Date = Stamp.Date;
						Marshal.WriteInt64(Buffer, BitConverter.DoubleToInt64Bits(DT.DateTime));
						result = true;
					}
					catch (Exception __e)
					{
                         // result is set to true only after the write, so any exception above
                         // leaves it false.
                         Object E = __e is RuntimeWrappedException ? ((RuntimeWrappedException) __e).WrappedException : __e; 
					    {
                             Unit.__n27183e02080b4dd4d85181a9 = E;
							Unit.__n27183e02080b4dd4d85181a9 = (Exception) null;
					    }
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Mirrors DateToBuffer but keeps only the time number, with DT.Date forced to 0. The date
		/// part must still parse as an integer.
		/// </summary>
		protected internal bool TimeToBuffer(IntPtr Buffer, String S)
		{
			int i = 0;
			bool result;
			result = false;
			TTimeStamp Stamp;
			Stamp = new TTimeStamp();
			TDateTimeRec DT = new TDateTimeRec();
			if (Buffer != IntPtr.Zero)
			{
				i = Unit.Pos(" ", S);
				if (i != 0)
				{
					try
					{
						Stamp.Date = SysUtils.Unit.StrToInt(Unit.__n96faef23f3f411bd0cf79c45(S, 1, i - 1));
						Unit.__n69a0037439630d3c9fbaef53(ref S, 1, i);
						Stamp.Time = SysUtils.Unit.StrToInt(S);
						DT.Date = 0;
						DT.Time = Stamp.Time;
						Marshal.WriteInt64(Buffer, BitConverter.DoubleToInt64Bits(DT.DateTime));
						result = true;
					}
					catch (Exception __e)
					{
                         Object E = __e is RuntimeWrappedException ? ((RuntimeWrappedException) __e).WrappedException : __e; 
					    {
                             Unit.__n27183e02080b4dd4d85181a9 = E;
							Unit.__n27183e02080b4dd4d85181a9 = (Exception) null;
					    }
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Parses "&lt;date&gt; &lt;time&gt;" into a TTimeStamp and stores its total milliseconds
		/// as an 8-byte double. For example, "1 1000" gives 1 * 86400000 + 1000 = 86401000.
		/// </summary>
		protected internal bool DateTimeToBuffer(IntPtr Buffer, String S)
		{
			int i = 0;
			bool result;
			double t;
			result = false;
			if (Buffer != IntPtr.Zero)
			{
				i = Unit.Pos(" ", S);
				if (i != 0)
				{
					try
					{
						double D;
						TTimeStamp Stamp;
						Stamp = new TTimeStamp();
						Stamp.Date = SysUtils.Unit.StrToInt(Unit.__n96faef23f3f411bd0cf79c45(S, 1, i - 1));
						Unit.__n69a0037439630d3c9fbaef53(ref S, 1, i);
						Stamp.Time = SysUtils.Unit.StrToInt(S);
						// A NaN or infinite millisecond value is turned into an OverflowException,
						// which the catch below turns into false.
						D = !double.IsNaN(t = (double) SysUtils.Unit.TimeStampToMSecs(Stamp)) && !double.IsInfinity(t) ? t : throw new OverflowException();
						Marshal.WriteInt64(Buffer, BitConverter.DoubleToInt64Bits(D));
						result = true;
					}
					catch (Exception __e)
					{
                         Object E = __e is RuntimeWrappedException ? ((RuntimeWrappedException) __e).WrappedException : __e; 
					    {
                             Unit.__n27183e02080b4dd4d85181a9 = E;
							Unit.__n27183e02080b4dd4d85181a9 = (Exception) null;
					    }
					}
				}
			}
			return result;
		}
		
		/// <summary>
		/// Produces "&lt;DT.Date&gt; 0", so the time part is always zero. The pointer is read
		/// before the try, so only the formatting step is covered by the catch.
		/// </summary>
		protected internal String BufferToDate(IntPtr Buffer)
		{
			String result;
			TDateTimeRec DT = new TDateTimeRec();
			result = "";
			DT = (TDateTimeRec) Marshal.PtrToStructure(Buffer, typeof(TDateTimeRec));
			try
			{
				result = SysUtils.Unit.IntToStr(DT.Date) + " " + SysUtils.Unit.IntToStr(0);
			}
			catch (Exception __e)
			{
                Object E = __e is RuntimeWrappedException ? ((RuntimeWrappedException) __e).WrappedException : __e; 
			    {
                     Unit.__n27183e02080b4dd4d85181a9 = E;
					result = "";
					Unit.__n27183e02080b4dd4d85181a9 = (Exception) null;
			    }
			}
			return result;
		}
		
		/// <summary>
		/// Produces "&lt;DateDelta&gt; &lt;DT.Time&gt;". The date part is always the SysUtils
		/// DateDelta constant, whatever the buffer holds.
		/// </summary>
		protected internal String BufferToTime(IntPtr Buffer)
		{
			String result;
			TDateTimeRec DT = new TDateTimeRec();
			result = "";
			DT = (TDateTimeRec) Marshal.PtrToStructure(Buffer, typeof(TDateTimeRec));
			try
			{
				result = SysUtils.Unit.IntToStr(SysUtils.Unit.DateDelta) + " " + SysUtils.Unit.IntToStr(DT.Time);
			}
			catch (Exception __e)
			{
                Object E = __e is RuntimeWrappedException ? ((RuntimeWrappedException) __e).WrappedException : __e; 
			    {
                     Unit.__n27183e02080b4dd4d85181a9 = E;
					result = "";
					Unit.__n27183e02080b4dd4d85181a9 = (Exception) null;
			    }
			}
			return result;
		}
		
		protected internal String BufferToDateTime(IntPtr Buffer)
		{
			String result;
			result = "";
			try
			{
				TTimeStamp Stamp;
				Stamp = new TTimeStamp();
				// Reverses DateTimeToBuffer: it reads 8 bytes as a double, passes them through
				// Unit.__nc995c433d07adee8dfab3c3e, and splits the result into day and millisecond
				// numbers. Any failure gives "".
				Stamp = SysUtils.Unit.MSecsToTimeStamp(Unit.__nc995c433d07adee8dfab3c3e(BitConverter.Int64BitsToDouble(Marshal.ReadInt64(Buffer))));
				result = SysUtils.Unit.IntToStr(Stamp.Date) + " " + SysUtils.Unit.IntToStr(Stamp.Time);
			}
			catch (Exception __e)
			{
                Object E = __e is RuntimeWrappedException ? ((RuntimeWrappedException) __e).WrappedException : __e; 
			    {
                     Unit.__n27183e02080b4dd4d85181a9 = E;
					result = "";
					Unit.__n27183e02080b4dd4d85181a9 = (Exception) null;
			    }
			}
			return result;
		}
		
		/// <summary>
		/// Copies 8 bytes into a managed array and formats them as a double. ToString uses the
		/// current culture, so the decimal separator can vary between machines.
		/// </summary>
		protected internal String BufferToFloat(IntPtr Buffer)
		{
			String result;
			byte[] D = new byte[8];
			try
			{
				System.Runtime.InteropServices.Marshal.Copy(Buffer, D, 0, 8);
				result = System.BitConverter.ToDouble(D, 0).ToString();
			}
			catch (Exception __e)
			{
                Object E = __e is RuntimeWrappedException ? ((RuntimeWrappedException) __e).WrappedException : __e; 
			    {
                     Unit.__n27183e02080b4dd4d85181a9 = E;
					result = "";
					Unit.__n27183e02080b4dd4d85181a9 = (Exception) null;
			    }
			}
			return result;
		}
		
		/// <summary>
		/// result is true for any S that passes the check against "", even if StringToGUID later
		/// throws.
		/// </summary>
		protected internal bool GUIDToBuffer(IntPtr Buffer, String S)
		{
			int i = 0;
			bool result;
			result = false;
			if (Buffer != IntPtr.Zero)
			{
				result = Unit.__n5c13c701d68c16d38d30a747(S, "") != 0;
				if (Unit.__n5c13c701d68c16d38d30a747(S, "") != 0)
				{
					System.Guid GUID;
					String GUIDStr = S;
					// Pos is 1-based, so only a "{guid " prefix at the very start is handled. It
					// is 6 characters long, which is the count passed on the next line.
					i = Unit.Pos("{guid ", GUIDStr);
					if (i == 1)
					{
						Unit.__n69a0037439630d3c9fbaef53(ref GUIDStr, 1, 6);
						i = Unit.Pos("}}", GUIDStr);
						// "}}" found at Length - 1 means the text ends with "}}". Only then is one
						// brace handled at i, so "{guid {X}}" becomes "{X}".
						if (i == GUIDStr?.Length - 1)
							Unit.__n69a0037439630d3c9fbaef53(ref GUIDStr, i, 1);
					}
					// Malformed GUID text makes StringToGUID throw, and nothing in this method
					// catches it.
					GUID = SysUtils.Unit.StringToGUID(SysUtils.Unit.WideUpperCase(GUIDStr));
					Marshal.StructureToPtr(GUID, Buffer, true);
				}
			}
			return result;
		}
		
		/// <summary>
		/// Wraps the uppercased GUID text as "{guid {...}}", the shape GUIDToBuffer accepts. A GUID
		/// matching the literal below gives "".
		/// </summary>
		protected internal String BufferToGUID(IntPtr Buffer)
		{
			String result;
			String GUIDStr = "";

            GUIDStr = SysUtils.Unit.WideUpperCase(SysUtils.Unit.GUIDToString((System.Guid) Marshal.PtrToStructure(Buffer, typeof(System.Guid))));
			result = "";
			if (Unit.__n5c13c701d68c16d38d30a747(GUIDStr, "{00000000-0000-0000-0000-000000000000}") != 0)
				result = "{guid " + GUIDStr + "}";
			return result;
		}
		
		/// <summary>
		/// Turns "M/D/Y" or "M/D/Y H:M[:S][ AM| PM]" into "&lt;date number&gt; &lt;time number&gt;"
		/// timestamp text. If any step throws, including EncodeDate rejecting a missing month or
		/// day left at 0, the result is "".
		/// </summary>
		protected internal String ProcessDTDefault(String S)
		{
			int i = 0;
			int j = 0;
			int M = 0;
			int D = 0;
			int H = 0;
			int Min = 0;
			int Sec = 0;
			int MSec = 0;
			String result;
			result = "";
			if (Unit.__n5c13c701d68c16d38d30a747(S, "") != 0)
			{
				try
				{
					j = 0;
					i = Unit.Pos("/", S);
					M = 0;
					if (i > 0)
					{
						M = SysUtils.Unit.StrToInt(Unit.__n96faef23f3f411bd0cf79c45(S, 1, i - 1));
						Unit.__n69a0037439630d3c9fbaef53(ref S, 1, i);
					}
					D = 0;
					i = Unit.Pos("/", S);
					if (i > 0)
					{
						D = SysUtils.Unit.StrToInt(Unit.__n96faef23f3f411bd0cf79c45(S, 1, i - 1));
						Unit.__n69a0037439630d3c9fbaef53(ref S, 1, i);
					}
					i = Unit.Pos(" ", S);
					TDateTime Date;
					TTimeStamp dt;
					// No space means date only. For example, "3/15/2020" encodes 2020-03-15, and
					// the time number comes out of the timestamp as 0.
					if (i == 0)
					{
						Date = SysUtils.Unit.EncodeDate((ushort) (j = SysUtils.Unit.StrToInt(S)), (ushort) M, (ushort) D);
						dt = SysUtils.Unit.DateTimeToTimeStamp(Date);
						S = SysUtils.Unit.IntToStr(dt.Date) + " " + SysUtils.Unit.IntToStr(dt.Time);
					}
					else
					{
						j = SysUtils.Unit.StrToInt(Unit.__n96faef23f3f411bd0cf79c45(S, 1, i - 1));
						Unit.__n69a0037439630d3c9fbaef53(ref S, 1, i);
						H = 0;
						i = Unit.Pos(":", S);
						if (i > 0)
						{
							H = SysUtils.Unit.StrToInt(Unit.__n96faef23f3f411bd0cf79c45(S, 1, i - 1));
							Unit.__n69a0037439630d3c9fbaef53(ref S, 1, i);
							// AM/PM is only checked once an hour colon has been found. "12 AM"
							// becomes hour 0, and PM adds 12 to any hour below 12, so "12 PM"
							// stays 12.
							i = Unit.Pos(" AM", S);
							if (i > 0)
							{
								if (H == 12)
									H = 0;
								Unit.__n69a0037439630d3c9fbaef53(ref S, i, 3);
							}
							i = Unit.Pos(" PM", S);
							if (i > 0)
							{
								if (H < 12)
									H += 12;
								Unit.__n69a0037439630d3c9fbaef53(ref S, i, 3);
							}
						}
						// Tracing "3/15/2020 2:30:15 PM": H becomes 14, leaving "30:15", so Min is
						// 30 and Sec is 15.
						Min = 0;
						i = Unit.Pos(":", S);
						if (i > 0)
						{
							Min = SysUtils.Unit.StrToInt(Unit.__n96faef23f3f411bd0cf79c45(S, 1, i - 1));
							Unit.__n69a0037439630d3c9fbaef53(ref S, 1, i);
						}
						else if (Unit.__n5c13c701d68c16d38d30a747(S, "") != 0)
						{
							// "H:M" without seconds: what is left is the minutes.
							Min = SysUtils.Unit.StrToInt(S);
							S = "";
						}
						Sec = 0;
						if (Unit.__n5c13c701d68c16d38d30a747(S, "") != 0)
							Sec = SysUtils.Unit.StrToInt(S);
						MSec = 0;
						// The time is encoded before the date, and its number is kept in S. For
						// 14:30:15 the timestamp time is 52215000 milliseconds.
						Date = SysUtils.Unit.EncodeTime((ushort) H, (ushort) Min, (ushort) Sec, (ushort) MSec);
						dt = SysUtils.Unit.DateTimeToTimeStamp(Date);
						S = SysUtils.Unit.IntToStr(dt.Time);
						Date = SysUtils.Unit.EncodeDate((ushort) j, (ushort) M, (ushort) D);
						dt = SysUtils.Unit.DateTimeToTimeStamp(Date);
						S = SysUtils.Unit.IntToStr(dt.Date) + " " + S;
					}
				}
				catch (Exception __e)
				{
                    Object E = __e is RuntimeWrappedException ? ((RuntimeWrappedException) __e).WrappedException : __e; 
				    {
                         Unit.__n27183e02080b4dd4d85181a9 = E;
						S = "";
						Unit.__n27183e02080b4dd4d85181a9 = (Exception) null;
				    }
				}
				// On failure S was cleared in the catch, so the partly parsed text is never
				// returned.
				result = S;
			}
			return result;
		}
	}
}
