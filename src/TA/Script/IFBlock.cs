/*
 * Parses script text of the form if (conditions) action; or if (conditions) { actions }, and pulls
 * calls written as Name(params)[index].field out of text. ParseIf finds the bracket pairs with
 * CloseBracket and hands the pieces to the IFBlock constructor. The constructor splits the
 * condition on "&&" into LeftOperatorRight items and the then part on ';' into actions.
 * LeftOperatorRight splits each condition around an AdsCondictions description.
 * ExtractFunctionAndParameters builds a FunctionBlock and uses ParseParametrs for the argument
 * list, and every IFBlock takes a number from one static counter shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using SELRABEX.Common.Helpers;
using Core.Extensions;

namespace TA.Script
{
    public class IFBlock
    {
        public string IfPart;
        public string ThenPart;
        public string FullBlock;
        public string[] SubIfParts;
        public List<LeftOperatorRight> Conditions;
        public List<string> Actions;
        /// <summary>
        /// Start and end values are inclusive character offsets into the text ParseIf was given.
        /// </summary>
        public int BlockStart;
        public int BlockEnd;
        public int IfStart;
        public int IfEnd;
        public int ThenStart;
        public int ThenEnd;


        /// <summary>
        /// Shared by all instances and never reset here; each construction takes the current value
        /// and increments it.
        /// </summary>
        public static int totalIndex = 0;
        private int index;
        public static int GetNewIndex() { return totalIndex++; }
        public string Comment = "";

        public IFBlock()
        {
            index = GetNewIndex();
            Conditions = new List<LeftOperatorRight>();
            Actions = new List<string>();
        }

        /// <summary>
        /// Returns Comment, which stays empty unless a caller sets it.
        /// </summary>
        public override string ToString()
        {
            return Comment;
        }
        /// <summary>
        /// The if string and a braced then string are expected to include their outer brackets,
        /// because the first and last characters are cut off by offset arithmetic.
        /// </summary>
        public IFBlock(string full, int full1, int full2, string ifp, int if1, int if2, string thenp, int then1, int then2)
            : this()
        {
            IfPart = ifp;
            IfStart = if1;
            IfEnd = if2;
            try
            {
                // Drops both brackets: for IfPart "(a && b)" with if1 10 and if2 17, Substring(1,
                // 6) gives "a && b", which is split into "a " and " b".
                SubIfParts = GetSubIfParts(ifp.Substring(1, if2 - if1 - 1));

                foreach (var spart in SubIfParts)
                {
                    Conditions.Add(new LeftOperatorRight(spart));
                }


                ThenPart = thenp;
                ThenStart = then1;
                ThenEnd = then2;
                // A braced then part loses both braces, and an unbraced one loses only its final
                // ';', whose offset is then2; empty pieces between semicolons are skipped.
                var thens = (thenp[0] == '{' ? thenp.Substring(1, then2 - then1 - 1) : thenp.Substring(0, then2 - then1)).Split(new char[] { ';' });

                foreach (var t in thens)
                {
                    var tr = t.Trim();
                    if (tr != "")
                    {
                        Actions.Add(tr);
                    }
                }
                FullBlock = full;
                BlockStart = full1;
                BlockEnd = full2;
            }
            catch (Exception ex)
            {
                // Any failure, including a condition that LeftOperatorRight rejects, is logged and
                // turned into a general Exception.
                LogFileManager.AddError("IFBlock", ex, "error");
                throw new Exception("Ошибка при предварительном разборе.");
            }
        }

        static public IFBlock ParseIf(string src, ref int istart)
        {
            IFBlock ifblock = null;

            // Searches from istart for the first "if", then for the first '(' after it, without
            // checking the text between them. On any failure null is returned and istart is
            // unchanged.
            int if1 = src.IndexOf("if", istart);
            if (if1 > -1)
            {
                int if_1, if_2, then_1, then_2;

                int scobe = src.IndexOf('(', if1);
                if (scobe > -1)
                {
                    int scobe_end = CloseBracket(src, '(', ')', scobe);
                    if (scobe_end > -1)
                    {
                        if_1 = scobe;
                        if_2 = scobe_end;


                        int then1 = if_2 + 1;
                        if (src.Length > then1)
                        {
                            // Skips spaces, tabs and line breaks after the closing bracket to find
                            // where the then part starts.
                            for (; src.Length > then1 && IsServiceChar(src[then1]); then1++)
                            {
                                if (src.Length <= then1)
                                    break;
                            }
                            if (src.Length > then1)
                            {
                                int end = 0;
                                if (src[then1] == '{')
                                {
                                    end = CloseBracket(src, '{', '}', then1);
                                }
                                else
                                {
                                    end = src.IndexOf(';', then1);
                                }
                                if (end > -1)
                                {
                                    then_1 = then1;
                                    then_2 = end;

                                    // Trace for "if (x > 1) y = 2;": if1 is 0, the brackets are at
                                    // 3 and 9, and the then part starts at 11 and ends at the ';'
                                    // at 16, so IfPart is "(x > 1)" and the only action is "y =
                                    // 2".
                                    ifblock = new IFBlock(src.Substring(if1, end - if1 + 1),
                                        if1, end,
                                        src.Substring(if_1, if_2 - if_1 + 1),
                                        if_1, if_2,
                                        src.Substring(then_1, then_2 - then_1 + 1),
                                        then_1, then_2);
                                    // istart moves to the last character of the block, so a
                                    // caller's next ParseIf call searches after it.
                                    istart = end;
                                }
                            }
                        }
                    }
                }
            }

            return ifblock;
        }

        static public bool IsServiceChar(char p)
        {
            return p == '\t' || p == '\n' || p == '\r' || p == ' ';
        }

        /// <summary>
        /// src[istart] is taken to be the opening bracket without a check, so counting starts at
        /// one. For "(a(b)c)" from 0 the counts meet at index 6, which is returned; -1 means the
        /// text ended first.
        /// </summary>
        static public int CloseBracket(string src, char open, char close, int istart)
        {
            int bopen = 1;
            int bclose = 0;
            int cur = istart + 1;
            while (bopen != bclose && src.Length > cur)
            {
                if (src[cur] == open) bopen++;
                if (src[cur] == close) bclose++;
                cur++;

            }
            if (bopen != bclose)
                return -1;
            return cur - 1;
        }

        /// <summary>
        /// Each AdsCondictions description d is tried as " d " with spaces on both sides, and a
        /// single match that splits the text in two gives left, description and right. Two or more
        /// matching descriptions give null, and no match turns "x" into "x == true".
        /// </summary>
        static public string[] GetLeftOperatorRight(string src)
        {
            string str = src.Trim();
            int cb = (str.Length > 0 && str[0] == '(') ? CloseBracket(str, '(', ')', 0) : -1;
            // Outer brackets are removed only when a leading '(' closes at the very end, so "(a >
            // b)" becomes "a > b" while "(a) > b" is kept as it is.
            str = (cb > -1 && cb < str.Length - 1) ? str : RemoveBrackets(src, '(', ')');
            string[] res = null;

            Array enumvals = Enum.GetValues(typeof(AdsCondictions));
            int countCnt = 0;

            foreach (AdsCondictions val in enumvals)
            {
                string desc = val.GetDescriptionAttribute().Description;

                var indexes = Regex.Split(str, " " + desc + " ");
                if (indexes.Length > 1)
                {

                    if (indexes.Length == 2)
                    {
                        res = new string[3];
                        res[0] = indexes[0];
                        res[2] = indexes[1];
                        res[1] = desc;
                    }
                    countCnt++;
                }
            }
            if (countCnt > 1)
                res = null;
            if (countCnt == 0)
            {
                res = new string[3];
                res[0] = str;
                res[1] = "==";
                res[2] = "true";
            }
            return res;
        }

        /// <summary>
        /// Strips a leading open character and then, only if present, a trailing close one; the two
        /// are not checked to be a pair.
        /// </summary>
        static public string RemoveBrackets(string src, char open, char close)
        {
            string res = src.Trim();
            if (res[0] == open)
            {
                res = res.Substring(1, res.Length - 1);
                if (res[res.Length - 1] == close)
                {
                    res = res.Substring(0, res.Length - 1);
                }
            }
            return res;
        }

        /// <summary>
        /// Splits at every "&amp;&amp;", even one inside brackets or quotes.
        /// </summary>
        static public String[] GetSubIfParts(string ifp)
        {
            return Regex.Split(ifp, "&&");
        }

        /// <summary>
        /// Tries a parse at each occurrence of func, without the boundary check of
        /// ExtractIndicatorsByName, and moves past the closing bracket of each parsed call.
        /// </summary>
        static public List<FunctionBlock> ExtractFunctionsByName(string src, string func)
        {
            var res = new List<FunctionBlock>();
            int cur = 0;
            while (cur < src.Length)
            {
                cur = src.IndexOf(func, cur);
                if (cur <= -1)
                    break;
                var ppsrc = src.Substring(cur);

                int last;
                var f = ExtractFunctionAndParameters(ppsrc, out last, false);
                // last is int.MaxValue when no '(' follows and -1 when the bracket is not closed;
                // in both cases the search moves on by one character.
                cur += (last > 0 && last != int.MaxValue) ? last : 1;
                if (f != null)
                {
                    res.Add(f);
                }

            }
            return res;
        }
        static public List<FunctionBlock> ExtractIndicatorsByName(string src, string func)
        {
            var res = new List<FunctionBlock>();
            int cur = 0;
            while (cur < src.Length)
            {
                cur = src.IndexOf(func, cur);
                if (cur <= -1)
                    break;


                // Accepts a match only at the start or after a character that is neither a letter,
                // a digit nor '.', so "MA" is not found inside "EMA" or "x.MA".
                if (cur == 0 || (!char.IsLetterOrDigit(src[cur - 1]) && src[cur - 1] != '.'))
                {
                    var ppsrc = src.Substring(cur);

                    int last;
                    // Passes trim so that a field after '.' stops at the first character that is
                    // not a letter or digit.
                    var f = ExtractFunctionAndParameters(ppsrc, out last, true);
                    cur += (last > 0 && last != int.MaxValue) ? last : 1;
                    if (f != null)
                    {
                        res.Add(f);
                    }
                }
                else
                {
                    cur++;
                }

            }
            return res;
        }


        /// <summary>
        /// Trace for "SMA(Close,14)[1].Value + 2" with trim: name "SMA", parameters "Close" and
        /// "14", Index "1", Field "Value", Original "SMA(Close,14)[1].Value", and last 12, the
        /// offset of the closing ')'. Without trim, Field takes all text after '.', here "Value +
        /// 2".
        /// </summary>
        static public FunctionBlock ExtractFunctionAndParameters(string src, out int last, bool trim = false)
        {
            FunctionBlock res = null;
            last = int.MaxValue;
            // A leading '(' and, if present, a trailing ')' are removed first, and every offset
            // below, last included, refers to this shortened text.
            var src1 = RemoveBrackets(src, '(', ')');

            int scobe = src1.IndexOf('(');
            int originalEnd = 0;
            if (scobe > -1)
            {
                var name = src1.Substring(0, scobe);
                int eb = CloseBracket(src1, '(', ')', scobe);
                originalEnd = eb;
                if (eb > -1)
                {
                    var params_str = src1.Substring(scobe + 1, eb - scobe - 1).Trim();
                    var pars = ParseParametrs(params_str);
                    res = new FunctionBlock(name);
                    res.Parameters = pars;
                    if (eb + 1 < src1.Length)
                    {
                        int cpos = eb + 1;
                        if (src1[cpos] == '[')
                        {
                            int ebind = CloseBracket(src1, '[', ']', cpos);
                            res.Index = src1.Substring(cpos + 1, ebind - cpos - 1);
                            originalEnd = ebind;
                            cpos = ebind + 1;
                        }
                        if (src1.Length > cpos && src1[cpos] == '.')
                        {
                            if (!trim)
                            {
                                res.Field = src1.Substring(cpos + 1, src1.Length - cpos - 1);
                            }
                            else
                            {
                                res.Field = SelectTillServiceChar(src1, cpos + 1);
                            }
                            // originalEnd ends at the last character of the consumed text, and Original is
                            // taken up to and including it.
                            originalEnd += res.Field.Length+1;
                        }
                        if (originalEnd + 1 <= src1.Length)
                        {
                            res.Original = src1.Substring(0, originalEnd + 1);
                        }
                    }
                }
                last = eb;
            }

            return res;
        }

        /// <summary>
        /// Collects the run of letters and digits from idx and stops at the first other character
        /// or at the end.
        /// </summary>
        private static string SelectTillServiceChar(string src, int idx)
        {
            var res = "";
            for (; idx < src.Length && char.IsLetterOrDigit(src[idx]); idx++)
            {
                res += src[idx].ToString();
            }
            return res;
        }

        /// <summary>
        /// Splits on top-level commas only. A comma inside brackets or quotes stays in its
        /// parameter. Brackets inside quotes are not counted.
        /// </summary>
        static public List<String> ParseParametrs(string src)
        {
            var res = new List<string>();
            if (src != "")
            {
                int amount = 0;

                int st = 0;

                int cur = 0;
                int instr = 0;
                int inqot = 0;
                int indqot = 0;
                while (cur < src.Length)
                {
                    switch (src[cur])
                    {
                        // '*' and '+' have no effect on splitting.
                        case '*':
                            break;
                        case '+':
                            break;
                        case ',':
                            if (instr == 0 && inqot == 0 && indqot == 0)
                            {
                                // Pieces before a comma are not trimmed; only the last one is.
                                res.Add(src.Substring(st, cur - st));
                                st = cur + 1;
                                amount++;
                            }
                            break;
                        case '(':
                            if (inqot == 0 && indqot == 0) instr++;
                            break;
                        case ')':
                            if (inqot == 0 && indqot == 0) instr--;
                            break;
                        // Trace for "'a,b',c": the first quote makes instr 1 so the comma is kept,
                        // and the closing quote returns it to 0, giving "'a,b'" and "c".
                        case '\'':
                            inqot = (inqot > 0) ? inqot - 1 : inqot + 1;
                            instr += (inqot > 0) ? 1 : -1;
                            break;
                        case '"':
                            indqot = (indqot > 0) ? indqot - 1 : indqot + 1;
                            instr += (indqot > 0) ? 1 : -1;
                            break;
                    }
                    cur++;
                }

                // A trailing piece is added when it is not empty, so "a,b" yields "a" and "b".
                if (st < cur || src.Length==1)
                {
                    // A lone "," adds an empty piece at the comma and, through the Length check, a
                    // second empty piece here.
                    res.Add(src.Substring(st, cur - st).Trim());
                }
            }
            return res;
        }


        /// <summary>
        /// Text of one character or less counts as closed. Text quoted at both ends needs an even
        /// number of '"', so "a"b" with three quotes fails; other text needs equal totals of '('
        /// and ')'.
        /// </summary>
        public static bool IsClosed(string src)
        {
            bool res = true;
            var val = src.Trim();
            if (val.Length > 1)
            {
                if (val[0] == '\"' && val[val.Length - 1] == '\"')
                {
                    int inqot = val.Count(f => f == '\"');
                    res = inqot%2==0;
                }
                else
                {
                    int bopen = val.Count(f => f == '(');
                    int bclose = val.Count(f => f == ')');
                    res = bopen == bclose;
                }
                
            }
            return res;
        }
    }

    public class LeftOperatorRight
    {
        public string Left;
        public AdsCondictions Operator;
        public string Right;
        /// <summary>
        /// Raises an exception when the split does not give three parts; the operator is found by
        /// comparing the untrimmed middle part with each description.
        /// </summary>
        public LeftOperatorRight(string cond)
        {
            string[] lor = IFBlock.GetLeftOperatorRight(cond);

            if (lor.Length != 3)
            {
                throw new Exception("Wrong format of condition");
            }
            Left = lor[0].Trim();
            Right = lor[2].Trim();

            var strOp = lor[1].Trim();

            Array enumvals = Enum.GetValues(typeof(AdsCondictions));
            bool OpehFounded = false;

            foreach (AdsCondictions val in enumvals)
            {
                string desc = val.GetDescriptionAttribute().Description;
                if (lor[1] == desc)
                {
                    Operator = val;
                    OpehFounded = true;
                    break;
                }
            }
            if (!OpehFounded)
            {
                throw new Exception("Wrong format of condition");
            }
        }
    }

    /// <summary>
    /// Holds one parsed call: ToString rebuilds it as Name(p1,p2)[Index].Field and leaves out an
    /// empty Index or Field, so F with parameters "a" and "b" and Index "1" gives "F(a,b)[1]".
    /// </summary>
    public class FunctionBlock
    {
        public string Name;
        public List<string> Parameters;
        public string Index;
        public string Field;
        public string Original;
        public FunctionBlock(string name)
        {
            Name = name;
            Index = "";
            Field = "";
            Parameters = new List<string>();
        }
        public void AddParameter(string parameter)
        {
            Parameters.Add(parameter);
        }
        public override string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(Name);
            sb.Append("(");
            int i = 0;
            foreach (var str in Parameters)
            {
                sb.AppendFormat("{0}{1}", (i > 0) ? "," : "", str);
                i++;
            }
            sb.Append(")");
            if (Index != "")
            {
                sb.AppendFormat("[{0}]", Index);
            }
            if (Field != "")
            {
                sb.AppendFormat(".{0}", Field);
            }
            return sb.ToString();
        }
    }
}
