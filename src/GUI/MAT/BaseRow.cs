/*
 * Each row pairs a site-side item of type T with the name, hash, change date and path of the
 * matching local script. Subclasses decide the UpdateAction from those values. Action and
 * FutureAction turn that action into display text using attributes on the enum value.
 */
using SELRABEX.Common.DataStructures;
using System;

namespace GUI.MAT
{
    public abstract class BaseRow<T>
    {
        public BaseRow(T siteT) 
        { SiteItem = siteT; }

        public T SiteItem { get; set; }
        public string LocalName { get; set; }
        public string LocalHash { get; set; }
        public DateTime LocalUpdateDate { get; set; }

        public string LocalUpdateDateStr
        {
            get
            {
                // An unset date stays at DateTime.MinValue and is shown as an empty cell rather
                // than as a year-one timestamp.
                if (LocalUpdateDate == DateTime.MinValue)
                    return string.Empty;
                else
                    return LocalUpdateDate.ToString("dd.MM.yyyy HH:mm");
            }
        }
        public string LocalPath { get; set; }

        public abstract UpdateAction UpdateActionField { get; }


        public string Action
        {
            get { return EnumExtensions.DescriptionAttr(UpdateActionField); }
        }

        public string FutureAction
        {
            get
            {
                var attr = EnumExtensions.AttrOfType<EnumDescriptionAttribute>(UpdateActionField);
                if (attr != null)
                    return attr.Text;
                return string.Empty;
            }
        }
    }
}
