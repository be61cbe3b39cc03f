// SQL Server stand-in (not SQL Server): writes the TDS tokens that System.Data.SqlClient reads back:
// login acknowledgement, environment changes, column metadata and rows, messages, return values and
// DONE tokens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    internal sealed class Column
    {
        public string Name;
        public TdsType Type;
    }

    internal sealed class TdsWriter
    {
        public const byte Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        public const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;

        // Latin1_General_CI_AS (LCID 0x0409, sort id 52), the collation that string columns and the login report.
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly MemoryStream ms = new MemoryStream();

        public byte[] ToArray() { return ms.ToArray(); }

        public void Byte(int b) { ms.WriteByte((byte)b); }
        public void Bytes(byte[] b) { ms.Write(b, 0, b.Length); }
        public void UInt16(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
        public void Int32(int v) { Bytes(BitConverter.GetBytes(v)); }
        public void Int64(long v) { Bytes(BitConverter.GetBytes(v)); }

        public void BVarChar(string s)
        {
            if (s.Length > 255) s = s.Substring(0, 255);
            Byte(s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        public void UsVarChar(string s)
        {
            if (s.Length > 65535) s = s.Substring(0, 65535);
            UInt16(s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        /// <summary>Writes a token whose body starts with its USHORT length.</summary>
        private void Sized(int token, Action<TdsWriter> body)
        {
            TdsWriter inner = new TdsWriter();
            body(inner);
            byte[] b = inner.ToArray();
            Byte(token);
            UInt16(b.Length);
            Bytes(b);
        }

        public void EnvChange(int type, string newValue, string oldValue)
        {
            Sized(0xE3, w => { w.Byte(type); w.BVarChar(newValue); w.BVarChar(oldValue); });
        }

        public void EnvChange(int type, byte[] newValue, byte[] oldValue)
        {
            Sized(0xE3, w => { w.Byte(type); w.Byte(newValue.Length); w.Bytes(newValue); w.Byte(oldValue.Length); w.Bytes(oldValue); });
        }

        public void LoginAck(string program)
        {
            Sized(0xAD, w =>
            {
                w.Byte(1);                               // T-SQL
                w.Bytes(new byte[] { 0x74, 0, 0, 4 });   // TDS 7.4
                w.BVarChar(program);
                // Always reports the same fixed program version, whereas SQL Server reports its
                // own build here.
                w.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
            });
        }

        /// <summary>An ERROR token (class 11 and above raise SqlException) or an INFO token (PRINT, InfoMessage).</summary>
        public void Message(bool error, int number, int cls, string text)
        {
            // State is always 1, the procedure name is always empty and the line number is always
            // 1, whereas SQL Server fills these with the raised state and the procedure and line
            // that caused the message.
            Sized(error ? 0xAA : 0xAB, w =>
            {
                w.Int32(number);
                w.Byte(1);
                w.Byte(cls);
                w.UsVarChar(text);
                w.BVarChar(Program.ServerName);
                w.BVarChar("");
                w.Int32(1);
            });
        }

        public void DoneToken(byte token, ushort status, ushort command, long count)
        {
            Byte(token);
            UInt16(status);
            UInt16(command);
            Int64(count);
        }

        public void ReturnStatus(int value)
        {
            Byte(0x79);
            Int32(value);
        }

        public void ReturnValue(int ordinal, string name, TdsType type, object value)
        {
            Byte(0xAC);
            UInt16(ordinal);
            BVarChar(name);
            Byte(1);
            Int32(0);
            UInt16(1);
            TypeInfo(type);
            Value(type, value);
        }

        public void ColumnMetadata(IList<Column> columns)
        {
            Byte(0x81);
            UInt16(columns.Count);
            foreach (Column c in columns)
            {
                Int32(0);   // user type
                UInt16(0x0009);  // nullable, updatable unknown (as SQL Server says of a plain select; 0 would make the columns read-only)
                TypeInfo(c.Type);
                BVarChar(c.Name);
            }
        }

        public void Row(IList<Column> columns, object[] values)
        {
            Byte(0xD1);
            for (int i = 0; i < columns.Count; i++) Value(columns[i].Type, values[i]);
        }

        /// <summary>TYPE_INFO of the types the stand-in sends (int, bit, float, datetime, decimal, varbinary(max), and
        /// strings as nvarchar(max)).</summary>
        public void TypeInfo(TdsType t)
        {
            Byte(t.Type);
            if (t.Type == TdsType.NVarChar)
            {
                UInt16(0xFFFF);
                Bytes(Collation);
            }
            else if (t.Type == TdsType.BigVarBinary) UInt16(0xFFFF);
            else if (t.Type == TdsType.DecimalN || t.Type == TdsType.NumericN)
            {
                // Always declares the 17-byte maximum length whatever the precision, whereas SQL
                // Server sends 5, 9, 13 or 17 bytes according to precision. Value writes its
                // decimals with the same 17-byte length.
                Byte(17);
                Byte(t.Precision);
                Byte(t.Scale);
            }
            else Byte(t.Length);
        }

        public void Value(TdsType t, object v)
        {
            // A null goes out in the same form whatever the column's nullable flag, as column
            // metadata here always marks columns nullable.
            if (v == null || v is DBNull)
            {
                if (t.Type == TdsType.NVarChar || t.Type == TdsType.BigVarBinary) Int64(-1);
                else Byte(0);
                return;
            }
            switch (t.Type)
            {
                case TdsType.IntN:
                    Byte(t.Length);
                    if (t.Length == 1) Byte(Convert.ToByte(v));
                    else if (t.Length == 2) UInt16(Convert.ToInt16(v));
                    else if (t.Length == 4) Int32(Convert.ToInt32(v));
                    else Int64(Convert.ToInt64(v));
                    break;
                case TdsType.FltN:
                    Byte(t.Length);
                    if (t.Length == 4) Bytes(BitConverter.GetBytes(Convert.ToSingle(v)));
                    else Bytes(BitConverter.GetBytes(Convert.ToDouble(v)));
                    break;
                case TdsType.DateTimeN:
                    {
                        // days since 1900-01-01 and the time of day in 1/300 seconds
                        DateTime d = Convert.ToDateTime(v, CultureInfo.InvariantCulture);
                        long ticks = (long)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3);
                        int days = (d.Date - new DateTime(1900, 1, 1)).Days;
                        if (ticks >= 300L * 86400) { days++; ticks = 0; }
                        Byte(8);
                        Int32(days);
                        Int32((int)ticks);
                        break;
                    }
                case TdsType.DecimalN: case TdsType.NumericN:
                    {
                        decimal d = Convert.ToDecimal(v, CultureInfo.InvariantCulture);
                        for (int i = 0; i < t.Scale; i++) d *= 10;
                        int[] bits = decimal.GetBits(decimal.Truncate(Math.Abs(d)));
                        Byte(17);
                        Byte(d < 0 ? 0 : 1);
                        Int32(bits[0]);
                        Int32(bits[1]);
                        Int32(bits[2]);
                        Int32(0);
                        break;
                    }
                case TdsType.BigVarBinary:
                    {
                        byte[] blob = (byte[])v;
                        Int64(blob.Length);
                        if (blob.Length > 0)
                        {
                            Int32(blob.Length);
                            Bytes(blob);
                        }
                        Int32(0);
                        break;
                    }
                case TdsType.BitN:
                    Byte(1);
                    Byte(Convert.ToBoolean(v) ? 1 : 0);
                    break;
                default:
                    byte[] b = Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
                    Int64(b.Length);
                    if (b.Length > 0)
                    {
                        Int32(b.Length);
                        Bytes(b);
                    }
                    Int32(0);
                    break;
            }
        }
    }
}
