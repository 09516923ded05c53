/*
 * Maps each GSM extension-table character to the escape septet followed by the default-alphabet
 * character that carries its code, and back again. The mapping is by position: index i of Extended
 * pairs with index i of Codes, so the two strings must stay the same length and in step.
 * GsmEncoding escapes before packing septets; the packet classes unescape after unpacking.
 */
using System;
using System.Text;

namespace LanteRia.LibXMS2
    {
    /// <summary>
    /// Escapes the characters of the GSM extension table: each becomes the escape septet followed by the default-alphabet character of its code.
    /// </summary>
    public static class GsmHelper
        {
        private const Char Esc = '\u001b';
        private const String Extended = "{}~[]\\^|€\f";
        private const String Codes = "()=<>/Λ¡e\n";

        public static String Escape(String text)
            {
            StringBuilder escaped = new StringBuilder(text.Length);
            foreach (Char c in text)
                {
                Int32 i = Extended.IndexOf(c);
                // '{' becomes Esc followed by '(', so it counts as two septets.
                if (i >= 0) escaped.Append(Esc).Append(Codes[i]);
                else escaped.Append(c);
                }
            return escaped.ToString();
            }

        public static String Unescape(String text)
            {
            StringBuilder plain = new StringBuilder(text.Length);
            for (Int32 i = 0; i < text.Length; i++)
                {
                // An escape as the last character has nothing to pair with and is kept as it is.
                if (text[i] == Esc && i + 1 < text.Length)
                    {
                    Int32 code = Codes.IndexOf(text[++i]);
                    // An escape followed by a character that is not in Codes is dropped, and that
                    // character is kept.
                    plain.Append(code >= 0 ? Extended[code] : text[i]);
                    }
                else plain.Append(text[i]);
                }
            return plain.ToString();
            }
        }
    }
