/*
 * Saves the public fields and properties marked with SaveInConfig into named XML elements under
 * UserConfig/Templates and reads them back into objects, so a window's settings are stored per
 * form or control type. FillTemplate and LoadTemplate walk the members by reflection and pass each
 * one to SaveValue or LoadValue, which pick an encoding from the member's type name and write or
 * read an element keyed ClassName.MemberName. The SaveTemplate overloads clear a type's node and
 * refill it. The ApplyTemplate overloads find the node by FormType, load the controls and then the
 * form, and use GetControlType to find the class name that forms the keys. LoadTemplate keeps its
 * work list in one static list shared by all calls, and CopyTo copies every template's inner XML
 * into another XmlConfig.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Drawing;
using SELRABEX.Common.Helpers;
using GUI.Charting;
using ChartEngines.Interfaces;
using QueueIndicator = GUI.QueueControl.QueueIndicator;

namespace GUI
{
    public class Templates
    {
        /// <summary>
        /// Configuration document that every instance method reads and writes; the static methods
        /// take their XmlConfig as a parameter instead.
        /// </summary>
        public XmlConfig Config;

        public Templates(XmlConfig config)
        {
            Config = config;
        }

        /// <summary>
        /// Work list of the members LoadTemplate is loading. It is static, so every Templates
        /// instance shares it, and each LoadTemplate call clears and refills it, so its contents
        /// only mean something during one call.
        /// </summary>
        static readonly List<FieldAndSaveIn> fields2Load = new List<FieldAndSaveIn>();
        /// <summary>
        /// Sorts that list by SaveInConfig.Order in ascending order, so members with a lower Order
        /// are loaded first.
        /// </summary>
        static readonly FieldInfoComparer comparer = new FieldInfoComparer();


        /// <summary>
        /// Writes one member under templateNode as an element named Name. The encoding is picked by
        /// the short type name, so any type called Color or Font is handled the same way whatever
        /// its namespace. Several values are stored in a widened or numeric form that LoadValue
        /// reads back through the same type name. A type with no case, no matching collection case
        /// and no enum type is logged, and nothing is written for it.
        /// </summary>
        private static void SaveValue(XmlConfig config, XmlElement templateNode, string Name, Type type, object value)
        {

            switch (type.Name)
            {
                case "Color":
                    config.AppendNode(templateNode, Name, ((Color)value));
                    break;
                case "Font":
                    config.AppendNode(templateNode, Name, ((Font)value));
                    break;
                case "Boolean":
                    config.AppendNode(templateNode, Name, (bool)value);
                    break;
                case "Int32":
                    config.AppendNode(templateNode, Name, (int)value);
                    break;
                case "Int64":
                    config.AppendNode(templateNode, Name, (long)value);
                    break;
                case "Double":
                    config.AppendNode(templateNode, Name, (double)value);
                    break;
                // SeriesStyle and PeriodTypes are stored as their integer values by unboxing to
                // int; LoadValue casts only SeriesStyle back to its enum.
                case "SeriesStyle":
                    config.AppendNode(templateNode, Name, (int)value);
                    break;
                case "PeriodTypes":
                    config.AppendNode(templateNode, Name, (int)value);
                    break;
                // IntervalDescription writes itself; LoadValue rebuilds it through the constructor
                // that takes the same node and name.
                case "IntervalDescription":
                    ((IntervalDescription)value).Save(config, templateNode, Name);
                    break;
                case "DataPointsEnum":
                    // Stored as the sbyte value widened to int, so -1 is written as the int -1
                    // rather than 255.
                    config.AppendNode(templateNode, Name, (int)(((sbyte)value)));
                    break;
                case "ListOfLevels":
                    ((ListOfLevels)value).Save(config, templateNode, Name);
                    break;
                // The float is widened to double for storage and narrowed back to float on load.
                case "Single":
                    config.AppendNode(templateNode, Name, (double)((float)value));
                    break;
                // A DateTime is stored as its tick count, which keeps full precision; LoadValue
                // builds it again from ticks alone, so the Kind is not kept.
                case "DateTime":
                    config.AppendNode(templateNode, Name, ((DateTime)value).Ticks);
                    break;
                case "String":
                    config.AppendNode(templateNode, Name, ((string)value));
                    break;
                case "Point":
                    config.AppendNode(templateNode, Name, ((Point)value));
                    break;
                case "Pen":
                    config.AppendNode(templateNode, Name, ((Pen)value));
                    break;
                case "XmlElement":
                    config.AppendNode(templateNode, Name, ((XmlElement)value));
                    break;
                // Only DateTime? gets its own handling, and a null one writes no element. Any
                // other Nullable goes to default, where it matches no collection and is not an
                // enum, so it is only logged.
                case "Nullable`1":
                    if (type == typeof(DateTime?))
                    {
                        if (value != null)
                        {
                            config.AppendNode(templateNode, Name, ((DateTime)value).Ticks);
                        }
                        break;
                    }
                    goto default;
                default:
                    {
                        // GetCompoundType returns a name such as List<Double> for generic lists
                        // and dictionaries and an empty string for anything else, which matches
                        // none of the cases below.
                        string compoundType = GetCompoundType(type);
                        
                        if (compoundType != null)
                        {
                            switch (compoundType)
                            {
                                case "List<Double>":
                                    config.AppendNode(templateNode, Name, ((List<double>)value));
                                    return;
                                    
                                case "List<String>":
                                    config.AppendNode(templateNode, Name, ((List<string>)value));
                                    return;

                                case "List<Color>":
                                    config.AppendNode(templateNode, Name, ((List<Color>)value));
                                    return;

                                // Indicators are joined with "||", so two indicators serialized as
                                // A and B give A||B, and an empty list writes an empty string.
                                case "List<QueueIndicator>":
                                    
                                    string str = string.Empty;
                                    foreach (var indicator in (List<QueueIndicator>)value)
                                    {
                                        if (str.Length > 0)
                                        {
                                            str += "||";
                                        }
                                        str += indicator.Serialize();
                                    }
                                    config.AppendNode(templateNode, Name, str);
                                    return;

                                // Each entry becomes key,value| with the enum value's name, so
                                // keys must not contain ',' or '|', because LoadValue splits on
                                // both. A null or empty dictionary writes no element, and on load
                                // the member then keeps its current dictionary.
                                case "Dictionary<String, OnClickAction>":
                                    var dict = (Dictionary<String, OnClickAction>)value;
                                    if (dict != null && dict.Count > 0)
                                    {
                                        var strD = new StringBuilder();
                                        foreach (var kvp in dict)
                                        {
                                            strD.Append($"{kvp.Key},{kvp.Value}|");
                                        }
                                        config.AppendNode(templateNode, Name, strD.ToString());
                                    }
                                    return;
                                // Filters are joined with "||" like the queue indicators. A null
                                // list writes an empty string, which LoadValue treats as nothing
                                // saved.
                                case "List<VolumeFilter>":
                                    string volumeFiltersSerialized = string.Empty;
                                    volumeFiltersSerialized = value == null ? "" : string.Join("||", ((List<VolumeFilter>)value).Select(x => x.Serialize()));
                                    config.AppendNode(templateNode, Name, volumeFiltersSerialized);
                                    return;
                            }
                        }
                        // Enums with no case of their own are written by name through ToString, so
                        // an enum member that is later renamed no longer parses when LoadValue
                        // reads it back.
                        if (type.IsEnum)
                        {
                            config.AppendNode(templateNode, Name, value.ToString());
                        }
                        else
                        {
                            LogFileManager.AddInfo("Ошибка сохранения шаблонов. Неизвестный тип данных " + type.Name, "error");
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Builds a readable generic name from the type's short name and its argument names. For
        /// example, List&lt;double&gt; has Name List`1 and one argument Double, giving
        /// List&lt;Double&gt;, and Dictionary&lt;string, OnClickAction&gt; gives
        /// Dictionary&lt;String, OnClickAction&gt;. Only names that contain List` or Dictionary`
        /// are built this way; every other type gets an empty string, never null. Argument
        /// namespaces are dropped, so two argument types with the same short name give the same
        /// result.
        /// </summary>
        private static string GetCompoundType(Type type)
        {
            string value = "";
            if (type.Name.Contains("List`") || type.Name.Contains("Dictionary`"))
            {
                // The prefix is the part of the name before the backtick that carries the generic
                // arity.
                string prefix = type.Name.Substring(0, type.Name.IndexOf("`"));

                value = type.Name;
                value = prefix + "<";
                Type[] args = type.GetGenericArguments();
                for (int i = 0; i < args.Length; i++)
                {
                    string argName = args[i].Name;

                    if (i != 0)
                    {
                        value += ", ";
                    }
                    value += argName;
                }
                value += ">";
            }
            return value;
        }

        /// <summary>
        /// Reads one member back through the same type-name switch as SaveValue and returns the
        /// result through value. On entry value holds the member's current value, which most
        /// ReadValue calls receive as their default. Some cases replace value with a new object.
        /// ListOfLevels, and the dictionary case when a dictionary already exists, change the
        /// existing instance instead, and this matters for LoadTemplate's reference check on
        /// properties.
        /// </summary>
        private static void LoadValue(XmlConfig config, XmlElement templateNode, string Name, Type type, ref object value)
        {
            switch (type.Name)
            {
                case "Color":
                    value = XmlConfig.ReadValue(templateNode, Name, ((Color)value));
                    break;
                case "Font":
                    value = XmlConfig.ReadValue(templateNode, Name, ((Font)value));
                    break;
                case "Boolean":
                    value = XmlConfig.ReadValue(templateNode, Name, ((bool)value));
                    break;
                case "Int32":
                    value = XmlConfig.ReadValue(templateNode, Name, ((int)value));
                    break;
                case "Int64":
                    value = XmlConfig.ReadValue(templateNode, Name, ((long)value));
                    break;
                case "Double":
                    value = XmlConfig.ReadValue(templateNode, Name, ((double)value));
                    break;
                case "SeriesStyle":
                    // The int that is read is cast to SeriesStyle so the boxed value matches the
                    // member type; PeriodTypes stays a boxed int.
                    value = (SeriesStyle)XmlConfig.ReadValue(templateNode, Name, ((int)value));
                    break;
                case "PeriodTypes":
                    value = XmlConfig.ReadValue(templateNode, Name, ((int)value));
                    break;
                case "IntervalDescription":
                    // A new IntervalDescription is always built from the node, and the current
                    // value is ignored.
                    value = new IntervalDescription(templateNode, Name);
                    break;
                case "DataPointsEnum":
                    value = (sbyte)XmlConfig.ReadValue(templateNode, Name, (int)(sbyte)value);
                    break;
                case "ListOfLevels":
                    ((ListOfLevels)value).Assign(templateNode, Name);
                    break;
                case "Single":
                    value = (float)XmlConfig.ReadValue(templateNode, Name, ((double)(float)value));
                    break;
                case "DateTime":
                    value = new DateTime(XmlConfig.ReadValue(templateNode, Name, ((DateTime)value).Ticks));
                    break;
                case "String":
                    value = XmlConfig.ReadValue(templateNode, Name, (string)value);
                    break;
                case "Point":
                    value = XmlConfig.ReadValue(templateNode, Name, (Point)value);
                    break;
                case "Pen":
                    value = XmlConfig.ReadValue(templateNode, Name, (Pen)value);
                    break;
                case "XmlElement":
                    // The default passed here is a new empty element named Name from the node's
                    // document, not the current value.
                    value = XmlConfig.ReadValue(templateNode, Name, templateNode.OwnerDocument.CreateElement(Name));
                    break;
                case "Nullable`1":
                    if (type == typeof(DateTime?))
                    {
                        // A null current value is passed as a null long?, a null result becomes a
                        // null DateTime?, and a tick count becomes a DateTime.
                        var res = XmlConfig.ReadValue(templateNode, Name, ((DateTime?)value) == null ? (long?)null : ((DateTime)value).Ticks);
                        value = res == null ? (DateTime?)null : new DateTime(res.Value);
                        break;
                    }
                    goto default;
                default:
                    // Non-collection types get the same empty string as in SaveValue and go on to
                    // the enum check.
                    string compTypeName = GetCompoundType(type);
                    if(compTypeName != null)
                    {

                        switch (compTypeName)
                        {
                            case "List<Double>":
                                // The list that is read is copied into a new list, and a null
                                // result becomes an empty list, so the member is never null and
                                // never shares the list ReadValue returned.
                                value = new List<double>(XmlConfig.ReadValue(templateNode, Name, ((value as List<double>))) ?? new List<double>());
                                return;
                            case "List<String>":
                                value = new List<String>(XmlConfig.ReadValue(templateNode, Name, ((value as List<string>))) ?? new List<string>());
                                return;
                            case "List<Color>":
                                value = new List<Color>(XmlConfig.ReadValue(templateNode, Name, ((value as List<Color>))) ?? new List<Color>());
                                return;

                            case "List<QueueIndicator>":

                                // value is set to a new empty list before reading, so with no
                                // element the member becomes an empty list and loses its previous
                                // contents.
                                string str = null;
                                var list = new List<QueueIndicator>();
                                value = list;
                                if ((str = XmlConfig.ReadValue(templateNode, Name, str)) != null)
                                {
                                    // Empty entries are removed when splitting on "||", so A||B
                                    // gives two indicators, and a stray leading or doubled
                                    // separator adds none.
                                    var strs = str.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
                                    for (int i = 0; i < strs.Length; i++)
                                    {
                                        string strIndicator = strs[i];
                                        var indicator = new QueueIndicator();
                                        indicator.Deserialize(strIndicator);
                                        list.Add(indicator);
                                    }
                                }
                                return;
                            case "Dictionary<String, OnClickAction>":
                                // An empty string leaves value untouched, whether it comes from a
                                // missing element or from one written empty.
                                string strDict = XmlConfig.ReadValue(templateNode, Name, "");
                                if (strDict != "")
                                {
                                    // An existing dictionary is cleared and refilled in place, so
                                    // any other holder of the same instance sees the loaded
                                    // entries.
                                    var dict = (Dictionary<String, OnClickAction>)value;
                                    if(dict == null)
                                    {
                                        dict = new Dictionary<string, OnClickAction>();
                                    }
                                    dict.Clear();
                                    // For example, k1,A|k2,B| splits into k1,A and k2,B. An entry
                                    // is kept only if it has exactly two comma parts and a value
                                    // Enum.TryParse accepts, and a repeated key keeps its last
                                    // value.
                                    var strs = strDict.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach(var s in strs)
                                    {
                                        var parts = s.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                                        OnClickAction ocAction;
                                        if(parts.Length == 2 && Enum.TryParse(parts[1], out ocAction))
                                        {
                                            dict[parts[0]] = ocAction;
                                        }
                                    }
                                    value = dict;
                                }
                                return;
                            case "List<VolumeFilter>":
                                // This case reads the InnerText of the first direct child element
                                // named Name itself instead of going through XmlConfig.ReadValue;
                                // an absent or empty element leaves value untouched.
                                string sVolumeFilters = templateNode.ChildNodes.Cast<XmlElement>().FirstOrDefault(x => x.Name == Name)?.InnerText;
                                if (!string.IsNullOrEmpty(sVolumeFilters))
                                {
                                    var volumeFilters = new List<VolumeFilter>();
                                    var sVolumeFiltersSplitted = sVolumeFilters.Split(new string[] { "||" }, StringSplitOptions.RemoveEmptyEntries);
                                    foreach (var sVolumeFilter in sVolumeFiltersSplitted)
                                    {
                                        // Each filter is rebuilt by the static
                                        // VolumeFilter.Deserialize from one part of the split
                                        // text.
                                        volumeFilters.Add(VolumeFilter.Deserialize(sVolumeFilter));
                                    }
                                    value = volumeFilters; ;
                                }
                                return;
                        }
                    }
                    if (type.IsEnum)
                    {
                        // The enum's current name is passed as the default. If Enum.Parse fails,
                        // the error is logged and value keeps its previous value.
                        string parseStr = XmlConfig.ReadValue(templateNode, Name, value.ToString());
                        try
                        {
                            value = Enum.Parse(type, parseStr);
                        }
                        catch (Exception e)
                        {
                            LogFileManager.AddError("Ошибка при парсинге енума", e, "error");
                        }
                    }
                    else
                    {
                        LogFileManager.AddInfo("Ошибка загрузки шаблонов. Неизвестный тип данных " + type.Name, "error");
                    }
                    break;
            }
        }


        /// <summary>
        /// Writes every public field, then every public property, marked SaveInConfig, keyed by the
        /// object's runtime class name and the member name; a field Width on an object of class C
        /// is written as C.Width. When fromConfig is false, members that are also marked
        /// NotSaveInTemplate are left out. An exception stops the remaining members and is only
        /// logged under the charting category.
        /// </summary>
        public static void FillTemplate(object obj, XmlConfig config, XmlElement templateNode, bool fromConfig)
        {
            try
            {
                FieldInfo[] infos = obj.GetType().GetFields();
                foreach (FieldInfo field in infos)
                {
                    // The false argument ignores attributes inherited from overridden base
                    // members.
                    if (!Attribute.IsDefined(field, typeof(SaveInConfig), false)) continue;

                    if (!fromConfig && Attribute.IsDefined(field, typeof(NotSaveInTemplate), false)) continue;

                    object value = field.GetValue(obj);
                    var attr = Attribute.GetCustomAttribute(field, typeof(SaveInConfig)) as SaveInConfig;
                    // Values equal to DefaultValue, and null values, are left out, and LoadTemplate
                    // restores them by resetting to the default before reading. Members without a
                    // DefaultValue are always written.
                    if (attr.DefaultValue == null || (value != null && !value.Equals(attr.DefaultValue)))
                    {
                        SaveValue(config, templateNode, obj.GetType().Name + "." + field.Name, field.FieldType, value);
                    }
                }

                // Properties are handled after all the fields, with the same filter and the same
                // default rule.
                PropertyInfo[] infoProps = obj.GetType().GetProperties();
                foreach (PropertyInfo field in infoProps)
                {
                    if (!Attribute.IsDefined(field, typeof(SaveInConfig), false)) continue;

                    if (!fromConfig && Attribute.IsDefined(field, typeof(NotSaveInTemplate), false)) continue;

                    object value = field.GetValue(obj, null);
                    var attr = Attribute.GetCustomAttribute(field, typeof(SaveInConfig)) as SaveInConfig;
                    // Equals compares boxed values, so a default of a different type, such as an
                    // int default on a double member, never matches, and the member is then always
                    // written.
                    if (attr.DefaultValue == null || (value != null && !value.Equals(attr.DefaultValue)))
                    {
                        SaveValue(config, templateNode, obj.GetType().Name + "." + field.Name, field.PropertyType, value);
                    }
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("FillTemplate: ", e, "charting");
            }

        }

        /// <summary>
        /// Reads the marked members of obj from templateNode using type's class name as the key
        /// prefix, not obj's, so the keys match FillTemplate's only when type has the name of the
        /// class that saved them. The first pass resets each selected member that has a
        /// DefaultValue and collects all selected members into fields2Load. The second pass sorts
        /// that list by Order and reads each member in turn. Any exception ends the load and is
        /// only logged.
        /// </summary>
        public static void LoadTemplate(object obj, XmlConfig config, XmlElement templateNode, Type type, bool fromConfig)
        {

            try
            {
                FieldInfo[] infos = obj.GetType().GetFields();

                // Cleared here because the static list still holds the members of the previous
                // call.
                fields2Load.Clear();
                foreach (FieldInfo field in infos)
                {
                    if (!Attribute.IsDefined(field, typeof(SaveInConfig), false)) continue;

                    if (!fromConfig && Attribute.IsDefined(field, typeof(NotSaveInTemplate), false)) continue;

                    var attr = Attribute.GetCustomAttribute(field, typeof(SaveInConfig)) as SaveInConfig;
                    if (attr.DefaultValue != null)
                    {
                        // Without this reset, a member saved at its default would keep whatever
                        // value the object held before the load.
                        field.SetValue(obj, attr.DefaultValue);
                    }
                    fields2Load.Add(new FieldAndSaveIn(field, attr));

                }

                PropertyInfo[] infoProps = obj.GetType().GetProperties();
                foreach (PropertyInfo field in infoProps)
                {
                    if (!Attribute.IsDefined(field, typeof(SaveInConfig), false)) continue;

                    if (!fromConfig && Attribute.IsDefined(field, typeof(NotSaveInTemplate), false)) continue;

                    var attr = Attribute.GetCustomAttribute(field, typeof(SaveInConfig)) as SaveInConfig;
                    if (attr.DefaultValue != null)
                    {
                        field.SetValue(obj, attr.DefaultValue, null);
                    }
                    fields2Load.Add(new FieldAndSaveIn(field, attr));
                }
                // List.Sort is not stable, so members with equal Order are not guaranteed to load
                // in declaration order.
                fields2Load.Sort(comparer);
                foreach(var f2l in fields2Load)
                {
                    if(f2l.Field is FieldInfo)
                    {
                        var field = f2l.Field as FieldInfo;
                        object value = field.GetValue(obj);
                        LoadValue(config, templateNode, type.Name + "." + field.Name, field.FieldType, ref value);
                        // Fields are always written back, even when LoadValue changed nothing.
                        field.SetValue(obj, value);
                    }
                    else if(f2l.Field is PropertyInfo)
                    {
                        var prop = f2l.Field as PropertyInfo;
                        var value = prop.GetValue(obj, null);
                        var savedValue = value;
                        LoadValue(config, templateNode, type.Name + "." + prop.Name, prop.PropertyType, ref value);
                        // With SetOnlyIfDifferent, the setter runs only when the old and new
                        // values differ in null-ness or by Equals, so equal boxed values do not
                        // trigger it.
                        var hasOnlySetIfDifferentAttribute = prop.GetCustomAttribute<SetOnlyIfDifferentAttribute>() != null;
                        if (hasOnlySetIfDifferentAttribute)
                        {
                            if ((value == null && savedValue != null)
                               || (savedValue == null && value != null)
                               || ((value != null) && !savedValue.Equals(value)))
                                prop.SetValue(obj, value, null);
                        }
                        else
                        {
                            // Without the attribute this compares references. A re-boxed value
                            // type or a newly built object always counts as changed, even when the
                            // value is equal, while an in-place load such as ListOfLevels keeps
                            // the same reference and skips the setter.
                            if (value != savedValue)
                                prop.SetValue(obj, value, null);
                        }
                    }
                }

            }
            catch (Exception error)
            {
                LogFileManager.AddError("LoadTemplate exception", error, "error");
            }
        }


        /// <summary>
        /// Overwrites the object's template with its current state. RemoveAll also removes elements
        /// of members that are now at their default, because FillTemplate does not write those.
        /// NotSaveInTemplate members are left out.
        /// </summary>
        public void SaveTemplate(object obj)
        {
            XmlElement rootNode = Config.GetOrCreateRootNode("UserConfig");
            XmlElement templates = Config.GetOrCreateNode(rootNode, "Templates");
            // Keyed by the full type name with namespace, unlike the ADControl and BaseForm
            // overloads, which use the FormType name that ApplyTemplate reads.
            string typeName = obj.GetType().ToString();
            XmlElement TemplateNode = Config.GetOrCreateNode(templates, typeName);
            TemplateNode.RemoveAll();

            FillTemplate(obj, Config, TemplateNode, false);
        }

        /// <summary>
        /// Merges this config's templates into dest. Each template element replaces the inner XML
        /// of the element with the same name in dest, which is created if it is absent, and dest's
        /// other templates are kept. Names are matched only among the direct children of dest's
        /// Templates node.
        /// </summary>
        public void CopyTo(XmlConfig dest)
        {
            XmlElement rootNode = Config.GetOrCreateRootNode("UserConfig");
            XmlElement templates = Config.GetOrCreateNode(rootNode, "Templates");


            XmlElement destRootNode = dest.GetOrCreateRootNode("UserConfig");
            destRootNode = dest.GetOrCreateNode(destRootNode, "Templates");
            foreach (XmlElement child in templates.ChildNodes)
            {
                XmlNode destNode = null;
                foreach (XmlElement childDest in destRootNode.ChildNodes)
                {
                    if (childDest.Name == child.Name)
                    {
                        destNode = childDest;
                        break;
                    }
                }
                if(destNode == null )
                {
                    destNode = destRootNode.AppendChild(dest.CreateElement(child.Name));
                }
                destNode.InnerXml = child.InnerXml; // копируем xml из конфига пользователя в конфиг по умолчанию
            }
        }
        /// <summary>
        /// Copies node under nodeDest recursively. For any node other than Templates, a child of
        /// nodeDest with the same name is removed first and a new one appended; Templates reuses an
        /// existing child, so its contents are merged. A node counts as a branch only when its
        /// first child is an element; otherwise it is copied as a single leaf element.
        /// </summary>
        private void CloneNode(XmlNode node, XmlNode nodeDest)
        {
            XmlNode childDest = null;
            if (node.Name != "Templates")
            {
                foreach (XmlElement childDest2 in nodeDest.ChildNodes)
                {
                    if (node.Name == childDest2.Name)
                    {
                        nodeDest.RemoveChild(childDest2); // удаляем старую копию из конфига парсера шаблонов
                        break;
                    }
                }
            }
            else
            {
                foreach (XmlElement childDest2 in nodeDest.ChildNodes)
                {
                    if (node.Name == childDest2.Name)
                    {
                        childDest = childDest2;
                        break;
                    }
                }
            }
            if (node.ChildNodes.Count > 0 && node.FirstChild.NodeType == XmlNodeType.Element)
            {
                if (childDest == null)
                {
                    childDest = nodeDest.AppendChild(nodeDest.OwnerDocument.CreateElement(node.Name));
                }

                foreach (XmlNode child in node.ChildNodes)
                {
                    CloneNode(child, childDest);
                }
            }
            else
            {
                nodeDest.AppendChild(nodeDest.OwnerDocument.CreateElement(node.Name, node.InnerText)); // копируем ноду с одним внутренним текстом. Если ставить внутренний текст после создания, текст затирается. 
            }
        }

        /// <summary>
        /// Stores a control's template under its FormType name, which is the key
        /// ApplyTemplate(ADControl, ...) reads, and appends the grid layout after the member
        /// values. NotSaveInTemplate members are left out.
        /// </summary>
        public void SaveTemplate(ADControl control)
        {
            XmlElement rootNode = Config.GetOrCreateRootNode("UserConfig");
            XmlElement templates = Config.GetOrCreateNode(rootNode, "Templates");
            string typeName = control.Type.ToString();
            XmlElement templateNode = Config.GetOrCreateNode(templates, typeName);
            templateNode.RemoveAll();
            FillTemplate(control, Config, templateNode, false);
            GUI.Config.AppendGridInfo(control, templateNode, Config);
        }
        public void SaveTemplate(BaseForm form)
        {
            SaveTemplate(form, false);
        }

        /// <summary>
        /// Writes the control's members and then the form's members into the same node; each key
        /// carries its own object's class name, so both sets sit side by side. A null form or a
        /// null control writes nothing and leaves the node as it was.
        /// </summary>
        public void SaveTemplate(BaseForm form, bool fromConfig)
        {
            if (form == null || form.control == null)
                return;
            XmlElement rootNode = Config.GetOrCreateRootNode("UserConfig");
            XmlElement templates = Config.GetOrCreateNode(rootNode, "Templates");
            string typeName = form.control.Type.ToString();
            XmlElement TemplateNode = Config.GetOrCreateNode(templates, typeName);
            TemplateNode.RemoveAll();
            FillTemplate(form.control, Config, TemplateNode, fromConfig);

            FillTemplate(form, Config, TemplateNode, fromConfig);

            // The grid layout goes after both sets of members, because RemoveAll above emptied the
            // node.
            GUI.Config.AppendGridInfo(form.control, TemplateNode, Config);
        }


        /// <summary>
        /// Passes the form's own type, so in the overload below every control loads from its own
        /// template and its grid columns are loaded.
        /// </summary>
        public void ApplyTemplate(BaseForm form, bool fromConfig)
        {
            ApplyTemplate(form, form.Type, fromConfig);
        }



        /// <summary>
        /// Every FormType passed to ApplyTemplate needs a case here. An unmapped one throws
        /// ArgumentOutOfRangeException before LoadTemplate's own catch is reached. TimeAndSales and
        /// MarketTrades share one control class.
        /// </summary>
        private Type GetControlType(FormType type)
        {
            switch (type)
            {
                case FormType.Operations:
                    {
                        return typeof(OperationsControl);
                    }

                case FormType.OperationsRepo:
                    {
                        return typeof(OperationsControlRepo);
                    }

                case FormType.OperationsTransfer:
                    {
                        return typeof(OperationsControlTransfers);
                    }

                case FormType.Orders:
                    {
                        return typeof(OrdersControl);
                    }

                case FormType.News:
                    {
                        return typeof(NewsControl);
                    }

                case FormType.Queue:
                    {
                        return typeof(QueueControl);
                    }

                case FormType.FinInfo:
                    {
                        return typeof(QuotesControl);
                    }

                case FormType.FinInfoEx:
                    {
                        return typeof(QuotesControlEx);
                    }

                case FormType.IndexEx:
                    {
                        return typeof(QuotesControlExIndex);
                    }

                case FormType.NewOrder:
                    {
                        return typeof(NewOrderControl);
                    }

                case FormType.TimeAndSales:
                case FormType.MarketTrades:
                    {
                        return typeof(MarketTradesControl);
                    }
                case FormType.QueueSimple:
                    {
                        return typeof(QueueControlSimple);
                    }
                case FormType.Chart:
                    {
                        return typeof(Charting.ChartingControl);
                    }
                case FormType.Positions:
                    {
                        return typeof(PositionsControl);
                    }
                case FormType.Balance:
                    {
                        return typeof(BalanceControl);
                    }
                case FormType.PositionsByMarketBoard:
                    {
                        return typeof(PositionsByMarketBoardControl);
                    }
                case FormType.OptionDesk:
                    {
                        return typeof(OptionDeskControl);
                    }
                case FormType.Strategies:
                    {
                        return typeof(MAT.StrategiesControl);
                    }
                case FormType.StrategiesLibrary:
                    {
                        return typeof(MAT.StrategiesLibrary);
                    }
                case FormType.ReadyRobotsLibrary:
                    {
                        return typeof(MAT.ReadyRobotsLibrary);
                    }
                case FormType.StrategiesSelect:
                    {
                        return typeof(MAT.StrategiesSelectControl);
                    }
                case FormType.Signals:
                    {
                        return typeof(MAT.SignalsControl);
                    }
                case FormType.Certificates:
                    {
                        return typeof(CertificatesControl);
                    }
                case FormType.MTSReport:
                    {
                        return typeof(MAT.MTSReport);
                    }
                case FormType.MTSOptimizationReport:
                    {
                        return typeof(MAT.MtsOptimizationReportControl);
                    }
                case FormType.MTSReportSummary:
                    {
                        return typeof(MAT.ReportGridSummary);
                    }
                case FormType.MTSReportTrades:
                    {
                        return typeof(MAT.ReportGridTrades);
                    }
                case FormType.DetailedQuote:
                    {
                        return typeof(DetailedQuotesControl);
                    }
                case FormType.Instruments:
                    {
                        return typeof(InstrumentsControl);
                    }
                case FormType.Chat:
                    {
                        return typeof(ChatControl);
                    }
                case FormType.Messages:
                    {
                        return typeof(MessagesControl);
                    }
                case FormType.ChartLocalData:
                    {
                        return typeof(Charting.ChartingControlLocalData);
                    }
                case FormType.CreateRobotPortfolio:
                    {
                        return typeof(MAT.Portfolio.CreateRobotPortfolio);
                    }
                case FormType.EquityChart:
                    {
                        return typeof(Charting.EquityChartingControl);
                    }
                case FormType.OrderLog:
                    {
                        return typeof(OrderLogControl);
                    }
                case FormType.PhoneSession:
                    {
                        return typeof(Admin.PhoneSessionControl);
                    }
                case FormType.InvestIdeaForm:
                    {
                        return typeof(Views.Controls.IdeaListControl);
                    }
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }

        /// <summary>
        /// Loads one control from the template named after type. When no such node exists,
        /// GetOrCreateNode adds an empty one, and loading then only resets members to their
        /// DefaultValue. Grid settings are skipped for Messages, and loadGridColumns is passed to
        /// the grid loader.
        /// </summary>
        public void ApplyTemplate(ADControl control, FormType type, bool fromConfig, bool loadGridColumns=true)
        {
            string typeName = type.ToString();

            XmlElement rootNode = Config.GetOrCreateRootNode("UserConfig");
            XmlElement templates = Config.GetOrCreateNode(rootNode, "Templates");
            XmlElement TemplateNode = Config.GetOrCreateNode(templates, typeName);

            
            // The key prefix is GetControlType's class name, so it matches what FillTemplate wrote
            // only when the control's runtime class has that name.
            LoadTemplate(control, Config, TemplateNode, GetControlType(type), fromConfig);

            if (type != FormType.Messages)
            {
                GUI.Config.LoadGridConfigForTemplate(TemplateNode, control, loadGridColumns);
            }

            //Не убирать вызов RefreshControl, т.к. считаем что при такой установке шаблона нужно обновить окно
            control.RefreshControl();
        }


        /// <summary>
        /// When type equals the form's own type, each control loads from the template of its own
        /// FormType and grid columns are loaded. Otherwise every control loads from the template
        /// for type and grid columns are not loaded. The form is read last with keys prefixed
        /// BaseForm. The Messages check uses type, not each control's type.
        /// </summary>
        public void ApplyTemplate(BaseForm form, FormType type, bool fromConfig)
        {
            string typeName = type.ToString();
            XmlElement rootNode = Config.GetOrCreateRootNode("UserConfig");
            XmlElement templates = Config.GetOrCreateNode(rootNode, "Templates");


            XmlElement TemplateNode = Config.GetOrCreateNode(templates, typeName);
            bool singleControl = form.Type == type;

            foreach (ADControl control in form.ControlsCollection)
            {
                FormType ft = type;

                if (form.Type == type)
                    ft = control.Type;

                XmlElement controlTemplateNode = Config.GetOrCreateNode(templates, ft.ToString());
                // If GetControlType throws here, the loop ends and the form's own members are not
                // loaded.
                LoadTemplate(control, Config, controlTemplateNode, GetControlType(ft), fromConfig);

                if (type != FormType.Messages)
                {
                    GUI.Config.LoadGridConfigForTemplate(controlTemplateNode, control, singleControl);
                }
            }

            LoadTemplate(form, Config, TemplateNode, typeof(BaseForm), fromConfig);
        }
    }

    /// <summary>
    /// Orders entries by SaveInConfig.Order, so Order 1 comes before Order 3; a null entry sorts
    /// before any non-null entry.
    /// </summary>
    public class FieldInfoComparer : IComparer<FieldAndSaveIn>
    {
        public int Compare(FieldAndSaveIn x, FieldAndSaveIn y)
        {
            if (x == null) {
                if (y == null) {
                    return 0;
                } else {
                    return -1;
                }
            }else {
                if (y == null) {
                    return 1;
                } 
            }

            return x.Attribute.Order.CompareTo(y.Attribute.Order);
        }
    }

    /// <summary>
    /// Pairs a member with its SaveInConfig attribute. Field holds a FieldInfo or a PropertyInfo as
    /// object, and LoadTemplate tells the two apart with type checks.
    /// </summary>
    public class FieldAndSaveIn
    {
        public object Field;
        public SaveInConfig Attribute;
        public FieldAndSaveIn(object field, SaveInConfig attr)
        {
            Field = field;
            Attribute = attr;
        }
    }
    
}
