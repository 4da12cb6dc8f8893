/*
 * Folds each UTF-16 char into a 64-bit value seeded with 5381, which wraps on overflow, and
 * returns it as 16 uppercase hex digits; "a" gives 000000000002B606.
 */
using System;
using UnityEngine;

public class ObfuscateIAPName
{
	public static string CreateHashString(string text)
	{
        UInt64 hash = 5381;
        int index = 0;
        while (index < text.Length)
        {
            UInt64 temp = (UInt64)text[index++];
            hash = ((hash << 5) + hash) + temp; /* hash * 33 + c */
        }

        string result = hash.ToString("X16");
        return result;
    }
}
