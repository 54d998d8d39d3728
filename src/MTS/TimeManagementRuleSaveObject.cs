/*
 * Carries one time rule in a form XmlSerializer can write and read: the rule type, its name as an
 * XML attribute, and a list of named numeric parameters.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

namespace MTS
{
	public class TimeManagementRuleSaveObject
	{
		public TimeManagementRuleType TimeManagementType;

		[XmlAttribute]
		public string TimeManagementName;

		[XmlArray()]
		[XmlArrayItem("ElementParameters")]
		public List<TimeManagementRuleSaveObjectParameter> ElementParameters { get; set; }

		public TimeManagementRuleSaveObject()
		{
			ElementParameters = new List<TimeManagementRuleSaveObjectParameter>();
		}

		public void AddParameter(string name, double value)
		{
			ElementParameters.Add(new TimeManagementRuleSaveObjectParameter() { key = name, value = value });
		}
	}
}
