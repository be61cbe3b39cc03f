// SQL Server stand-in (not SQL Server): reads the client's TDS messages (login fields, RPC parameters
// with their TYPE_INFO and values) as System.Data.SqlClient writes them.
using System;
using System.Text;

namespace SqlServerStandIn
{
    /// <summary>A TDS type as it stands in TYPE_INFO: the type byte and its length.</summary>
    internal sealed class TdsType
    {
        public const byte IntN = 0x26, BitN = 0x68, NVarChar = 0xE7;
        public const byte FltN = 0x6D, DateTimeN = 0x6F, DecimalN = 0x6A, NumericN = 0x6C, BigVarChar = 0xA7, BigVarBinary = 0xA5;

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

        /// <summary>TYPE_INFO of a parameter: the types that the callers send (int, bit, float, datetime, decimal,
        /// nvarchar, varchar, varbinary).</summary>
        public TdsType TypeInfo()
        {
            TdsType t = new TdsType(Byte());
            switch (t.Type)
            {
                case TdsType.IntN: case TdsType.BitN: case TdsType.FltN: case TdsType.DateTimeN:
                    t.Length = Byte();
                    break;
                case TdsType.DecimalN: case TdsType.NumericN:
                    t.Length = Byte();
                    t.Precision = Byte();
                    t.Scale = Byte();
                    break;
                case TdsType.NVarChar: case TdsType.BigVarChar:
                    t.Length = UInt16();
                    Bytes(5); // collation
                    t.Plp = t.Length == 0xFFFF;
                    break;
                case TdsType.BigVarBinary:
                    t.Length = UInt16();
                    t.Plp = t.Length == 0xFFFF;
                    break;
                default:
                    // Any other TDS type throws here, while SQL Server also takes parameters of
                    // its other types, such as money, uniqueidentifier, date or datetime2.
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
            else if (t.Type == TdsType.NVarChar || t.Type == TdsType.BigVarChar || t.Type == TdsType.BigVarBinary)
            {
                ushort len = UInt16();
                if (len == 0xFFFF) return DBNull.Value;
                raw = Bytes(len);
            }
            else
            {
                byte size = Byte();
                if (size == 0) return DBNull.Value;
                raw = Bytes(size);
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
                case TdsType.DateTimeN:
                    // datetime: days since 1900-01-01 and 1/300 seconds; smalldatetime: days and minutes.
                    if (raw.Length == 4)
                        return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(raw, 0)).AddMinutes(BitConverter.ToUInt16(raw, 2));
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(raw, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(raw, 4) / 0.3));
                case TdsType.DecimalN: case TdsType.NumericN:
                    {
                        // A sign byte, then the unscaled value as a little-endian integer.
                        byte[] magnitude = new byte[16];
                        Buffer.BlockCopy(raw, 1, magnitude, 0, Math.Min(raw.Length - 1, 12));
                        decimal d = new decimal(BitConverter.ToInt32(magnitude, 0), BitConverter.ToInt32(magnitude, 4), BitConverter.ToInt32(magnitude, 8), raw[0] == 0, t.Scale);
                        return d;
                    }
                case TdsType.BigVarChar:
                    // Varchar bytes are decoded as Latin-1 whatever collation came with the
                    // TYPE_INFO, while SQL Server converts them by the code page of that
                    // collation.
                    return Encoding.GetEncoding(28591).GetString(raw);
                case TdsType.BigVarBinary:
                    return raw;
                default:
                    return Encoding.Unicode.GetString(raw);
            }
        }
    }
}
