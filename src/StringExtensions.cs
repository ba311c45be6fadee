/*
 * String and byte-array helpers: a Contains with a chosen comparison, raw char-to-byte round
 * trips, hex formatting, culture-independent number parsing and right-hand substrings.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Globalization;

public static class StringExtensions
{
    public static bool Contains(this string source, string toCheck, StringComparison comp)
    {
        return source.IndexOf(toCheck, comp) >= 0;
    }
    /// <summary>
    /// Copies the raw UTF-16 code units, two bytes per char, with no text encoding step;
    /// ConvToString turns the bytes back into chars.
    /// </summary>
    public static byte[] ToBytes(this string str)
    {
        var bytes = new byte[str.Length * sizeof(char)];
        System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
        return bytes;
    }

    public static string ConvToString(this byte[] bytes)
    {
        // A null array gives an empty string.
        if (bytes != null)
        {
            char[] chars = new char[bytes.Length / sizeof(char)];
            System.Buffer.BlockCopy(bytes, 0, chars, 0, bytes.Length);
            return new string(chars);
        }
        return String.Empty;
    }

    public static string ByteArrayToHexString(this byte[] ba)
    {
        // BitConverter yields text like "0A-FF"; removing the dashes gives "0AFF".
        string hex = BitConverter.ToString(ba);
        return hex.Replace("-", "");
    }

    public static float ToFloat(this string cunum)
    {
        float result;
        // Commas become dots, so "1,5" parses as 1.5 under the invariant culture; Currency style
        // also accepts a currency sign and surrounding whitespace, and a failed parse returns NaN
        // instead of throwing.
        return float.TryParse((cunum.Replace(",", ".")), System.Globalization.NumberStyles.Currency, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : float.NaN;
    }

    public static double ToDouble(this string cunum)
    {
        double result;
        return double.TryParse((cunum.Replace(",", ".")), System.Globalization.NumberStyles.Currency, System.Globalization.CultureInfo.InvariantCulture, out result) ? result : double.NaN;
    }

    public static string Right(this string value, int length)
    {
        if (string.IsNullOrEmpty(value)) return string.Empty;
        // A length at least as long as the string returns the whole string, e.g.
        // "Level07".Right(2) is "07"; null or empty input gives an empty string.
        return value.Length <= length ? value : value.Substring(value.Length - length);

    }

}
