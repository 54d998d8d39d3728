/*
 * Turns script text into condition/action objects: ExtractIfBlocks splits the source into IF
 * blocks and attaches any "///" line written just before each one, and ExtractIfThenBlocks turns
 * each block into an AdsIfThenAction. Each condition side and each action argument goes through
 * ExtractCondition. It tries, in order, a function or indicator call, an input series, a named
 * parameter, a SignalPriceType or InnerSystemSounds member, and finally a literal.
 * ExtractSystemFunction calls ExtractCondition again for each call argument, so nested calls are
 * resolved depth-first. The only shared state is the static counter behind GetNextIndex.
 */
namespace TA.Script
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// The IfThenParser.
    /// </summary>
    public class IfThenParser
    {
        /// <summary>
        /// The index.
        /// </summary>
        private static int _index;

        /// <summary>
        /// The extract if blocks.
        /// </summary>
        /// <param name="src">
        /// The src.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        public static List<IFBlock> ExtractIfBlocks(string src)
        {
            // Each block found is added to the result in the order ParseIf returns it.
            var result = new List<IFBlock>();
            var i = 0;
            // The block starts non-null only so the loop body runs at least once; the loop ends on
            // the first null from ParseIf.
            var block = new IFBlock();
            while (block != null)
            {
                // ParseIf moves i forward through src by reference, so each call resumes after the
                // previous block.
                block = IFBlock.ParseIf(src, ref i);
                if (block != null)
                {
                    // Walks back from the character before the block over characters IsServiceChar
                    // accepts, to find the last text on the line that holds a possible comment.
                    var q = block.BlockStart - 1;
                    while (q > 0 && IFBlock.IsServiceChar(src[q]))
                    {
                        q--;
                    } 

                    // When the walk reaches index 0, no comment is looked for.
                    if (q > 0)
                    {
                        // endLine keeps the index of the last character of the comment line, so
                        // the comment text ends there inclusively.
                        int endLine = q;
                        // Walks back to the start of that line; q++ below then steps past the line
                        // break.
                        while (src[q] != '\n' && src[q] != '\r' && q > 0)
                        {
                            q--;
                        }

                        q++;
                        while (IFBlock.IsServiceChar(src[q]) && q < src.Length - 1)
                        {
                            q++;
                        }

                        // Example: for "/// ok" starting at q = 0, endLine is 5 and the comment is
                        // Substring(4, 5 - 3) = "ok", which skips the three slashes and the one
                        // character after them.
                        if (src.Substring(q, 3) == "///")
                        {
                            block.Comment = src.Substring(q + 4, endLine - (q + 3));
                        }
                    }

                    result.Add(block);
                }
            }

            return result;
        }

        /// <summary>
        /// The extract if then blocks.
        /// </summary>
        /// <param name="src">
        /// The src.
        /// </param>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <param name="inputs">
        /// The inputs.
        /// </param>
        /// <param name="asIs">
        /// The as is.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        public static List<AdsIfThenAction> ExtractIfThenBlocks(
            string src,
            List<AdsFuncParameter> parameters,
            List<AdsInput> inputs,
            bool asIs = false
        )
        {
            var result = new List<AdsIfThenAction>();
            var ifs = ExtractIfBlocks(src);

            foreach (var block in ifs)
            {
                // The comment attached by ExtractIfBlocks passes straight into the action.
                var adsIfThenAction = new AdsIfThenAction { Comment = block.Comment };

                var ifParts = ParseIfBlock(block, parameters, inputs);
                foreach (var condition in ifParts)
                {
                    adsIfThenAction.AddCondition(condition);
                }

                var thenParts = ParseThenBlock(block, parameters, inputs);

                // If no action parses, or asIs is set, the raw then-text is stored whole in
                // AllActionsAsIs instead of as parsed actions.
                if (thenParts.Count > 0 && !asIs)
                {
                    foreach (var thenPart in thenParts)
                    {
                        adsIfThenAction.AddAction(thenPart);
                    }
                } 
                else
                {
                    adsIfThenAction.AllActionsAsIs = block.ThenPart;
                }

                result.Add(adsIfThenAction);
            }

            return result;
        }

        /// <summary>
        /// The parse if block.
        /// </summary>
        /// <param name="block">
        /// The block.
        /// </param>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <param name="inputs">
        /// The inputs.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        public static List<AdsIF> ParseIfBlock(
            IFBlock block,
            List<AdsFuncParameter> parameters,
            List<AdsInput> inputs
        )
        {
            var result = new List<AdsIF>();

            foreach (var condition in block.Conditions)
            {
                // A condition missing either side is skipped without error.
                if (condition.Left == "" || condition.Right == "")
                {
                    continue;
                }

                // value is true here, so literal sides become AdsConstant or AdsValue objects
                // rather than AdsFuncParameter.
                IConditionable left = ExtractCondition(condition.Left, parameters, inputs, true, false);
                IConditionable right = ExtractCondition(condition.Right, parameters, inputs, true, false);

                if (left != null && right != null)
                {
                    result.Add(new AdsIF(left, right, condition.Operator));
                }
            }

            return result;
        }

        /// <summary>
        /// The parse then block.
        /// </summary>
        /// <param name="block">
        /// The block.
        /// </param>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <param name="inputs">
        /// The inputs.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        public static List<AdsAction> ParseThenBlock(
            IFBlock block,
            List<AdsFuncParameter> parameters,
            List<AdsInput> inputs
        )
        {
            var result = new List<AdsAction>();

            foreach (var action in block.Actions)
            {
                int len;
                // Entries that don't read as a function call with parameters are dropped.
                var parsedAction = IFBlock.ExtractFunctionAndParameters(action, out len);

                if (parsedAction != null)
                {
                    var arguments = new List<IConditionable>();
                    // The first parse uses an empty argument list only to learn which action this
                    // is. ShowMessage arguments may then keep plain text (allowString), and other
                    // actions' non-numeric literals stay numeric.
                    var res = AdsAction.Parse(parsedAction.Name, arguments);

                    if (res != null)
                    {
                        arguments.AddRange(
                            (from t in parsedAction.Parameters
                             select ExtractCondition(t, parameters, inputs, false, res.Action == AvailableActions.ShowMessage))
                                .Where(cond => cond != null));

                        // The action is parsed again, now with the filled argument list; it is
                        // kept only if this second parse also succeeds.
                        res = AdsAction.Parse(parsedAction.Name, arguments);
                        if (res != null)
                        {
                            result.Add(res);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The extract condition.
        /// </summary>
        /// <param name="src">
        /// The src.
        /// </param>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <param name="inputs">
        /// The inputs.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="allowString">
        /// The allow string.
        /// </param>
        /// <returns>
        /// The <see cref="IConditionable"/>.
        /// </returns>
        public static IConditionable ExtractCondition(
            string src,
            List<AdsFuncParameter> parameters,
            List<AdsInput> inputs,
            bool value,
            bool allowString
        )
        {
            IConditionable res = null;

            int len;
            // A call form in src is tried first, so an indicator or function name takes precedence
            // over a series or parameter of the same text.
            var func = IFBlock.ExtractFunctionAndParameters(src, out len);
            if (func != null)
            {
                res = ExtractSystemFunction(func, parameters, inputs);
            }

            if (res == null)
            {
                res = ExtractSeries(src, inputs);
            }

            if (res == null)
            {
                res = ExtractParameter(src, parameters);
            }

            if (res == null)
            {
                res = ExtractPredefinedValue(src);
            }

            if (res == null)
            {
                res = ExtractValue(src, allowString);
                // The literal's value is formatted with the invariant culture, so "1.5" stays
                // "1.5" under any locale. The text "NaN" marks a non-numeric input, and the
                // original src is used instead.
                var valueTmp = ((AdsFuncParameter)res).parValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (valueTmp == "NaN")
                {
                    valueTmp = src;
                }

                if (value)
                {
                    // A constant name known to AdsConstant.Parse wins; any other text becomes an
                    // AdsValue.
                    res = AdsConstant.Parse(valueTmp) ?? new AdsValue(valueTmp);
                }
            }

            return res;
        }

        /// <summary>
        /// The get next index.
        /// </summary>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public static int GetNextIndex()
        {
            // Returns the value after incrementing, so the first call returns 1.
            return _index = _index + 1;
        }

        /// <summary>
        /// The extract value.
        /// </summary>
        /// <param name="src">
        /// The src.
        /// </param>
        /// <returns>
        /// The <see cref="IConditionable"/>.
        /// </returns>
        public static IConditionable ExtractValue(string src, bool allowString = false)
        {
            // NaN is the fallback, so a NaN result marks text that doesn't parse as a number.
            double dres = AdsFuncParameter.ExtractDouble(src, double.NaN, true);
            AdsFuncParameter res = null;
            // Non-numeric text is kept as a string only when allowString is set; otherwise the
            // parameter holds NaN.
            if (double.IsNaN(dres) & allowString)
            {
                res = new AdsFuncParameter("", src);
            }
            else
            {
                res = new AdsFuncParameter("", dres);
            }

            return res;
        }

        /// <summary>
        /// The extract predefined value.
        /// </summary>
        /// <param name="src">
        /// The src.
        /// </param>
        /// <returns>
        /// The <see cref="IConditionable"/>.
        /// </returns>
        public static IConditionable ExtractPredefinedValue(string src)
        {
            // The pattern is not anchored, so it matches such a member name anywhere inside src.
            var rx = new Regex(@"(?<enumType>SignalPriceType|InnerSystemSounds)\.(?<enumValue>\w+)", RegexOptions.CultureInvariant);

            var m = rx.Match(src);
            if (!m.Success)
            {
                return null;
            }

            var enumType = m.Groups["enumType"].Captures[0].Value;
            var enumValue = m.Groups["enumValue"].Captures[0].Value;

            // The enum type is looked up by name in the TA.Script namespace of the TA assembly; an
            // unknown type name gives null.
            var t = Type.GetType(string.Format("TA.Script.{0}, TA", enumType));
            if (t == null)
            {
                return null;
            }

            // Enum.Parse throws on a member name the enum does not define, so unknown members fail
            // here by exception rather than by returning null.
            var e = Enum.Parse(t, enumValue);
            if (e == null)
            {
                return null;
            }

            // The result holds only the member name as text, not the parsed enum value.
            return new AdsFuncParameter("", enumValue);
        }

        /// <summary>
        /// The extract system function.
        /// </summary>
        /// <param name="func">
        /// The func.
        /// </param>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <param name="inputs">
        /// The inputs.
        /// </param>
        /// <returns>
        /// The <see cref="IConditionable"/>.
        /// </returns>
        public static IConditionable ExtractSystemFunction(
            FunctionBlock func,
            List<AdsFuncParameter> parameters,
            List<AdsInput> inputs
        )
        {
            IConditionable res = null;

            List<IConditionable> args = new List<IConditionable>();
            foreach (var parameter in func.Parameters)
            {
                // Arguments are resolved before the function name is checked, and any argument
                // that resolves to null is left out of args.
                var param = ExtractCondition(parameter, parameters, inputs, false, false);
                if (param != null)
                {
                    args.Add(param);
                }
            }

            // Indicator names are resolved through the scripts manager first; other function kinds
            // are tried only when no indicator matches.
            res = ScriptsManager.Instance.GetIndicator(func.Name);
            if (res != null) 
            {
                var indicator = res as AdsIndicatorDefinition;
                // An indicator call needs its input stream first, followed by exactly one argument
                // per indicator parameter; any other shape throws.
                if (args.Count != indicator.IndicatorParameters.Count + 1 || !(args[0] is AdsInputStream))
                {
                    throw new Exception("ExtractSystemFunction: Wrong format");
                }

                int index = 0; 
                // A quoted index selects a named result stream if CalculatedPoints has it, and
                // bars-backward stays 0. An unquoted index is read as bars back, with 0 when it
                // doesn't parse.
                if (func.Index.Contains('"')) 
                {
                    string unquote = func.Index.Replace("\"", "");
                    if (indicator.CalculatedPoints.ContainsKey(unquote))
                    {
                        indicator.ResultStream = unquote;
                    }
                }
                else
                {
                    int.TryParse(func.Index, out index);
                }
                indicator.BarsBackward = index;
                
                if (func.Field != "")
                {
                    int i = 0;
                    // A GetValue field overrides both stream and offset: GetValue("Upper", 2)
                    // gives ResultStream "Upper" and BarsBackward 2. A field that isn't a call is
                    // used as the stream name.
                    var field = IFBlock.ExtractFunctionAndParameters(func.Field, out i);
                    if (field != null) 
                    {
                        switch (field.Name)
                        {
                            case "GetValue":
                                indicator.ResultStream = field.Parameters[0].Replace("\"", "");
                                indicator.BarsBackward = int.Parse(field.Parameters[1]);
                                break;
                        }
                    }
                    else 
                    {
                        indicator.ResultStream = func.Field;
                    }
                }
                
                indicator.Access2Stream = args[0];

                // Arguments after the first fill IndicatorParameters in order. When an argument's
                // text names a script parameter, that parameter object is bound instead of the
                // literal.
                for (int i = 1; i < args.Count; i++)
                {
                    object val = ((AdsFuncParameter)args[i]).GetAsConditionPart();
                    var parameter = ExtractParameter(val.ToString(), parameters);
                    if (parameter != null)
                    {
                        val = parameter;
                    }

                    indicator.IndicatorParameters[i - 1].SetValue(val);
                    // The optimization parameters are reset after every value set, so they follow
                    // the latest assignment.
                    indicator.ResetIndicatorFunctionParametersForOptimization();
                }
            }

            if (res == null)
            {
                // Each non-indicator kind is tried in turn (money, argumented function, time,
                // date, time stream); the first non-null wins, and null is returned when none
                // match.
                res = AdsMoney.Parse(func.Name);
            }

            if (res == null)
            {
                res = AdsArgumented.Parse(func.Name, args);
            }

            if (res == null)
            {
                res = AdsTime.Parse(func.Name, args);
                if (res == null)
                {
                    res = AdsDate.Parse(func.Name, args);
                }

                if (res == null)
                {
                    res = AdsTimeStream.Parse(func.Name, args);
                }
            }

            return res;
        }

        /// <summary>
        /// The extract parameter.
        /// </summary>
        /// <param name="src">
        /// The src.
        /// </param>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <returns>
        /// The <see cref="IConditionable"/>.
        /// </returns>
        private static IConditionable ExtractParameter(string src, List<AdsFuncParameter> parameters)
        {
            // src is matched against the script's declared parameters by AdsFuncParameter.Parse.
            return AdsFuncParameter.Parse(src, parameters);
        }

        /// <summary>
        /// The extract indicator.
        /// </summary>
        /// <param name="src">
        /// The src.
        /// </param>
        /// <param name="parameters">
        /// The parameters.
        /// </param>
        /// <param name="inputs">
        /// The inputs.
        /// </param>
        /// <returns>
        /// The <see cref="IConditionable"/>.
        /// </returns>
        private static IConditionable ExtractIndicator(string src, List<AdsFuncParameter> parameters, List<AdsInput> inputs)
        {
            return null;
        }

        /// <summary>
        /// The extract series.
        /// </summary>
        /// <param name="src">
        /// The src.
        /// </param>
        /// <param name="inputs">
        /// The inputs.
        /// </param>
        /// <returns>
        /// The <see cref="IConditionable"/>.
        /// </returns>
        private static IConditionable ExtractSeries(string src, List<AdsInput> inputs)
        {
            // src is matched against the script's inputs by AdsInputStream.Parse.
            return AdsInputStream.Parse(src, inputs);
        }
    }
}
