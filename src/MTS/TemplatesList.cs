/*
 * Keeps TemplateOfMTS entries in Templates.xml under the MTS folder, with one static lock over the
 * list and the file. AddToTemplates writes a test and a non-test template for the worker's
 * strategy name, and RemoveTemplateByName drops every template with that name. ApplyTemplate
 * pushes the one matching the worker's name and kind onto the worker.
 */
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace MTS
{
	public class TemplatesList
	{
		protected static object lockMtsTemplates = new object();

		private const string FileName = "Templates.xml";

		[XmlArray]
		[XmlArrayItem(ElementName = "Template")]
		public List<TemplateOfMTS> Templates = new List<TemplateOfMTS>();

		private void Save()
		{
			string path = Path.Combine(ApplicationPaths.MTS, FileName);
			if (!Directory.Exists(ApplicationPaths.MTS))
			{
				Directory.CreateDirectory(ApplicationPaths.MTS);
			}

			lock (lockMtsTemplates)
			{
				try
				{
					XmlSerializer xmlSerializer = new XmlSerializer(typeof(TemplatesList));
					XmlWriterSettings settings = new XmlWriterSettings {Encoding = System.Text.Encoding.UTF8};
					using (XmlWriter xmlWriter = XmlWriter.Create(path, settings))
					{
						XmlSerializerNamespaces xmlNs = new XmlSerializerNamespaces();
						xmlNs.Add("", "");
						xmlSerializer.Serialize(xmlWriter, this, xmlNs);
						xmlWriter.Close();
					}

				}
				catch (Exception ex)
				{
					LogFileManager.AddError(ex.ToString());
				}
			}
		}

		/// <summary>
		/// A missing or unreadable file gives an empty list, and an unreadable file is deleted,
		/// with delete errors ignored.
		/// </summary>
		public static TemplatesList Load()
		{
			TemplatesList res = null;
			
			lock (lockMtsTemplates)
			{
				string path = Path.Combine(ApplicationPaths.MTS, FileName);
				if (!Directory.Exists(ApplicationPaths.MTS))
				{
					Directory.CreateDirectory(ApplicationPaths.MTS);
				}
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(TemplatesList));
				if (File.Exists(path))
				{
					bool needDelete = false;
					using (StreamReader streamReader = new StreamReader(path))
					{
						try
						{
							res = xmlSerializer.Deserialize(streamReader) as TemplatesList;
						}
						catch (Exception)
						{
							needDelete = true;
						}
					}
					if (needDelete)
					{
						try
						{
							File.Delete(path);
						}
						catch 
						{
						}
					}
				}
			}
			return res ?? (new TemplatesList());
		}

		public void AddToTemplates(MTSWorker mts)
		{
			lock (lockMtsTemplates)
			{
				// Taken before removal: the old slippage, limits and capital, keyed by Test, are
				// reused below for the opposite kind. Two stored templates with the same name and
				// Test make ToDictionary throw.
				var earlierParams = Templates.Where(x => x.TemplateByName(mts)).ToDictionary(key => key.Test, val => new { slip = val.OrderSlippage, max = val.MaxLong, min = val.MinShort, startCap = val.StartCapital });
				Templates.RemoveAll(x => x.TemplateByName(mts));
				var sameKindTemplate = mts.GetParametersOfMTS() as TemplateOfMTS;
				Templates.Add(sameKindTemplate);

				var oppositeKindTemplate = mts.GetParametersOfMTS() as TemplateOfMTS;
				// The second template serves the other kind of worker.
				oppositeKindTemplate.Test = !oppositeKindTemplate.Test;

				// Example: saving from a testing worker when a non-test template had slippage 0.1
				// gives a new non-test template with the worker's settings, but with slippage,
				// MaxLong, MinShort and StartCapital from the old one. With no old one, it keeps
				// the worker's values.
				if (earlierParams.ContainsKey(oppositeKindTemplate.Test))
				{
					oppositeKindTemplate.OrderSlippage = earlierParams[oppositeKindTemplate.Test].slip;
					oppositeKindTemplate.MaxLong = earlierParams[oppositeKindTemplate.Test].max;
					oppositeKindTemplate.MinShort = earlierParams[oppositeKindTemplate.Test].min;
					oppositeKindTemplate.StartCapital = earlierParams[oppositeKindTemplate.Test].startCap;
				}

				Templates.Add(oppositeKindTemplate);
			}

			Save();
		}

		public void RemoveTemplateByName(string templateName)
		{
			lock (lockMtsTemplates)
			{
				// Removes every template of that name, test and non-test alike.
				Templates.RemoveAll(x => x.Name == templateName);
			}
			Save();
		}

		public void ApplyTemplate(MTSWorker mts, IList<ITimeManagementRule> list)
		{
			// With no template for this name and kind, the worker is left unchanged. The list is
			// read without taking the lock.
			var template = Templates.FirstOrDefault(x => x.TemplateByNameAndTest(mts));
			if (template != null)
			{
				template.Apply(mts, list);
			}
		}
	}
}
