/*
 * Measures and slices strings by text elements through StringInfo, so a surrogate pair or a base
 * character with its combining marks counts as one; one surrogate-pair character has Length 2 but
 * UCS4_GetLength 1.
 */
using System.Globalization;

public class StringLibrary
{
    public static int UCS4_GetLength( string data )
    {
        StringInfo si = new StringInfo(data);
        return si.LengthInTextElements;
    }

    public static string UCS4_Substring(string data, int starting )
    {
        StringInfo si = new StringInfo(data);
        return si.SubstringByTextElements(starting);
    }

    /// <summary>
    /// Both arguments count text elements, not chars; out-of-range values throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static string UCS4_Substring(string data, int starting, int length)
    {
        StringInfo si = new StringInfo(data);
        return si.SubstringByTextElements(starting, length);
    }

}
