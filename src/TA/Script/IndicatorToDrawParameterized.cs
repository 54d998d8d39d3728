/*
 * A drawable indicator template whose parameter values are strings, each either the name of an
 * entry in a value map or a numeric literal. GetIndicatorToDraw resolves those strings into a
 * numeric IndicatorToDraw. HashCode is built from the unresolved strings, so it identifies the
 * template rather than any particular resolved values.
 */
using System.Collections.Generic;
using System.Text;

namespace TA.Script
{
    public class IndicatorToDrawParameterized : IIndicatorToDraw
    {
        public IndicatorToDrawParameterized(string name, Dictionary<string, string> parameters, bool basedOnGlobalVariable = false)
        {
            Name = name;
            Parameters = parameters;
            BasedOnGlobalVariable = basedOnGlobalVariable;
        }

        public string Name { get; private set; }
        public Dictionary<string, string> Parameters { get; private set; }
        public bool BasedOnGlobalVariable { get; private set; }

        #region IIndicatorToDraw Members

        public IndicatorToDraw GetIndicatorToDraw(Dictionary<string, double> paramValues)
        {
            var newParams = new Dictionary<string, double>();
            foreach (var param in Parameters.Keys)
            {
                var paramValue = Parameters[param];
                // A map lookup takes precedence: a string that is a key in paramValues uses the
                // mapped value even if it would also parse as a number. Otherwise double.TryParse
                // (current culture) is tried, and a string that fails to parse is left out.
                if (paramValues.ContainsKey(paramValue))
                {
                    newParams.Add(param, paramValues[paramValue]);
                }
                else
                {
                    double val;
                    if(double.TryParse(paramValue, out val))
                    {
                        newParams.Add(param, val);
                    }
                }
            }
            // If any parameter was left unresolved, the result is null. For example,
            // {"period":"N"} with "N" missing from paramValues gives 0 resolved values against 1
            // parameter, so null is returned.
            if (newParams.Count != Parameters.Count)
            {
                return null;
            }
            return new IndicatorToDraw(Name, newParams);
        }

        public string HashCode
        {
            get
            {
                var res = new StringBuilder($"{Name}");
                foreach (var keyVal in Parameters)
                {
                    res.AppendFormat("|{0}|{1}", keyVal.Key, keyVal.Value);
                }
                return res.ToString();
            }
        }
        #endregion
    }
}
