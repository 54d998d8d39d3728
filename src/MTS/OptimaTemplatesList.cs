/*
 * Keeps optimization parameter sets, tagged by algorithm name, in an XML file under the MTS
 * folder. Load reads the list or starts a new one, and AddToTemplates replaces one algorithm's
 * sets and rewrites the file. One static lock is shared by every instance and guards both the list
 * and the file.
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
	public class OptimaTemplatesList
	{
		protected static object lockOptimaTemplates = new object();

		private const string FileName = "OptimaTemplates.xml";

		[XmlArray]
		[XmlArrayItem(ElementName = "Template")]
		public List<TA.OptimizatonParameters> OptimaTemplates = new List<TA.OptimizatonParameters>();

		/// <summary>
		/// Serializes the whole object with an empty namespace prefix. Any exception is logged and
		/// dropped, so a failed write does not reach the caller.
		/// </summary>
		private void Save()
		{
			string path = Path.Combine(ApplicationPaths.MTS, FileName);
			if (!Directory.Exists(ApplicationPaths.MTS))
			{
				Directory.CreateDirectory(ApplicationPaths.MTS);
			}

			lock (lockOptimaTemplates)
			{
				try
				{
					XmlSerializer xmlSerializer = new XmlSerializer(typeof(OptimaTemplatesList));
					XmlWriterSettings settings = new XmlWriterSettings { Encoding = System.Text.Encoding.UTF8 };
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
					SELRABEX.Common.Helpers.LogFileManager.AddError(ex.ToString());
				}
			}
		}

		/// <summary>
		/// Never returns null: a missing file, or one that fails to deserialize, yields an empty
		/// list. A bad file is deleted, with delete errors ignored, so the next save starts fresh.
		/// </summary>
		public static OptimaTemplatesList Load()
		{
			OptimaTemplatesList res = null;
			lock (lockOptimaTemplates)
			{
				string path = Path.Combine(ApplicationPaths.MTS, FileName);
				if (!Directory.Exists(ApplicationPaths.MTS))
				{
					Directory.CreateDirectory(ApplicationPaths.MTS);
				}
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(OptimaTemplatesList));
				var needDelete = false;
				if (File.Exists(path))
				{
					using (StreamReader streamReader = new StreamReader(path))
					{
						try
						{
							res = xmlSerializer.Deserialize(streamReader) as OptimaTemplatesList;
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
			return res ?? (new OptimaTemplatesList());
		}

		/// <summary>
		/// A null or empty list changes nothing and does not save. Otherwise every earlier set of
		/// that algorithm is dropped, and the given objects, stamped with its name, take their
		/// place.
		/// </summary>
		public void AddToTemplates(string algorithmName, List<TA.OptimizatonParameters> parameters)
		{
			if (parameters == null || parameters.Count == 0)
			{
				return;
			}

			lock (lockOptimaTemplates)
			{
				OptimaTemplates.RemoveAll(x => x.AlgorithmName == algorithmName);
				parameters.ForEach(p => {
					p.AlgorithmName = algorithmName;
					OptimaTemplates.Add(p);
				});
			}

			Save();
		}

		internal List<TA.OptimizatonParameters> GetValuesByAlgorithmName(string algorithmName)
		{
			// Reads the list without taking the lock.
			return OptimaTemplates.Where(ot => ot.AlgorithmName == algorithmName).ToList();
		}
	}
}
