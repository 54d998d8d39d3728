/*
 * Attribute carrying a text for AdsCondictions members, which GetDescription reads back by
 * reflection.
 */
using System;
using System.Reflection;

namespace TA.Script
{
    public class ConditionDescription : Attribute
    {
        private String Description;

        public ConditionDescription(string desc)
        {
            Description = desc;
        }

        public static string GetDescription(AdsCondictions condition)
        {
            string res = "";

            Type type = condition.GetType();
            // Looks up the member named by the value's text and returns the first
            // ConditionDescription on it; an undefined value or a member without the attribute
            // gives an empty string.
            MemberInfo[] memInfo = type.GetMember(condition.ToString());

            if (memInfo != null && memInfo.Length > 0)
            {
                object[] attrs = memInfo[0].GetCustomAttributes(typeof(ConditionDescription), false);

                if (attrs != null && attrs.Length > 0)
                {
                    return ((ConditionDescription)attrs[0]).Description;
                }
            }

            return res;
        }
    }
}
