/*
 * A drawable indicator whose parameters are already numbers, so GetIndicatorToDraw ignores the
 * values passed in and returns this instance. HashCode joins the name with each key and value in
 * enumeration order; for example, name "A" with p=5 gives "A|p|5". The value text is formatted
 * with the current culture.
 */
using System.Collections.Generic;
using System.Text;

namespace TA.Script
{
    public class IndicatorToDraw : IIndicatorToDraw
    {
        public IndicatorToDraw(string name, Dictionary<string, double> parameters)
        {
            Name = name;
            Parameters = parameters;
        }

        public string Name { get; private set; }
        public Dictionary<string, double> Parameters { get; private set; }

        #region IIndicatorToDraw Members

        public IndicatorToDraw GetIndicatorToDraw(Dictionary<string, double> paramValues)
        {
            return this;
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
