// SQL Server stand-in (not SQL Server): reads the client's TDS messages (login fields, RPC parameters
// with their TYPE_INFO and values) as System.Data.SqlClient writes them.
using System;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>A TDS type as it stands in TYPE_INFO: the type byte and its length, precision and scale.</summary>
    internal sealed class TdsType
    {
        public const byte Guid = 0x24, IntN = 0x26, Date = 0x28, Time = 0x29, DateTime2 = 0x2A, DateTimeOffset = 0x2B,
            DecimalN = 0x6A, NumericN = 0x6C, BitN = 0x68, FltN = 0x6D, MoneyN = 0x6E, DateTimeN = 0x6F,
            Image = 0x22, Text = 0x23, NText = 0x63, VarBinary = 0xA5, VarChar = 0xA7, Binary = 0xAD, Char = 0xAF,
            NVarChar = 0xE7, NChar = 0xEF, Xml = 0xF1;

        public byte Type;
        public int Length;
        public byte Precision, Scale;
        public bool Plp;

        public TdsType(byte type, int length = 0, byte precision = 0, byte scale = 0)
        {
            Type = type;
            Length = length;
            Precision = precision;
            Scale = scale;
        }
    }

    internal sealed class TdsReader
    {
        private static readonly Encoding Ansi = Encoding.GetEncoding(1252);
        private readonly byte[] data;
        private int pos;

        public TdsReader(byte[] data, int pos)
        {
            this.data = data;
            this.pos = pos;
        }

        public bool AtEnd { get { return pos >= data.Length; } }

        public byte Byte() { return data[pos++]; }
        public ushort UInt16() { pos += 2; return BitConverter.ToUInt16(data, pos - 2); }
        public int Int32() { pos += 4; return BitConverter.ToInt32(data, pos - 4); }
        public ulong UInt64() { pos += 8; return BitConverter.ToUInt64(data, pos - 8); }

        public byte[] Bytes(int count)
        {
            byte[] b = new byte[count];
            Buffer.BlockCopy(data, pos, b, 0, count);
            pos += count;
            return b;
        }

        public string Unicode(int chars) { return Encoding.Unicode.GetString(Bytes(chars * 2)); }
        public string BVarChar() { return Unicode(Byte()); }
        public string UsVarChar() { return Unicode(UInt16()); }

        public TdsType TypeInfo()
        {
            TdsType t = new TdsType(Byte());
            switch (t.Type)
            {
                case TdsType.IntN: case TdsType.BitN: case TdsType.FltN: case TdsType.MoneyN:
                case TdsType.DateTimeN: case TdsType.Guid:
                    t.Length = Byte();
                    break;
                case TdsType.DecimalN: case TdsType.NumericN:
                    t.Length = Byte();
                    t.Precision = Byte();
                    t.Scale = Byte();
                    break;
                case TdsType.Date:
                    break;
                case TdsType.Time: case TdsType.DateTime2: case TdsType.DateTimeOffset:
                    t.Scale = Byte();
                    break;
                case TdsType.NVarChar: case TdsType.NChar: case TdsType.VarChar: case TdsType.Char:
                    t.Length = UInt16();
                    Bytes(5); // collation
                    t.Plp = t.Length == 0xFFFF;
                    break;
                case TdsType.VarBinary: case TdsType.Binary:
                    t.Length = UInt16();
                    t.Plp = t.Length == 0xFFFF;
                    break;
                case TdsType.Text: case TdsType.NText:
                    t.Length = Int32();
                    Bytes(5);
                    break;
                case TdsType.Image:
                    t.Length = Int32();
                    break;
                case TdsType.Xml:
                    if (Byte() != 0)
                    {
                        BVarChar();
                        BVarChar();
                        UsVarChar();
                    }
                    t.Plp = true;
                    break;
                default:
                    throw new NotSupportedException(String.Format("The SQL Server stand-in does not take parameters of TDS type 0x{0:X2}.", t.Type));
            }
            return t;
        }

        /// <summary>Reads one value of type t; DBNull for NULL.</summary>
        public object Value(TdsType t)
        {
            byte[] raw;
            if (t.Plp)
            {
                ulong total = UInt64();
                if (total == ulong.MaxValue) return DBNull.Value;
                var all = new System.IO.MemoryStream();
                for (int chunk = Int32(); chunk != 0; chunk = Int32())
                {
                    all.Write(data, pos, chunk);
                    pos += chunk;
                }
                raw = all.ToArray();
            }
            else
            {
                switch (t.Type)
                {
                    case TdsType.Text: case TdsType.NText: case TdsType.Image:
                        int n = Int32();
                        if (n == -1) return DBNull.Value;
                        raw = Bytes(n);
                        break;
                    case TdsType.NVarChar: case TdsType.NChar: case TdsType.VarChar: case TdsType.Char:
                    case TdsType.VarBinary: case TdsType.Binary:
                        ushort len = UInt16();
                        if (len == 0xFFFF) return DBNull.Value;
                        raw = Bytes(len);
                        break;
                    default:
                        byte size = Byte();
                        if (size == 0) return DBNull.Value;
                        raw = Bytes(size);
                        break;
                }
            }

            switch (t.Type)
            {
                case TdsType.IntN:
                    switch (raw.Length)
                    {
                        case 1: return raw[0];
                        case 2: return BitConverter.ToInt16(raw, 0);
                        case 4: return BitConverter.ToInt32(raw, 0);
                        default: return BitConverter.ToInt64(raw, 0);
                    }
                case TdsType.BitN:
                    return raw[0] != 0;
                case TdsType.FltN:
                    return raw.Length == 4 ? (object)BitConverter.ToSingle(raw, 0) : BitConverter.ToDouble(raw, 0);
                case TdsType.MoneyN:
                    long money = raw.Length == 4 ? BitConverter.ToInt32(raw, 0)
                        : ((long)BitConverter.ToInt32(raw, 0) << 32) | BitConverter.ToUInt32(raw, 4);
                    return money / 10000m;
                case TdsType.DateTimeN:
                    if (raw.Length == 4)
                        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(raw, 0)).AddMinutes(BitConverter.ToUInt16(raw, 2));
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(raw, 0))
                        .AddTicks((long)Math.Round(BitConverter.ToUInt32(raw, 4) * (TimeSpan.TicksPerSecond / 300.0)));
                case TdsType.DecimalN: case TdsType.NumericN:
                    int lo = BitConverter.ToInt32(raw, 1);
                    int mid = raw.Length > 5 ? BitConverter.ToInt32(raw, 5) : 0;
                    int hi = raw.Length > 9 ? BitConverter.ToInt32(raw, 9) : 0;
                    if (raw.Length > 13 && BitConverter.ToInt32(raw, 13) != 0)
                        throw new OverflowException("The SQL Server stand-in takes decimals of up to 28 digits.");
                    return new decimal(lo, mid, hi, raw[0] == 0, t.Scale);
                case TdsType.Guid:
                    return new Guid(raw);
                case TdsType.Date:
                    return DateOf(raw, 0);
                case TdsType.Time:
                    return new TimeSpan(TimeOf(raw, raw.Length, t.Scale));
                case TdsType.DateTime2:
                    return DateOf(raw, raw.Length - 3).AddTicks(TimeOf(raw, raw.Length - 3, t.Scale));
                case TdsType.DateTimeOffset:
                    // The value is sent in UTC; MariaDB has no zone, so the local clock time is handed on.
                    short offset = BitConverter.ToInt16(raw, raw.Length - 2);
                    return DateOf(raw, raw.Length - 5).AddTicks(TimeOf(raw, raw.Length - 5, t.Scale)).AddMinutes(offset);
                case TdsType.NVarChar: case TdsType.NChar: case TdsType.NText:
                    return Encoding.Unicode.GetString(raw);
                case TdsType.Xml:
                    return Encoding.Unicode.GetString(raw).TrimStart('\uFEFF');
                case TdsType.VarChar: case TdsType.Char: case TdsType.Text:
                    return Ansi.GetString(raw);
                default:
                    return raw;
            }
        }

        private static DateTime DateOf(byte[] raw, int at)
        {
            return new DateTime(1, 1, 1).AddDays(raw[at] | raw[at + 1] << 8 | raw[at + 2] << 16);
        }

        private static long TimeOf(byte[] raw, int length, byte scale)
        {
            long units = 0;
            for (int i = length - 1; i >= 0; i--) units = (units << 8) | raw[i];
            for (int s = scale; s < 7; s++) units *= 10;
            return units;
        }
    }
}
