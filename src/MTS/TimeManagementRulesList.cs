/*
 * Wraps a list of time rules, answers whether any rule allows a given server time, and converts
 * the list to and from XML text. Serialize turns each rule into a TimeManagementRuleSaveObject and
 * writes them all as one list, and CreateByDeserialize rebuilds the rules from those parameters.
 * GetChanges compares two lists by rule hash codes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace MTS
{
	public class TimeManagementRulesList
	{
		private List<ITimeManagementRule> timeManagements;

		public ReadOnlyCollection<ITimeManagementRule> GetTimeManagements()
		{
			if (timeManagements == null)
				return new List<ITimeManagementRule>().AsReadOnly();
			return timeManagements.AsReadOnly();
		}

		public int Count
		{
			get
			{
				if (timeManagements == null)
					return 0;
				return timeManagements.Count;
			}
		}

		public TimeManagementRulesList(List<ITimeManagementRule> timeManagements) 
		{
			this.timeManagements = timeManagements;
		}

		/// <summary>
		/// Rules combine with OR, and an empty list allows any time. With the rules Mon 09:00-12:00
		/// and Mon 14:00-18:00, a Monday at 13:00 gives false and 15:00 gives true.
		/// </summary>
		public bool CheckTimeOk(DateTime serverDateTime)
		{
			if (timeManagements.Count == 0)
				return true;

			bool timeOk = false;
			foreach (var timeManagement in timeManagements)
			{
				timeOk |= timeManagement.TimeOk(serverDateTime);
			}
			return timeOk;
		}

		/// <summary>
		/// Rules are matched only by GetHashCode, so a rule whose hash appears in both lists counts
		/// as unchanged. The output is one line listing the removed entries followed by the new
		/// ones, each shown as name and period joined by a colon.
		/// </summary>
		public string GetChanges(TimeManagementRulesList newList)
		{
			var resultBuilder = new StringBuilder();

			var newTimeManagements = newList.GetTimeManagements();

			var removedHashes = timeManagements.Select(r => r.GetHashCode()).Except(
				newTimeManagements.Select(r => r.GetHashCode()));
			var removedTimeManagements = timeManagements.Where(r => removedHashes.Contains(r.GetHashCode()));

			foreach (var removed in removedTimeManagements)
			{
				var removedString = string.Join(": ", removed.RuleNameDescription());

				resultBuilder.Append(string.Format(" #Удалено -> {0}", removedString));
			}

			var createdHashes = newTimeManagements.Select(r => r.GetHashCode()).Except(
				timeManagements.Select(r => r.GetHashCode()));
			var createdTimeManagements = newTimeManagements.Where(r => createdHashes.Contains(r.GetHashCode()));

			foreach (var created in createdTimeManagements)
			{
				var createdString = string.Join(": ", created.RuleNameDescription());

				resultBuilder.Append(string.Format(" #Новое -> {0}", createdString));
			}

			return resultBuilder.ToString();
		}

		/// <summary>
		/// Blank input returns null rather than an empty list. Entries without parameters are
		/// skipped, and only the WorkPeriod type is rebuilt, so other types are dropped. A repeated
		/// parameter key makes ToDictionary throw.
		/// </summary>
		public static TimeManagementRulesList CreateByDeserialize(string str)
		{
			if (string.IsNullOrWhiteSpace(str))
				return null;

			var xmlSerializer = new XmlSerializer(typeof(List<TimeManagementRuleSaveObject>));
			List<TimeManagementRuleSaveObject> targets = null;

			using (StringReader textReader = new StringReader(str))
			{
				targets = xmlSerializer.Deserialize(textReader) as List<TimeManagementRuleSaveObject>;
			}

			var timeManagers = new List<ITimeManagementRule>();

			foreach (var saveObject in targets)
			{
				if (saveObject.ElementParameters == null) continue;

				var pDic = saveObject.ElementParameters.ToDictionary(k => k.key, v => v.value);

				switch (saveObject.TimeManagementType)
				{
					case TimeManagementRuleType.WorkPeriod:
						timeManagers.Add(new TimeManagementWorkPeriod(saveObject.TimeManagementName, pDic));
						break;
				}
			}

			return new TimeManagementRulesList(timeManagers);
		}

		public string Serialize()
		{
			if (timeManagements == null)
				return null;

			List<TimeManagementRuleSaveObject> saveObjects = new List<TimeManagementRuleSaveObject>();
			foreach (ITimeManagementRule item in timeManagements)
			{
				saveObjects.Add(item.Serialize());
			}

			var xmlSerializer = new XmlSerializer(typeof(List<TimeManagementRuleSaveObject>));
			var settings = new XmlWriterSettings { Encoding = Encoding.UTF8 };

			using (var textWriter = new StringWriter())
			{
				var ns = new XmlSerializerNamespaces();
				// Mapping the empty prefix to the empty namespace stops the serializer from adding
				// its default xsi and xsd namespace declarations.
				ns.Add("", "");
				xmlSerializer.Serialize(textWriter, saveObjects, ns);
				textWriter.Close();
				return textWriter.ToString();
			}
		}

		public List<string[]> GetTimeManagementRulesStrings()
		{
			if (timeManagements == null)
				return null;

			var result = new List<string[]>();

			// Sorted by rule name so the rows come out in a stable order, whatever the order of
			// the list.
			var tmsOrdered = timeManagements.OrderBy(t => t.TimeManagementRuleName);

			foreach (var tm in tmsOrdered)
			{
				result.Add(tm.RuleNameDescription());
			}

			return result;
		}
	}
}
