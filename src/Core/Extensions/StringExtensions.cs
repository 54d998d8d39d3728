/*
 * Splits text into runs of letters and tests it for whole-word matches; also picks one of three
 * noun forms to agree with a number.
 */
using System.Collections.Generic;
using System.Linq;

namespace Core.Extensions
{
    public static class StringExtensions
    {
        public static bool ContainsAnyWord(this string source, params string[] contains)
        {
            var words = source.SplitByWords();
            // Matching is exact and case-sensitive, and a null or blank source gives no words and
            // therefore false.
            return words.Any(x => contains.Any(c => (c == x)));
        }

        public static IEnumerable<string> SplitByWords(this string source)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                yield break;
            }

            var word = "";
            foreach (var c in source)
            {
                // Any character that is not a letter ends a word, digits included: "abc-12de"
                // yields "abc" and "de", and the digits are dropped.
                if (char.IsLetter(c))
                {
                    word += c;
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(word))
                    {
                        yield return word;
                    }

                    word = "";
                }
            }

            if (!string.IsNullOrWhiteSpace(word))
            {
                yield return word;
            }
        }
        /// <summary>
        /// Согласование существительного с числительным
        /// </summary>
        /// <param name="number">Число</param>
        /// <param name="nominative">Сущ-ное в им. падеже, или 
        /// в форме для счета 2-4 или 22-24</param>
        /// <param name="genitiveSingular">Сущ-ное в род. падеже, ед. ч.</param>
        /// <param name="genitivePlural">Cущ-ное в род. падеже, мн. ч.</param>
        /// <returns></returns>
        public static string Declension(this int number,
                                        string nominative,
                                        string genitiveSingular,
                                        string genitivePlural)
        {
            // Example: 21 has lastOne 1 and lastTwo 21, which gives nominative. 23 gives
            // genitiveSingular, while 12 and 5 give genitivePlural. For a negative number the
            // remainders are negative, so genitivePlural is always chosen.
            var lastTwo = number % 100;
            var lastOne = number % 10;

            return lastOne == 1 && lastTwo != 11 ?
                nominative :
                lastOne == 2 && lastTwo != 12 ||
                lastOne == 3 && lastTwo != 13 ||
                lastOne == 4 && lastTwo != 14 ?
                    genitiveSingular :
                    genitivePlural;
        }
    }
}
