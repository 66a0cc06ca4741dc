// Stand-in for SQL Server: the TDS packets, the data types of parameters, columns and output values, and
// the tokens that the stand-in sends back. Only what System.Data.SqlClient sends or reads is written here.
using System.Numerics;
using System.Text;

namespace SqlServer
{
    /// <summary>Reads whole TDS messages (one or more packets up to end-of-message) and sends replies.</summary>
    public class TdsConnection
    {
        /// <summary>
        /// Replies always go out in packets of at most 4096 bytes, and login announces no
        /// packet-size change. SQL Server uses the size negotiated in LOGIN7.
        /// </summary>
        private const int PacketSize = 4096;
        private readonly Stream _Stream;

        public TdsConnection(Stream stream)
        {
            _Stream = stream;
        }

        /// <summary>Returns the message's packet type and its data, or null when the client has gone.</summary>
        public (byte Type, byte[] Data)? Read()
        {
            MemoryStream data = new MemoryStream();
            byte[] header = new byte[8];
            do
            {
                if (!ReadExactly(header))
                    return null;
                byte[] body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadExactly(body))
                    return null;
                data.Write(body);
            }
            while ((header[1] & 0x01) == 0);
            return (header[0], data.ToArray());
        }

        /// <summary>Sends data as one message of type 0x04 (tabular result), split into packets.</summary>
        public void Send(byte[] data)
        {
            byte packetId = 1;
            for (int offset = 0; offset == 0 || offset < data.Length; offset += PacketSize - 8)
            {
                int length = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + length >= data.Length;
                byte[] packet = new byte[length + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(last ? 0x01 : 0x00);
                packet[2] = (byte)((length + 8) >> 8);
                packet[3] = (byte)(length + 8);
                packet[6] = packetId++;
                Array.Copy(data, offset, packet, 8, length);
                _Stream.Write(packet);
            }
            _Stream.Flush();
        }

        private bool ReadExactly(byte[] buffer)
        {
            for (int read = 0, count; read < buffer.Length; read += count)
                if ((count = _Stream.Read(buffer, read, buffer.Length - read)) == 0)
                    return false;
            return true;
        }
    }

    /// <summary>Reads little-endian values from a message's data.</summary>
    public class TdsReader
    {
        private readonly byte[] _Data;
        public int Position;

        public TdsReader(byte[] data)
        {
            _Data = data;
        }

        public bool More => Position < _Data.Length;
        public byte Byte() => _Data[Position++];
        public ushort UShort() => BitConverter.ToUInt16(Bytes(2));
        public int Int() => BitConverter.ToInt32(Bytes(4));
        public ulong ULong() => BitConverter.ToUInt64(Bytes(8));
        public string Unicode(int characters) => Encoding.Unicode.GetString(Bytes(characters * 2));

        public byte[] Bytes(int count)
        {
            byte[] bytes = _Data.AsSpan(Position, count).ToArray();
            Position += count;
            return bytes;
        }

        /// <summary>A string that LOGIN7 gives as an offset and a length in characters at the given place.</summary>
        public string LoginString(int place) => Encoding.Unicode.GetString(LoginBytes(place));

        public byte[] LoginBytes(int place) => _Data.AsSpan(BitConverter.ToUInt16(_Data, place), BitConverter.ToUInt16(_Data, place + 2) * 2).ToArray();
    }

    /// <summary>Writes the tokens of a reply.</summary>
    public class TdsWriter : BinaryWriter
    {
        public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;

        public TdsWriter() : base(new MemoryStream(), Encoding.Unicode)
        {
        }

        public byte[] ToArray() => ((MemoryStream)OutStream).ToArray();

        /// <summary>B_VARCHAR: a length in characters in one byte, then UCS-2.</summary>
        public void BVarChar(string text)
        {
            Write((byte)text.Length);
            Write(Encoding.Unicode.GetBytes(text));
        }

        /// <summary>A token whose body is preceded by its length in two bytes.</summary>
        public void Token(byte token, Action<TdsWriter> body)
        {
            TdsWriter inner = new TdsWriter();
            body(inner);
            byte[] bytes = inner.ToArray();
            Write(token);
            Write((ushort)bytes.Length);
            Write(bytes);
        }

        public void Done(byte token, ushort status, ushort command, long count)
        {
            Write(token);
            Write(status);
            Write(command);
            Write(count);
        }

        public void Error(int number, string message, string procedure)
        {
            Token(0xAA, w =>
            {
                w.Write(number);
                w.Write((byte)1);
                w.Write((byte)16);
                w.Write((ushort)message.Length);
                w.Write(Encoding.Unicode.GetBytes(message));
                w.BVarChar("");
                w.BVarChar(procedure);
                w.Write(1);
            });
        }
    }

    /// <summary>TYPE_INFO of a parameter, a column or an output value, and the values written in that type.</summary>
    public class TdsType
    {
        public const byte Image = 0x22, Text = 0x23, IntN = 0x26, NText = 0x63, BitN = 0x68, DecimalN = 0x6A, NumericN = 0x6C,
            FloatN = 0x6D, DateTimeN = 0x6F, VarBinary = 0xA5, VarChar = 0xA7, Binary = 0xAD, Char = 0xAF, NVarChar = 0xE7, NChar = 0xEF;
        public const int Max = 0xFFFF;

        /// <summary>SQL_Latin1_General_CP1_CI_AS: the collation that the login announces and that char values use.</summary>
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly Encoding CodePage = Encoding.GetEncoding(1252);
        private static readonly DateTime Epoch = new DateTime(1900, 1, 1);

        public byte Type;
        public int MaxLength;
        public byte Precision;
        public byte Scale;

        private bool IsLong => Type == Image || Type == Text || Type == NText;
        private bool IsFixed => Type == IntN || Type == BitN || Type == FloatN || Type == DateTimeN || IsDecimal;
        private bool IsDecimal => Type == DecimalN || Type == NumericN;
        private bool HasCollation => Type == Char || Type == VarChar || Type == Text || IsUnicode;
        private bool IsUnicode => Type == NChar || Type == NVarChar || Type == NText;

        /// <summary>
        /// Any type code not listed among the constants, such as uniqueidentifier, money or
        /// datetime2, throws NotSupportedException, and the RPC is answered with error 50000. SQL
        /// Server accepts these types.
        /// </summary>
        public static TdsType Read(TdsReader reader)
        {
            TdsType type = new TdsType { Type = reader.Byte() };
            if (type.IsFixed)
                type.MaxLength = reader.Byte();
            else if (type.IsLong)
                type.MaxLength = reader.Int();
            else if (type.Type == VarBinary || type.Type == Binary || type.HasCollation)
                type.MaxLength = reader.UShort();
            else
                throw new NotSupportedException($"The SQL Server stand-in does not take data type 0x{type.Type:X2}.");
            if (type.IsDecimal)
            {
                type.Precision = reader.Byte();
                type.Scale = reader.Byte();
            }
            // The client's collation bytes are skipped. ReadValue then decodes every non-Unicode
            // character value with code page 1252, whatever collation was sent.
            if (type.HasCollation)
                reader.Bytes(5);
            return type;
        }

        /// <summary>The type in which a MariaDB result column of this .NET type is sent.</summary>
        public static TdsType For(Type type, int scale)
        {
            if (type == typeof(int) || type == typeof(ushort))
                return new TdsType { Type = IntN, MaxLength = 4 };
            if (type == typeof(long) || type == typeof(uint))
                return new TdsType { Type = IntN, MaxLength = 8 };
            if (type == typeof(short) || type == typeof(sbyte))
                return new TdsType { Type = IntN, MaxLength = 2 };
            if (type == typeof(byte))
                return new TdsType { Type = IntN, MaxLength = 1 };
            if (type == typeof(bool))
                return new TdsType { Type = BitN, MaxLength = 1 };
            if (type == typeof(decimal) || type == typeof(ulong))
                return new TdsType { Type = DecimalN, MaxLength = 17, Precision = 38, Scale = (byte)scale };
            if (type == typeof(double) || type == typeof(float))
                return new TdsType { Type = FloatN, MaxLength = type == typeof(double) ? 8 : 4 };
            if (type == typeof(DateTime))
                return new TdsType { Type = DateTimeN, MaxLength = 8 };
            if (type == typeof(byte[]))
                return new TdsType { Type = VarBinary, MaxLength = Max };
            // Types not matched above, such as strings and time spans, go out as nvarchar(max),
            // and WriteValue sends their invariant-culture text. SQL Server keeps each column's
            // own type.
            return new TdsType { Type = NVarChar, MaxLength = Max };
        }

        public void Write(TdsWriter writer)
        {
            writer.Write(Type);
            if (IsFixed)
                writer.Write((byte)MaxLength);
            else if (IsLong)
                writer.Write(MaxLength);
            else
                writer.Write((ushort)MaxLength);
            if (IsDecimal)
            {
                writer.Write(Precision);
                writer.Write(Scale);
            }
            if (HasCollation)
                writer.Write(Collation);
        }

        public object ReadValue(TdsReader reader)
        {
            if (IsFixed)
            {
                int length = reader.Byte();
                if (length == 0)
                    return null;
                switch (Type)
                {
                    case IntN:
                        return length == 1 ? reader.Byte() : length == 2 ? (short)reader.UShort() : length == 4 ? reader.Int() : (object)(long)reader.ULong();
                    case BitN:
                        return reader.Byte() != 0;
                    case FloatN:
                        return length == 4 ? BitConverter.ToSingle(reader.Bytes(4)) : (object)BitConverter.ToDouble(reader.Bytes(8));
                    case DateTimeN:
                        if (length == 4)
                            return Epoch.AddDays(reader.UShort()).AddMinutes(reader.UShort());
                        return Epoch.AddDays(reader.Int()).AddMilliseconds(Math.Round((uint)reader.Int() * 10 / 3.0));
                    default:
                        bool positive = reader.Byte() == 1;
                        decimal magnitude = (decimal)new BigInteger(reader.Bytes(length - 1), isUnsigned: true) / (decimal)BigInteger.Pow(10, Scale);
                        return positive ? magnitude : -magnitude;
                }
            }
            byte[] bytes;
            if (IsLong)
            {
                int length = reader.Int();
                bytes = length == -1 ? null : reader.Bytes(length);
            }
            else if (MaxLength == Max)
                bytes = ReadPartiallyLengthPrefixed(reader);
            else
            {
                int length = reader.UShort();
                bytes = length == Max ? null : reader.Bytes(length);
            }
            if (bytes == null || !HasCollation)
                return bytes;
            return (IsUnicode ? Encoding.Unicode : CodePage).GetString(bytes);
        }

        public void WriteValue(TdsWriter writer, object value)
        {
            bool isNull = value == null || value is DBNull;
            if (IsFixed)
            {
                writer.Write((byte)(isNull ? 0 : MaxLength));
                if (!isNull)
                    WriteFixed(writer, value);
                return;
            }
            byte[] bytes = isNull ? null : !HasCollation ? (byte[])value
                : (IsUnicode ? Encoding.Unicode : CodePage).GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
            if (IsLong)
                writer.Write(isNull ? -1 : bytes.Length);
            else if (MaxLength != Max)
                writer.Write((ushort)(isNull ? Max : bytes.Length));
            else
            {
                writer.Write(isNull ? ulong.MaxValue : (ulong)bytes.Length);
                if (isNull)
                    return;
                if (bytes.Length > 0)
                    writer.Write(bytes.Length);
                writer.Write(bytes);
                writer.Write(0);
                return;
            }
            if (!isNull)
                writer.Write(bytes);
        }

        private void WriteFixed(TdsWriter writer, object value)
        {
            switch (Type)
            {
                case IntN:
                    long number = Convert.ToInt64(value);
                    if (MaxLength == 1) writer.Write((byte)number);
                    else if (MaxLength == 2) writer.Write((short)number);
                    else if (MaxLength == 4) writer.Write((int)number);
                    else writer.Write(number);
                    break;
                case BitN:
                    writer.Write(Convert.ToBoolean(value));
                    break;
                case FloatN:
                    if (MaxLength == 4) writer.Write(Convert.ToSingle(value));
                    else writer.Write(Convert.ToDouble(value));
                    break;
                case DateTimeN:
                    TimeSpan sinceEpoch = Convert.ToDateTime(value) - Epoch;
                    if (MaxLength == 4)
                    {
                        writer.Write((ushort)sinceEpoch.Days);
                        writer.Write((ushort)Math.Round(sinceEpoch.TotalMinutes - sinceEpoch.Days * 1440));
                        break;
                    }
                    long ticks = (long)Math.Round(sinceEpoch.Ticks * 3 / (double)TimeSpan.TicksPerMillisecond / 10);
                    writer.Write((int)(ticks / 25920000));
                    writer.Write((uint)(ticks % 25920000));
                    break;
                default:
                    decimal scaled = Math.Round(Convert.ToDecimal(value) * (decimal)BigInteger.Pow(10, Scale));
                    writer.Write((byte)(scaled < 0 ? 0 : 1));
                    byte[] magnitude = new byte[MaxLength - 1];
                    new BigInteger(Math.Abs(scaled)).TryWriteBytes(magnitude, out _, isUnsigned: true);
                    writer.Write(magnitude);
                    break;
            }
        }

        private static byte[] ReadPartiallyLengthPrefixed(TdsReader reader)
        {
            if (reader.ULong() == ulong.MaxValue)
                return null;
            MemoryStream bytes = new MemoryStream();
            for (int chunk = reader.Int(); chunk > 0; chunk = reader.Int())
                bytes.Write(reader.Bytes(chunk));
            return bytes.ToArray();
        }
    }
}
