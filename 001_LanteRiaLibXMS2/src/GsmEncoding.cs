/*
 * Converts text to GSM 7-bit septets packed into octets, and back. GetBytes escapes the text with
 * GsmHelper.Escape, looks up each septet's index in Alphabet and ORs its seven bits into the
 * output at bit 7×i. GetChars reads seven bits from the same positions and maps them back through
 * Alphabet. Both directions share this bit arithmetic, so a change to one needs the same change in
 * the other.
 */
using System;
using System.Text;

namespace LanteRia.LibXMS2
    {
    /// <summary>
    /// Encoding for the GSM 7-bit default alphabet, packed eight septets to seven octets.
    /// GetBytes escapes the extension characters itself; GetChars leaves the escapes for GsmHelper.Unescape.
    /// </summary>
    public class GsmEncoding : Encoding
        {
        // the default alphabet, indexed by septet value
        private const String Alphabet =
            "@£$¥èéùìòÇ\nØø\rÅåΔ_ΦΓΛΩΠΨΣΘΞ\u001bÆæßÉ !\"#¤%&'()*+,-./0123456789:;<=>?" +
            "¡ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÑÜ§¿abcdefghijklmnopqrstuvwxyzäöñüà";

        static GsmEncoding encoding;

        static GsmEncoding()
            {
            encoding = new GsmEncoding();
            }

        public GsmEncoding()
            {
            }

        public static GsmEncoding GSM
            {
            get
                {
                return encoding;
                }
            }

        internal static Boolean IsGsm(Char c)
            {
            return Alphabet.IndexOf(c) >= 0;
            }

        /// <summary>
        /// Number of octets that the given number of septets takes.
        /// </summary>
        public Int32 GetByteCount(Int32 septets)
            {
            // Rounds 7×septets bits up to whole octets: 8 septets are 56 bits, and (56+7)/8 = 7
            // octets; 1 septet takes 1 octet.
            return (septets * 7 + 7) / 8;
            }

        public override int GetByteCount(char[] chars, int index, int count)
            {
            return GetByteCount(GsmHelper.Escape(new String(chars, index, count)).Length);
            }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
            {
            String septets = GsmHelper.Escape(new String(chars, charIndex, charCount));
            Int32 n = GetByteCount(septets.Length);

            // The loop below only ORs bits in, so the target range has to start at zero.
            Array.Clear(bytes, byteIndex, n);
            for (Int32 i = 0; i < septets.Length; i++)
                {
                Int32 code = Alphabet.IndexOf(septets[i]);
                // A character outside the alphabet is sent as '?'.
                if (code < 0) code = Alphabet.IndexOf('?');

                Int32 bit = i * 7;
                Int32 shift = bit % 8;
                bytes[byteIndex + bit / 8] |= (Byte)(code << shift);
                // A septet that starts at bit offset 2 or more runs past its octet. For example,
                // septet 1 starts at bit 7, so its lowest bit goes to the top of octet 0 and its
                // other six bits to octet 1.
                if (shift > 1)
                    bytes[byteIndex + bit / 8 + 1] |= (Byte)(code >> (8 - shift));
                }

            return n;
            }

        public override int GetCharCount(byte[] bytes, int index, int count)
            {
            // Counts every whole septet the bits can hold, so 7 octets give 8 characters. When
            // they carry only 7 septets, the eighth comes from the zero fill bits, and callers
            // that know the septet count cut the text to it.
            return count * 8 / 7;
            }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
            {
            Int32 n = GetCharCount(bytes, byteIndex, byteCount);

            for (Int32 i = 0; i < n; i++)
                {
                Int32 bit = i * 7;
                Int32 shift = bit % 8;
                Int32 code = bytes[byteIndex + bit / 8] >> shift;
                if (shift > 1)
                    code |= bytes[byteIndex + bit / 8 + 1] << (8 - shift);
                // The mask drops the bits of the next septet that the shift above pulled in.
                chars[charIndex + i] = Alphabet[code & 0x7F];
                }

            return n;
            }

        public override int GetMaxByteCount(int charCount)
            {
            return GetByteCount(charCount);
            }

        public override int GetMaxCharCount(int byteCount)
            {
            return byteCount * 8 / 7;
            }
        }
    }
