/*
 * Regex pattern and replacement text that rewrite a call such as X.Name(a, b) under the users
 * namespace into CustomIndicator("Name", a, b).
 */
using TA.Script;

namespace MTS
{
    public static class RegExpressions
    {
        /// <summary>
        /// The params group is greedy, so it runs to the last closing parenthesis on the line.
        /// </summary>
        public static readonly string UserIndicator = "(?<indicatorRef>" + ScriptedCode.UsersNamespace + @"\.(?<indicatorName>\w+)\((?<params>.*)\))";

        public static readonly string CallUserIndicator = "CustomIndicator(\"${indicatorName}\", ${params})";
    }
}
