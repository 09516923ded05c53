using System;
using System.Text;

namespace LanteRia.LibXMS2
    {
    /// <summary>
    /// Conversions shared by the packet classes: BCD, semi-octet addresses, timestamps, validity periods and data coding schemes.
    /// </summary>
    public static class Utility
        {
        // semi-octet values of the digits of an address; F pads an odd count
        private const String Digits = "0123456789*#abc";

        public static Byte BcdToDecimal(Byte bcd)
            {
            Int32 low = bcd & 0x0F;
            return (Byte)(((bcd >> 4) & 0x0F) * 10 + (low > 9 ? 0 : low));
            }

        public static Byte DecimalToBcd(Byte value)
            {
            return (Byte)(((value / 10) << 4) | (value % 10));
            }

        /// <summary>
        /// Swaps the two nibbles of each of count bytes, starting at index.
        /// </summary>
        public static void Swap(Byte[] bytes, Int32 index, Int32 count)
            {
            for (Int32 i = index; i < index + count; i++)
                bytes[i] = (Byte)((bytes[i] << 4) | (bytes[i] >> 4));
            }

        /// <summary>
        /// Reads an address whose semi-octets are already in reading order.
        /// </summary>
        /// <param name="toa">type of address</param>
        /// <param name="length">length field of the address</param>
        /// <param name="octets">1 when length counts octets including the type byte (service centre), 0 when it counts semi-octets</param>
        /// <param name="bytes">the address</param>
        public static String BytesToPhone(Byte toa, Byte length, Byte octets, Byte[] bytes)
            {
            if (bytes == null) return null;

            Int32 semi = octets != 0 ? (length - 1) * 2 : length;
            semi = Math.Min(semi, bytes.Length * 2);

            if (toa == (Byte)AddressType.GSM)
                {
                Byte[] packed = (Byte[])bytes.Clone();
                Swap(packed, 0, packed.Length);
                String text = GsmEncoding.GSM.GetString(packed);
                return GsmHelper.Unescape(text.Substring(0, Math.Min(text.Length, semi * 4 / 7)));
                }

            StringBuilder phone = new StringBuilder();
            if (toa == (Byte)AddressType.International) phone.Append('+');
            for (Int32 i = 0; i < semi; i++)
                {
                Int32 digit = (i % 2 == 0) ? bytes[i / 2] >> 4 : bytes[i / 2] & 0x0F;
                if (digit == 0x0F) break;
                phone.Append(Digits[digit]);
                }
            return phone.ToString();
            }

        /// <summary>
        /// Writes an address as semi-octets in reading order (alphanumeric addresses as packed GSM septets).
        /// </summary>
        /// <param name="swap">nonzero gives the semi-octets swapped, as a PDU carries them</param>
        public static Byte[] PhoneToBytes(String phone, Byte toa, Byte swap)
            {
            Byte[] bytes;

            if (toa == (Byte)AddressType.GSM)
                {
                bytes = GsmEncoding.GSM.GetBytes(phone);
                if (swap == 0) Swap(bytes, 0, bytes.Length);
                return bytes;
                }

            phone = phone.TrimStart('+');
            bytes = new Byte[(phone.Length + 1) / 2];
            for (Int32 i = 0; i < bytes.Length * 2; i++)
                {
                Int32 digit = i < phone.Length ? Digits.IndexOf(Char.ToLower(phone[i])) : 0x0F;
                if (digit < 0) digit = 0x0F;
                bytes[i / 2] |= (Byte)(i % 2 == 0 ? digit << 4 : digit);
                }
            if (swap != 0) Swap(bytes, 0, bytes.Length);
            return bytes;
            }

        /// <summary>
        /// Reads the size octets after s, swapped into reading order. Leaves s on the last of them.
        /// </summary>
        internal static Byte[] ReadSemiOctets(Byte[] bytes, ref Int32 s, Int32 size)
            {
            Byte[] octets = new Byte[size];
            Array.Copy(bytes, ++s, octets, 0, size);
            s += size - 1;
            Swap(octets, 0, size);
            return octets;
            }

        /// <summary>
        /// Reads an address field from the byte after s: its type, then size octets in reading order. Leaves s on the field's last byte.
        /// </summary>
        internal static Byte[] ReadAddress(Byte[] bytes, ref Int32 s, Int32 size, out Byte toa)
            {
            toa = bytes[++s];
            return ReadSemiOctets(bytes, ref s, size);
            }

        /// <summary>
        /// Number of semi-octets that an address takes, the value of its length field.
        /// </summary>
        internal static Byte PhoneLength(String phone, Byte toa)
            {
            if (toa == (Byte)AddressType.GSM)
                return (Byte)((GsmHelper.Escape(phone).Length * 7 + 3) / 4);
            return (Byte)phone.TrimStart('+').Length;
            }

        /// <summary>
        /// Time zone in quarters of an hour as BCD, the sign in the top bit.
        /// </summary>
        public static Byte UtcToQuartersBcd(TimeSpan offset)
            {
            Int32 quarters = (Int32)(offset.TotalMinutes / 15);
            Byte bcd = DecimalToBcd((Byte)Math.Abs(quarters));
            return quarters < 0 ? (Byte)(bcd | 0x80) : bcd;
            }

        public static TimeSpan QuartersBcdToUtc(Byte quarters)
            {
            TimeSpan offset = TimeSpan.FromMinutes(BcdToDecimal((Byte)(quarters & 0x7F)) * 15);
            return (quarters & 0x80) != 0 ? offset.Negate() : offset;
            }

        /// <summary>
        /// Reads year, month, day, hour, minute, second (BCD, in reading order); the seventh byte, the zone, is not applied.
        /// </summary>
        public static DateTime BytesToTimestamp(Byte[] bytes)
            {
            return new DateTime(2000 + BcdToDecimal(bytes[0]), BcdToDecimal(bytes[1]), BcdToDecimal(bytes[2]),
                BcdToDecimal(bytes[3]), BcdToDecimal(bytes[4]), BcdToDecimal(bytes[5]));
            }

        public static Byte[] TimestampToBytes(DateTime time)
            {
            TimeSpan zone = time.Kind == DateTimeKind.Utc ? TimeSpan.Zero : TimeZoneInfo.Local.GetUtcOffset(time);
            return new Byte[] { DecimalToBcd((Byte)(time.Year % 100)), DecimalToBcd((Byte)time.Month), DecimalToBcd((Byte)time.Day),
                DecimalToBcd((Byte)time.Hour), DecimalToBcd((Byte)time.Minute), DecimalToBcd((Byte)time.Second), UtcToQuartersBcd(zone) };
            }

        /// <summary>
        /// Alphabet of a data coding scheme.
        /// </summary>
        public static EncodingType GetEncoding(Byte dcs)
            {
            switch (dcs & 0xF0)
                {
                case 0xF0:
                    return (dcs & 0x04) != 0 ? EncodingType.OCTET : EncodingType.GSM;
                case 0xE0:
                    return EncodingType.UCS2;
                case 0xC0:
                case 0xD0:
                    return EncodingType.GSM;
                default:
                    if ((dcs & 0x80) != 0) return EncodingType.Reserved;
                    return (EncodingType)((dcs >> 2) & 0x03);
                }
            }

        public static MessageClass GetMessageClass(Byte dcs)
            {
            return (MessageClass)(dcs & 0x03);
            }

        /// <summary>
        /// Relative validity period.
        /// </summary>
        public static TimeSpan ByteToTimespan(Byte value)
            {
            if (value <= 143) return TimeSpan.FromMinutes((value + 1) * 5);
            if (value <= 167) return TimeSpan.FromMinutes(720 + (value - 143) * 30);
            if (value <= 196) return TimeSpan.FromDays(value - 166);
            return TimeSpan.FromDays((value - 192) * 7);
            }

        public static Byte TimespanToByte(TimeSpan period)
            {
            Int32 minutes = (Int32)period.TotalMinutes;
            if (minutes <= 720) return (Byte)Math.Max(0, minutes / 5 - 1);
            if (minutes <= 1440) return (Byte)((minutes - 720) / 30 + 143);
            if (period.TotalDays <= 30) return (Byte)((Int32)period.TotalDays + 166);
            return (Byte)Math.Min(255, (Int32)period.TotalDays / 7 + 192);
            }

        /// <summary>
        /// True when the text holds a character that the GSM alphabet lacks.
        /// </summary>
        public static Boolean IsStringUnicode(String text)
            {
            foreach (Char c in GsmHelper.Escape(text))
                {
                if (!GsmEncoding.IsGsm(c)) return true;
                }
            return false;
            }

        /// <summary>
        /// Name of the device in its reply to ATI: the first line that is neither the echoed command nor OK/ERROR.
        /// </summary>
        public static String GetProvider(String reply, String separator)
            {
            if (reply == null) return null;
            foreach (String line in reply.Split(new String[] { separator }, StringSplitOptions.RemoveEmptyEntries))
                {
                String l = line.Trim();
                if (l.Length == 0 || l.StartsWith("AT") || l == "OK" || l == "ERROR") continue;
                return l;
                }
            return null;
            }
        }
    }
