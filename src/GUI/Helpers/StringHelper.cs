/*
 * Splits text into runs of letters and checks whether any run exactly matches one of the given
 * strings, stopping at the first match because the words are produced lazily.
 */
using System.Collections.Generic;
using System.Linq;

namespace GUI.Helpers
{
    static class StringHelper
    {
        public static bool ContainsAnyWord(this string source, params string[] contains)
        {
            var words = SplitByWords(source);

            // Matching is case-sensitive and whole-word, so "Cat" does not match "cat".
            return words.Any(x => contains.Any(c => c == x));
        }

        /// <summary>
        /// Any non-letter ends a word; for example, "can't go2" yields "can", "t", "go".
        /// </summary>
        public static IEnumerable<string> SplitByWords(this string source)
        {
            if (string.IsNullOrWhiteSpace(source))
                yield break;

            string currentWord = "";

            foreach (char c in source)
            {
                if (char.IsLetter(c))
                    currentWord += c;

                else if (!string.IsNullOrWhiteSpace(currentWord))
                {
                    yield return currentWord;
                    currentWord = "";
                }
            }

            if (!string.IsNullOrWhiteSpace(currentWord))
                yield return currentWord;
        }
    }
}
