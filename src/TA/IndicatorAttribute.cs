/*
 * Attribute that carries a short name, a full name and an array of parameter indexes for an
 * indicator; all three are set in the constructor and stay writable afterwards.
 */
namespace TA
{
    using System;

    public class IndicatorAttribute : Attribute
    {
        public IndicatorAttribute(string shortName, string fullName, int[] paramsIndexes)
        {
            this.ShortName = shortName;
            this.FullName = fullName;
            this.ParamsIndexes = paramsIndexes;
        }

        public string FullName { get; set; }

        public int[] ParamsIndexes { get; set; }

        public string ShortName { get; set; }
    }
}
