/*
 * Converts between text made of hexadecimal digit pairs and raw bytes as an Encoding, so octet
 * strings can go through the standard GetBytes and GetString calls. Two characters always map to
 * one byte.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace LanteRia.LibXMS2
    {
    /// <summary>
    /// Custom encoding class for Hexadecimal representation of octet strings.
    /// </summary>
    public class HexEncoding : Encoding
        {
        static HexEncoding encoding;

        static HexEncoding()
            {
            encoding = null;
            // Built once when the type is first used, and then shared through HEX.
            encoding = new HexEncoding();
            }

        public HexEncoding()
            {
            }

        public static Encoding HEX
            {
            get
                {
                return encoding;
                }
            }

        /// <summary>
        /// Two hex digits make one byte, so a trailing odd character is dropped: 5 characters give
        /// 2 bytes.
        /// </summary>
        public override int GetByteCount(char[] chars, int index, int count)
            {
            return count >> 1;
            }

        public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
            {
            int n = charCount >> 1;
            String temp = null;

            for (Int32 i = 0; i < n; i++)
                {
                temp = new String(chars, charIndex + (i << 1), 2);
                // HexNumber accepts either case, so "1f" and "1F" both give 0x1F; a pair that is
                // not hex makes Byte.Parse throw.
                bytes[byteIndex + i] = Byte.Parse(temp, System.Globalization.NumberStyles.HexNumber);
                }

            return n;
            }

        public override int GetCharCount(byte[] bytes, int index, int count)
            {
            return count << 1;
            }

        public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
            {
            String temp = null;

            for (Int32 i = 0; i < byteCount; i++)
                {

                // Upper-case hex padded to two digits, so 0x0A becomes "0A" rather than "A", and
                // every byte fills exactly two characters.
                temp = ((Int32)bytes[byteIndex + i]).ToString("X").PadLeft(2, '0');
                temp.CopyTo(0, chars, charIndex + (i << 1), 2);
                }

            return byteCount << 1;
            }

        public override int GetMaxByteCount(int charCount)
            {
            return charCount >> 1;
            }

        public override int GetMaxCharCount(int byteCount)
            {
            return byteCount << 1;
            }


        }
    }
