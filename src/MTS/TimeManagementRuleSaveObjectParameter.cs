/*
 * One named numeric rule parameter, with both parts stored as XML attributes.
 */
using System.Xml.Serialization;

namespace MTS
{
	public class TimeManagementRuleSaveObjectParameter
	{
		[XmlAttribute]
		public string key;
		[XmlAttribute]
		public double value;
	}
}
