/*
 * Yields each Unicode code point of the string in order, joining a surrogate pair into one value
 * and stepping past its low half.
 */
using System.Collections.Generic;

namespace Elnonia.EmojiAssist
{
    public static class StringExtension{
        public static IEnumerable<int> AsCodePoints(this string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                yield return char.ConvertToUtf32(s, i);

                if (char.IsHighSurrogate(s, i))
                    i += 1;
            }
        }
    }
}
