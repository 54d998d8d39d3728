/*
 * Keeps a list of time-management rule templates and stores it in an XML file in the MTS
 * application folder. The rule list turns itself into one string, which is saved as a single XML
 * string element; Load reads that string back and rebuilds the list from it. Instances come only
 * from Load, and SetList saves at once, so the file follows every change. A static lock keeps file
 * reads and writes from overlapping.
 */
namespace MTS
{
    using SELRABEX.Common.Helpers;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;

    public class TemplatesTimeManagementRulesList
    {
        /// <summary>
        /// Shared by every instance and by the static Load, so Save and Load take the same lock.
        /// </summary>
        protected static object lockTimeManagementRulesTemplates = new object();

        private const string FileName = "TimeManagementRulesTemplates.xml";

        private TimeManagementRulesList timeManagementRuleList = new TimeManagementRulesList(new List<ITimeManagementRule>());

        private TemplatesTimeManagementRulesList(TimeManagementRulesList timeManagementRuleList)
        {
            this.timeManagementRuleList = timeManagementRuleList;
        }

        /// <summary>
        /// Returns a new empty list when no rule list is held.
        /// </summary>
        public IList<ITimeManagementRule> GetTimeManagementWorkPeriods()
        {
            if (this.timeManagementRuleList == null)
            {
                return new List<ITimeManagementRule>();
            }
            else
            {
                return this.timeManagementRuleList.GetTimeManagements();
            }
        }

        public void SetList(List<ITimeManagementRule> newList)
        {
            // The new list is written to disk immediately; a failed write is logged and the
            // exception is rethrown to the caller.
            this.timeManagementRuleList = new TimeManagementRulesList(newList);
            this.Save();
        }

        private void Save()
        {
            string path = Path.Combine(ApplicationPaths.MTS, FileName);
            if (!Directory.Exists(ApplicationPaths.MTS))
            {
                Directory.CreateDirectory(ApplicationPaths.MTS);
            }

            lock (lockTimeManagementRulesTemplates)
            {
                try
                {
                    // The serializer handles a plain string, so the file holds the rule list's own
                    // string form inside one element. The empty namespace mapping keeps namespace
                    // declarations off the root.
                    XmlSerializer xs = new XmlSerializer(typeof(string));
                    XmlWriterSettings settings = new XmlWriterSettings() { Encoding = Encoding.UTF8 };
                    using (XmlWriter writer = XmlWriter.Create(path, settings))
                    {
                        XmlSerializerNamespaces xmlns = new XmlSerializerNamespaces();
                        xmlns.Add("", "");
                        xs.Serialize(writer, this.timeManagementRuleList.Serialize(), xmlns);
                        writer.Close();
                    }
                }
                catch (Exception e)
                {
                    LogFileManager.AddError(e.ToString());
                    throw e;
                }
            }
        }

        /// <summary>
        /// A missing file leaves the string null, and it is still handed to CreateByDeserialize;
        /// any exception there yields an empty rule list.
        /// </summary>
        public static TemplatesTimeManagementRulesList Load()
        {
            string responseJson = null;
            lock (lockTimeManagementRulesTemplates)
            {
                string path = Path.Combine(ApplicationPaths.MTS, FileName);
                if (!Directory.Exists(ApplicationPaths.MTS))
                {
                    Directory.CreateDirectory(ApplicationPaths.MTS);
                }

                XmlSerializer xs = new XmlSerializer(typeof(string));
                if (File.Exists(path))
                {
                    bool error = false;
                    using (var reader = new StreamReader(path))
                    {
                        try
                        {
                            // A file that fails to deserialize is deleted after the reader closes,
                            // any failure to delete is ignored, and the string stays null.
                            responseJson = xs.Deserialize(reader) as string;
                        }
                        catch (Exception)
                        {
                            error = true;
                        }
                    }

                    if (error)
                    {
                        try
                        {
                            File.Delete(path);
                        }
                        catch { }
                    }
                }
            }

            // Parsing runs after the lock is released and works only on the string already read.
            try
            {
                TimeManagementRulesList timeManagementRulesList = TimeManagementRulesList.CreateByDeserialize(responseJson);
                return new TemplatesTimeManagementRulesList(timeManagementRulesList);
            }
            // любая ошибка порождает пустой список
            catch
            {
                return new TemplatesTimeManagementRulesList(new TimeManagementRulesList(new List<ITimeManagementRule>()));
            }
        }
    }
}
