/*
 * Turns a string into another of the same length, character by character: each input character is
 * looked up in a device-keyed alphabet, shifted by one entry of a fixed digit table, and replaced
 * by the character at the resulting index of a plain alphanumeric alphabet. The keyed alphabet is
 * built lazily on first use. It combines a prefix of the device identifier, a fixed text and a
 * shuffled character set, with repeats removed, and is then cached in static fields for the life
 * of the process. Wrapping helpers keep table and alphabet lookups in range, and the two decrypt
 * overloads drive the pass.
 */
using UnityEngine;
using System;

public static class Cryptography
{
    /// <summary>
    /// Fixed table of single digits; decrypt reads the entry at each character position, wrapped by
    /// getPIdecimalAt, as that character's shift amount.
    /// </summary>
    private static readonly int[] thousandRandomDecimalsOfPI = { 3, 4, 1, 5, 3, 9, 5, 2, 0, 2, 4, 2, 4, 4, 4, 9, 7, 0, 3, 4, 1, 0, 1, 2, 0, 8, 7, 4, 0, 7, 2, 1, 8, 8, 1, 0, 9, 3, 8, 8, 2, 6, 8, 1, 6, 7, 5, 1, 2, 0, 4, 2, 2, 9, 9, 4, 0, 4, 9, 4, 8, 1, 7, 9, 4, 4, 9, 4, 7, 2, 7, 3, 2, 8, 9, 4, 7, 7, 0, 1, 1, 1, 5, 7, 4, 1, 3, 9, 4, 4, 1, 2, 2, 8, 4, 5, 5, 5, 2, 1, 8, 2, 8, 4, 2, 4, 9, 2, 2, 2, 4, 0, 6, 5, 8, 7, 5, 2, 6, 8, 9, 1, 7, 2, 2, 7, 2, 7, 8, 0, 6, 0, 7, 1, 1, 6, 7, 5, 4, 0, 4, 6, 9, 7, 3, 0, 0, 8, 0, 3, 7, 0, 3, 9, 6, 1, 8, 7, 8, 7, 7, 9, 6, 6, 9, 4, 8, 8, 2, 5, 5, 5, 6, 1, 4, 6, 7, 4, 3, 8, 4, 3, 9, 2, 5, 7, 0, 1, 1, 5, 8, 2, 9, 5, 4, 6, 6, 6, 1, 3, 5, 8, 6, 7, 8, 6, 7, 1, 8, 9, 7, 6, 6, 1, 2, 9, 7, 3, 1, 1, 2, 6, 7, 2, 0, 0, 0, 7, 2, 9, 7, 1, 5, 5, 3, 6, 1, 3, 0, 2, 7, 5, 0, 3, 5, 5, 6, 1, 6, 7, 8, 1, 7, 7, 6, 5, 4, 4, 2, 2, 8, 7, 4, 4, 2, 1, 1, 4, 7, 2, 9, 8, 8, 1, 6, 1, 4, 8, 0, 2, 7, 0, 5, 2, 4, 3, 8, 0, 6, 8, 1, 7, 6, 5, 3, 5, 7, 3, 2, 7, 5, 5, 7, 8, 6, 0, 2, 5, 0, 5, 8, 4, 7, 0, 8, 4, 0, 1, 3, 2, 0, 8, 8, 3, 7, 9, 3, 2, 8, 1, 6, 0, 0, 8, 7, 6, 9, 0, 8, 1, 3, 0, 0, 4, 9, 2, 4, 9, 1, 4, 7, 3, 6, 8, 2, 5, 1, 7, 0, 3, 5, 3, 8, 2, 2, 1, 9, 6, 1, 9, 0, 3, 9, 0, 1, 4, 9, 9, 9, 5, 2, 3, 4, 9, 5, 3, 8, 7, 1, 0, 5, 9, 9, 7, 3, 5, 1, 1, 4, 3, 4, 7, 8, 2, 9, 2, 3, 3, 9, 4, 9, 9, 1, 8, 7, 9, 3, 6, 6, 0, 8, 6, 9, 2, 3, 0, 1, 3, 7, 5, 5, 9, 6, 3, 6, 8, 5, 3, 2, 3, 7, 3, 8, 0, 6, 7, 0, 3, 5, 9, 1, 1, 4, 4, 2, 4, 3, 2, 6, 8, 5, 6, 1, 5, 1, 2, 1, 0, 9, 4, 0, 4, 2, 5, 9, 5, 8, 2, 6, 3, 9, 3, 0, 1, 6, 7, 8, 0, 1, 7, 1, 2, 8, 6, 6, 9, 2, 3, 9, 2, 8, 3, 2, 3, 1, 0, 5, 7, 6, 5, 8, 8, 5, 1, 7, 1, 4, 0, 2, 0, 2, 1, 1, 1, 9, 6, 9, 5, 7, 0, 6, 4, 7, 9, 9, 8, 1, 4, 0, 3, 1, 5, 0, 5, 6, 3, 3, 0, 4, 5, 1, 4, 1, 5, 6, 4, 4, 1, 4, 6, 2, 3, 1, 6, 3, 7, 6, 3, 8, 0, 9, 9, 0, 4, 4, 0, 2, 8, 1, 6, 2, 5, 6, 9, 1, 7, 5, 7, 6, 4, 8, 9, 1, 4, 2, 5, 6, 9, 7, 1, 4, 1, 6, 3, 5, 9, 8, 4, 3, 9, 3, 1, 7, 4, 3, 3, 2, 7, 0, 2, 3, 7, 8, 1, 2, 3, 3, 6, 9, 3, 8, 0, 4, 3, 0, 1, 2, 8, 9, 2, 6, 2, 6, 3, 7, 5, 3, 8, 2, 6, 6, 7, 7, 9, 5, 0, 3, 4, 1, 6, 9, 3, 3, 4, 3, 2, 3, 6, 0, 7, 5, 0, 0, 2, 4, 8, 1, 7, 5, 7, 4, 1, 8, 0, 8, 7, 5, 0, 3, 8, 8, 4, 7, 5, 0, 9, 4, 9, 3, 9, 4, 5, 4, 8, 9, 6, 2, 0, 9, 7, 4, 0, 4, 8, 5, 4, 4, 2, 6, 3, 5, 6, 3, 7, 1, 6, 4, 9, 9, 5, 9, 4, 9, 9, 2, 0, 9, 8, 0, 8, 8, 4, 2, 9, 4, 7, 9, 0, 3, 6, 3, 6, 6, 6, 2, 9, 7, 5, 2, 6, 0, 0, 3, 2, 4, 3, 8, 5, 6, 3, 5, 2, 9, 4, 5, 8, 4, 4, 7, 2, 8, 9, 4, 4, 5, 4, 7, 1, 6, 6, 2, 0, 9, 2, 9, 7, 4, 9, 5, 4, 9, 6, 6, 1, 6, 8, 7, 7, 4, 1, 4, 1, 2, 0, 8, 8, 2, 1, 3, 0, 4, 7, 7, 0, 2, 2, 8, 1, 6, 1, 1, 6, 4, 5, 6, 0, 4, 4, 0, 0, 7, 2, 3, 6, 3, 5, 1, 5, 8, 1, 1, 4, 9, 7, 2, 9, 7, 3, 9, 2, 1, 8, 9, 6, 6, 7, 3, 7, 3, 8, 2, 6, 4, 7, 2, 0, 4, 7, 2, 2, 6, 4, 2, 2, 2, 1, 2, 4, 2, 0, 1, 6, 5, 6, 0, 1, 5, 0, 2, 8, 4, 9, 7, 1, 3, 0, 6, 3, 3, 2, 7, 9, 5, 8, 1, 4, 3, 0, 2, 5, 1, 6, 0, 1, 3, 6, 9, 4, 8, 2, 5, 5, 6, 7, 0, 1, 4, 7, 8, 0, 9, 3, 5, 7, 9, 0, 8, 8, 9, 6, 5, 7, 1, 3, 4, 9, 2, 6, 1, 5, 8, 1, 6, 1, 3, 4, 6, 9, 0, 1, 8, 0, 6, 9, 6, 5, 0, 8, 9, 5, 5, 6, 3, 1, 0, 1, 2, 1, 2, 1, 8, 4, 9, 1, 8, 0, 5, 8, 4, 7 };
    /// <summary>
    /// Cache for at most the first four characters of the device identifier; the empty string marks
    /// it as not yet read.
    /// </summary>
    private static string m_deviceSpecific = string.Empty;
    /// <summary>
    /// Output alphabet: decrypt writes alphabet[index], where index is a shifted position in
    /// cryptoAlphabet.
    /// </summary>
    private static readonly string alphabet = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
    /// <summary>
    /// Character set appended after the key text when cryptoAlphabet is built.
    /// </summary>
    private static readonly string alphabetMixed = "6F8WuM7nzDioRYeO59qjklTX0BNvQ2CpSAfg3yZaPIsHtU1EG4mVhxKbwJrLcd";
    /// <summary>
    /// Cached keyed alphabet; empty means it has not been built yet.
    /// </summary>
    private static string m_cryptoAlphabet = string.Empty;
    /// <summary>
    /// Recomputed on each read: a fixed prefix followed by the decimal text of deviceSpecific's
    /// hash code, which carries a leading minus sign when the hash is negative.
    /// </summary>
    private static string key { get { return "KEY_PLACEHOLDER" + deviceSpecific.GetHashCode(); } }
    /// <summary>
    /// Reads SystemInfo.deviceUniqueIdentifier once and keeps at most its first four characters;
    /// shorter non-empty values are kept whole. An empty identifier throws
    /// AccessViolationException, so key and cryptoAlphabet fail the same way.
    /// </summary>
    private static string deviceSpecific { get { if (m_deviceSpecific == string.Empty) { m_deviceSpecific = SystemInfo.deviceUniqueIdentifier; if (m_deviceSpecific.Length > 4) { m_deviceSpecific = m_deviceSpecific.Substring(0, 4); } else if (m_deviceSpecific.Length == 0) { throw new System.AccessViolationException("Unable to access SystemInfo"); } } return m_deviceSpecific; } }
    /// <summary>
    /// Built once from the key text followed by alphabetMixed, then cut down to the first
    /// occurrence of each character. Characters of the key therefore come first, and only the
    /// alphabetMixed characters not already in the key follow.
    /// </summary>
    private static string cryptoAlphabet { get { if (m_cryptoAlphabet == string.Empty) { m_cryptoAlphabet = key + alphabetMixed; m_cryptoAlphabet = removeDublicateChars(m_cryptoAlphabet); } return m_cryptoAlphabet; } }

    /// <summary>
    /// Takes the index modulo the table length by repeated addition or subtraction, so negative
    /// indexes also wrap; an index equal to the table length gives entry 0.
    /// </summary>
    private static int getPIdecimalAt(int index)
    {
        while (index < 0)
        {
            index = index + thousandRandomDecimalsOfPI.Length;
        }
        while (index >= thousandRandomDecimalsOfPI.Length)
        {
            index = index - thousandRandomDecimalsOfPI.Length;
        }
        return thousandRandomDecimalsOfPI[index];
    }

    /// <summary>
    /// Moves one character: the character at the wrapped index is removed, then reinserted amount
    /// positions further on in the shortened string, wrapping again. Example: "ABCDE" with index 1
    /// and amount 2 removes B to get "ACDE", moves to index 3 and yields "ACDBE".
    /// </summary>
    private static string pushCharAt(string str, int index, int amount)
    {

        while (index < 0)
        {
            index = index + str.Length;
        }
        while (index >= str.Length)
        {
            index = index - str.Length;
        }
        char c = str[index];
        str = str.Remove(index, 1);
        index = index + amount;

        while (index < 0)
        {
            index = index + str.Length;
        }
        while (index >= str.Length)
        {
            index = index - str.Length;
        }
        str = str.Substring(0, index) + c + str.Substring(index);
        return str;
    }
    /// <summary>
    /// Keeps the first occurrence of each character, in order. For each position it removes the
    /// last copy of that character, then steps i back to recheck the same position until no later
    /// copy is left; "ABAB" becomes "ABB", then "AB".
    /// </summary>
    private static string removeDublicateChars(string str)
    {
        for (int i = 0; i < str.Length; i++)
        {
            int lastIndex = str.LastIndexOf(str[i]);
            if (lastIndex != i)
            {
                str = str.Remove(lastIndex, 1);
                i--;
            }
        }
        return str;
    }

    /// <summary>
    /// Replaces the character at position i with c and keeps the length; i must be a valid index or
    /// Remove throws.
    /// </summary>
    private static string replaceCharAt(string str, int i, char c)
    {
        str = str.Remove(i, 1);
        str = str.Substring(0, i) + c + str.Substring(i);
        return str;
    }
    /// <summary>
    /// Decrypts with typeof(string) as the type argument.
    /// </summary>
    public static string decrypt(string value)
    {
        try
        {
            return decrypt(value, typeof(string));
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }
    /// <summary>
    /// Output character i comes from the input character's position p in cryptoAlphabet and table
    /// digit d at i. Even positions use p - d and odd positions use p + d; the result is wrapped
    /// into cryptoAlphabet's length and read from alphabet. Example: p = 10 and d = 3 give
    /// alphabet[7] = '7' at an even position and alphabet[13] = 'D' at an odd one.
    /// </summary>
    public static string decrypt(string cryptedStr, Type type)
    {

        try
        {
            // Lookups read this unchanged input while cryptedStr is rewritten one position at a
            // time, and the output length always equals the input length.
            string toDecrypt = cryptedStr;

            // Sign of the shift: 1 subtracts the digit and -1 adds it; it flips after every
            // character.
            int operation = 1;
            for (int i = 0; i < toDecrypt.Length; i++)
            {
                int index = cryptoAlphabet.IndexOf(toDecrypt[i] + string.Empty) - operation * getPIdecimalAt(i);
                while (index < 0)
                {
                    index += cryptoAlphabet.Length;
                }
                while (index >= cryptoAlphabet.Length)
                {
                    index -= cryptoAlphabet.Length;
                }
                cryptedStr = replaceCharAt(cryptedStr, i, alphabet[index]);
                operation = -operation;
            }
            return cryptedStr;
        }
        catch (System.Exception ex)
        {
            throw ex;
        }
    }
}
