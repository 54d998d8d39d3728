/*
 * Holds one comparison of an ADS script condition: a left and a right IConditionable joined by an
 * AdsCondictions operator. Both sides can be replaced after construction while the operator stays
 * fixed. AdsIfThenAction reads the sides through GetIndicators to collect indicators and through
 * ToString to print the condition and detect duplicates.
 */
using System.Collections.Generic;
using Core.Extensions;
using SELRABEX.Common.DataStructures;

namespace TA.Script
{
    public class AdsIF
    {
        IConditionable leftPart, rightPart;
        AdsCondictions operatorOfCondition;

        public IConditionable LeftPart
        {
            get { return leftPart; }
            set { SetLeftPart(value); }
        }

        private void SetLeftPart(IConditionable value)
        {
            leftPart = value;
        }

        public IConditionable RightPart
        {
            get { return rightPart; }
            set { SetRightPart(value); }
        }

        private void SetRightPart(IConditionable value)
        {
            rightPart = value;
        }

        public AdsCondictions Operator
        {
            get { return operatorOfCondition; }
        }

        public AdsIF(IConditionable left, IConditionable right, AdsCondictions oper)
        {
            leftPart = left;
            rightPart = right;
            operatorOfCondition = oper;
        }

        /// <summary>
        /// Returns zero, one or two items, namely each side that is an AdsIndicatorDefinition, left
        /// first; sides of any other type are skipped.
        /// </summary>
        public List<AdsIndicatorDefinition> GetIndicators()
        {
            List<AdsIndicatorDefinition> strings = new List<AdsIndicatorDefinition>();

            if (leftPart is AdsIndicatorDefinition) strings.Add(leftPart as AdsIndicatorDefinition);
            if (rightPart is AdsIndicatorDefinition) strings.Add(rightPart as AdsIndicatorDefinition);

            return strings;
        }

        /// <summary>
        /// Writes left side, operator description and right side separated by spaces, each side
        /// through GetAsConditionPart with null, so both sides must be set; AdsIfThenAction
        /// compares this text, so two conditions rendering alike count as one.
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} {1} {2}",
                leftPart.GetAsConditionPart(null),
                operatorOfCondition.GetDescriptionAttribute().Description,
                rightPart.GetAsConditionPart(null));
        }

        public static bool ParseFromString(string value, out AdsIF result)
        {
            result = null;
            return result != null;
        }
		public List<AdsFuncParameter> GetNewParameters(List<AdsFuncParameter> real)
		{
			List<AdsFuncParameter> result = new List<AdsFuncParameter>();
			
			return result;
		}
    }
}
