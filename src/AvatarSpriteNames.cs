/*
 * Maps avatar indexes to sprite names and back through one fixed table of 13 entries.
 */
using System;

public class AvatarSpriteNames
{
    public static readonly string[] names = new string[]
    {
        "Avatar_12",
        "Avatar_01",
        "Avatar_02",
        "Avatar_03",
        "Avatar_04",
        "Avatar_05",
        "Avatar_06",
        "Avatar_07",
        "Avatar_08",
        "Avatar_09",
        "Avatar_10",
        "Avatar_11",
        "Avatar_12"
    };

    public static string IndexToString(UInt16 avatarIndex)
    {
        // Indexes 0 to 12 read the table directly; any larger index returns the entry at index 0.
        if (avatarIndex <= 12)
        {
            return names[avatarIndex];
        }
        else
        {
            // default to first...
            return names[0];
        }
    }

    public static UInt16 StringToIndex(string name)
    {
        // The scan ignores case and the first match wins, so "Avatar_12", stored at both 0 and 12,
        // maps to 0; an unmatched name also returns 0.
        for (UInt16 i = 0; i < names.Length; i++)
        {
            if (names[i].Equals(name, StringComparison.OrdinalIgnoreCase) == true)
            {
                return i;
            }
        }
        // default to first...
        return 0;
    }

    public static int Size()
    {
        return names.Length;
    }
}
