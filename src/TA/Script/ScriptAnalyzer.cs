/*
 * Static text helpers for scanning script source. They locate a function body by brace matching,
 * cut substrings between markers, read "name = value;" initializers and turn text into typed
 * values. They also strip line comments and look up standard indicator names. ExtractMethod
 * depends on CloseBracket, ExtractDescriptionBlock on the ExtractBlock overloads and
 * GetHashCodeString, and ParseTypedValue on ParseValue4Type. The only shared state is static: the
 * mtsIndex counter and two settable string properties.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using Core;
using Core.Extensions;

namespace TA.Script
{
    public class ScriptAnalyzer
    {
        #region Service

        #region Хэш-код
        /// <summary>
        /// Static, so a single counter serves every caller of MTSIndex.
        /// </summary>
        private static int mtsIndex;
        #endregion
        #endregion


        #region Хэш-код
        public static string GetHashCodeString()
        {
            // This text serves as one of the end markers tried by ExtractDescriptionBlock.
            return "Hash code ";
        }

        #endregion
        #region Methods


        private static string RemoveAllComments(string src)
        {
            return src;
        }

        public static int CloseBracket(string src, int start)
        {
            int end = start;

            bool inOneStrComment = false;
            bool inLongComment = false;
            int brackets = 1;

            for (int i = start + 1; i < src.Length; ++i)
            {
                end = i;
                // Each step compares the previous and current character, so a two-character
                // comment marker is recognised when its second character arrives.
                char c1 = src[i - 1];
                char c2 = src[i];

                if ((c1 == '/') && (c2 == '*'))
                    inLongComment = true;
                else if ((c1 == '/') && (c2 == '/'))
                    inOneStrComment = true;
                else if (c2 == '\n')
                    inOneStrComment = false;
                else if ((c1 == '*') && (c2 == '/'))
                {
                    inLongComment = false;
                    continue;
                }

                if ((inLongComment == false) && (inOneStrComment == false))
                {
                    if (c2 == '{')
                        brackets++;
                    if (c2 == '}')
                        brackets--;
                }

                if (brackets == 0) break;
            }

            if (brackets > 0) return -1;
            return end;
        }

        /// <summary>
        /// Takes the first occurrence of proc, backs up to the nearest earlier "function" keyword,
        /// and returns from there through the matching '}', setting start and last to those two
        /// indexes. Example: "function OnUpdate(v){x}" is returned whole, with start 0 and last 22.
        /// </summary>
        public static string ExtractMethod(string src, string proc, out int start, out int last)
        {
            string body = "";

            string src1 = RemoveAllComments(src);


            int p1 = src1.IndexOf(proc);
            int bracket1 = -1;
            int bracket2 = -1;
            if (p1 > -1)
            {
                p1 = src1.LastIndexOf("function", p1);
                if (p1 > -1)
                {
                    bracket1 = src1.IndexOf('{', p1);
                    bracket2 = CloseBracket(src1, bracket1);
                }
            }

            // When proc or the keyword before it is not found, both indexes stay -1, so body is
            // empty and start and last are -1. When a keyword is found but its brace never closes,
            // an exception is thrown.
            if (bracket1 < bracket2)
            {
                body = src1.Substring(p1, bracket2 - p1 + 1);
            }
            else
            {
                if ((p1 > -1) && (bracket2 == -1))
                {
                    string msg = string.Format("Не найдена закрывающая скобка в методе {0}", proc);
                    throw new Exception(msg);
                }
            }


            start = p1;
            last = bracket2;
            return body;
        }

        private static bool IsServiceSymbol(char symbol)
        {
            // True for whitespace characters, parentheses, comma and the operators - + % *.
            return (symbol == '\r' || symbol == '\n' || symbol == ' ' || symbol == '(' || symbol == ')' ||
                    symbol == '-' || symbol == '+' || symbol == '%' || symbol == '*' || symbol == ',' || symbol == '\t');
        }

        public static string LoadedIndicators { get; set; }

        private static Regex GetChartIndicatorRegex()
        {
            // Matches an AddChartIndicator(...) call ending in ");". The named group indicator
            // captures a leading call with its own parentheses, and parameters captures the text
            // after the comma that follows it.
            return new Regex(@"AddChartIndicator\((?<indicator>.+\(.+\)),(?<parameters>.+)\);", RegexOptions.Compiled);
        }

        public static AdsIndicatorDefinition GetIndicator(string name)
        {
            // Returns a new definition with a fresh Guid only when name exactly equals a standard
            // function key (case-sensitive); otherwise returns null.
            AdsIndicatorDefinition res = null;
            // 1 - ищем в стандартных функциях
            foreach (string std in StandardIndicatorFunctions)
            {
                if (std == name)
                {
                    res = new AdsIndicatorDefinition(Guid.NewGuid().ToString(), name, null, null);

                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// Builds a new list of the keys on each access.
        /// </summary>
        public static List<string> StandardIndicatorFunctions => IndicatorBase.StandardFunctions.Keys.ToList();

        public static string LoadedMTSList { get; set; }

        /// <summary>
        /// Извлекает значение параметра инициализации
        /// </summary>
        /// <param name="script">Текст, где ищем</param>
        /// <param name="initParam">Название поля инициализации </param>
        /// <param name="text2replace">Подстрока, которую требуется заменить</param>
        /// <returns>Строковое значение параметра</returns>
        public static string ExtractInitializationValue(string script, string initParam, out string text2replace)
        {
            var res = "";
            text2replace = "";
            // Uses the first occurrence of initParam, up to the next ';'. text2replace gets that
            // text without the ';', and the result is the part between the first and second '=',
            // trimmed with quotes removed. Example: "Name = 'RSI';" with initParam "Name" gives
            // text2replace "Name = 'RSI'" and result RSI. If initParam is absent, both are empty.
            int p1 = script.IndexOf(initParam);
            if (p1 > -1)
            {
                int p2 = script.IndexOf(';', p1);
                string s = script.Substring(p1, p2 - p1);
                text2replace = s;
                var ss = s.Split('=');
                s = ss[1].Trim();
                s = s.Replace("'", "");
                s = s.Replace("\"", "");
                res = s;
            }

            return res;
        }

        public static bool ParseValue4Type(enumAllowedTypes type, string text, out object value)
        {
            // Any type outside the four cases below leaves value null.
            value = null;
            switch (type)
            {
                case enumAllowedTypes.Integer:
                    value = int.Parse(text);
                    break;
                case enumAllowedTypes.Double:
                    value = double.Parse(text.Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case enumAllowedTypes.Boolean:
                    value = bool.Parse(text);
                    break;
                case enumAllowedTypes.String:
                    value = text;
                    break;
            }
            // Always returns true. A text that does not parse throws from Parse. A Double reads a
            // point or a comma as its decimal separator, whatever the culture.
            return true;
        }

        public static bool ParseTypedValue(string tp, string text, out enumAllowedTypes type, out object value)
        {
            var res = false;
            type = enumAllowedTypes.String;
            value = null;
            //-- Определим тип получаемого значения
            var vals = Enum.GetValues(typeof(enumAllowedTypes));
            // Picks the member whose description text equals tp exactly. With no match, type stays
            // String and text is passed through unchanged.
            foreach (enumAllowedTypes t in vals)
            {
                var r = ((Enum)t).GetEnumDescriptionAttribute();
                if (r.Text == tp)
                {
                    type = t;
                    break;
                }
            }

            //-- Получим значение 

            res = ParseValue4Type(type, text, out value);

            return res;
        }

        #region Вспомогательные парсинги
        private static int GetColor(string src)
        {
            int res = 0;
            // "Color.Red" gives the ARGB value of that named color. Other text is parsed as an
            // integer from its part before the first dot, so "12.5" gives 12 and unparsable text
            // gives 0.
            string[] arr = src.Trim().Split('.');
            if (arr[0] == "Color")
            {
                res = Color.FromName(arr[1]).ToArgb();
            }
            else
            {
                int.TryParse(arr[0], out res);
            }
            return res;
        }
        #endregion

        // Возвращаемое значение: Индекс MTS в массиве символов
        public static int MTSIndex
        {
            get
            {
                // Pre-increment: the first read returns 1, the next 2, and so on, and every read
                // advances the counter.
                return ++mtsIndex;
            }
        }


        public static string ExtractBlock(string source, string left, params string[] right)
        {
            // Tries each right delimiter in the given order and returns the first result that is
            // not blank and does not itself start with one of the delimiters. The argument order,
            // not the position in source, decides which delimiter wins. Returns empty if none
            // qualifies.
            foreach (var r in right)
            {
                // A single string argument binds to the three-string overload, not back to this
                // one.
                var s = ExtractBlock(source, left, r);
                if (!string.IsNullOrEmpty(s) && !string.IsNullOrWhiteSpace(s) && !right.Any(ss => s.StartsWith(ss)))
                    return s;
            }
            return string.Empty;
        }

        // Возвращает подстроку, находящуюся между подстроками left и right
        public static string ExtractBlock(string source, string left, string right)
        {
            int start;
            // Without left, the block starts at the beginning of source; otherwise it starts just
            // after the first occurrence of left. Example: source "A=1;B=2;" with left "B=" and
            // right ";" gives "2".
            if (left == null)
                start = 0;
            else
            {
                int lposition = source.IndexOf(left, StringComparison.InvariantCulture);
                if (lposition < 0)
                    return string.Empty;
                start = lposition + left.Length;
            }

            int end = source.IndexOf(right, start, StringComparison.InvariantCulture);
            if (end <= -1) return string.Empty;
            return source.Substring(start, end - start);
        }

        // source is the block's text without its "**/": with no algorithm or checksum line the
        // description runs to the block's end.
        public static string ExtractDescriptionBlock(string source)
        {
            // Markers are tried in order, so "Text\nAlgorithm = X" gives "Text" even if the
            // checksum marker appears earlier. A block starting with "Algorithm = " yields an
            // empty piece there, so the next marker is tried.
            return ExtractBlock(source + "**/", null, "Algorithm = ", GetHashCodeString(), "**/").Trim();
        }

        // Парсинг встроенной процедуры вызова OnUpdate (аналогично: OnUpdate(value)=>DoSomeThing([queue])
        public static bool ParseOnUpdate(string source, Dictionary<string, AdsIfThenAction> actions)
        {
            bool res = false;
            int p1;
            int p2;
            string body = ExtractMethod(source, "OnUpdate", out p1, out p2);

            return res;
        }

        // Парсинг встроенной процедуры расчета Evalute (нужно, чтобы знать надо ли передавать в вызов Evalute-процедуры очередь)
        public static bool ParseEvaluate(string source, Dictionary<string, AdsIfThenAction> actions)
        {
            bool res = false;
            int p1;
            int p2;

            var body = ExtractMethod(source, "Evaluate", out p1, out p2);
            return res;
        }

        // Удаление комментариев из скрипта
        public static void RemoveComments(ref string src)
        {
            int position = 0;
            // position stays 0, so each search starts again at the beginning. The loop ends
            // because each pass removes a "//" and the rest of its line up to the newline. The
            // newline is kept, so "a; // x\nb;" becomes "a; \nb;", and block comments are left
            // alone.
            while (position < src.Length)
            {
                int pos = src.IndexOf("//", position, StringComparison.InvariantCulture);
                if (pos < 0)
                    break;
                int end = src.IndexOf('\n', pos);
                // A comment on a final line with no newline is cut off to the end of src.
                if (end < 0)
                    src = src.Remove(pos, src.Length - pos);
                else
                    src = src.Remove(pos, end - pos);
            }
        }

        #endregion
        }
}
