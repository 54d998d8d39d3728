/*
 * An XmlDocument subclass that stores settings as child elements whose text holds each value. The
 * instance AppendNode overloads create elements in this document and add them under a given
 * parent. The static ReadValue overloads find the first child with a matching name, parse its
 * text, and fall back to a caller-supplied default. Compound values such as lists, pens, fonts and
 * dictionaries are packed into '|'-separated text, and numbers use the invariant culture.
 * GetOrCreateNode and GetOrCreateRootNode find or add the container elements that the values are
 * written into.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace SELRABEX.Common.Helpers
{

    public class XmlConfig : XmlDocument
    {
        /// <summary>
        /// Returns the first direct child of list with the given name, appending a new empty one
        /// when none exists, so repeated calls for one name reuse one element. The foreach casts
        /// every child to XmlElement, so list is expected to hold only element children.
        /// </summary>
        public XmlElement GetOrCreateNode(XmlElement list, string Name)
        {
            XmlElement node = null;
            foreach (XmlElement obj in list.ChildNodes)
            {
                if (obj.Name == Name)
                {
                    node = obj;
                    break;
                }
            }
            if (node == null)
            {
                node = CreateElement(Name);
                list.AppendChild(node);
            }
            return node;
        }
        /// <summary>
        /// Uses the same find-or-create lookup over the document's top-level nodes; a new element
        /// becomes the root, and because XmlDocument allows one document element, a second distinct
        /// root name cannot be appended once one exists.
        /// </summary>
        public XmlElement GetOrCreateRootNode( string Name)
        {
            XmlElement node = null;
            // Only element nodes are considered; top-level comments and declarations are skipped.
            foreach (XmlElement obj in this.ChildNodes.OfType<XmlElement>())
            {
                if (obj.Name == Name)
                {
                    node = obj;
                    break;
                }
            }
            if (node == null)
            {
                node = CreateElement(Name);
                this.AppendChild(node);
            }
            return node;
        }

        /// <summary>
        /// Each value-bearing overload adds a new child even when one with that name already
        /// exists; readers return only the first match, so writing a name twice leaves the later
        /// value unread.
        /// </summary>
        public XmlElement AppendNode(XmlElement node, string name, string value)
        {
            XmlElement xmlElement = CreateElement(name);
            xmlElement.AppendChild(CreateTextNode(value));
            node.AppendChild(xmlElement);
            return xmlElement;
        }

        /// <summary>
        /// bool.ToString writes True or False, which bool.TryParse in the matching reader accepts.
        /// </summary>
        public XmlElement AppendNode(XmlElement node, string name, bool value)
        {
            XmlElement xmlElement = CreateElement(name);
            xmlElement.AppendChild(CreateTextNode(value.ToString()));
            node.AppendChild(xmlElement);
            return xmlElement;
        }

        public XmlElement AppendNode(XmlElement node, string name)
        {
            XmlElement xmlElement = CreateElement(name);
            node.AppendChild(xmlElement);
            return xmlElement;
        }

        public XmlElement AppendNode(XmlElement node, string name, int value)
        {
            XmlElement xmlElement = CreateElement(name);
            xmlElement.AppendChild(CreateTextNode(value.ToString()));
            node.AppendChild(xmlElement);
            return xmlElement;
        }

        public XmlElement AppendNode(XmlElement node, string name, long value)
        {
            XmlElement xmlElement = CreateElement(name);
            xmlElement.AppendChild(CreateTextNode(value.ToString()));
            node.AppendChild(xmlElement);
            return xmlElement;
        }

        /// <summary>
        /// Point.ToString yields text like {X=10,Y=20}, the exact shape the Point reader strips and
        /// splits.
        /// </summary>
        public void AppendNode(XmlElement node, string name, Point point)
        {
            AppendNode(node, name, point.ToString());
        }
        /// <summary>
        /// Stored as the color name, a pipe, and the invariant-culture width, e.g. a red pen 2.5
        /// wide becomes Red|2.5.
        /// </summary>
        public void AppendNode(XmlElement node, string name, Pen pen)
        {
            AppendNode(node, name, pen.Color.Name+"|"+pen.Width.ToString(CultureInfo.InvariantCulture));
        }
        public static Pen ReadValue(XmlElement node, string name,Pen defaultVaule)
        {
            // A missing node reads as an empty string, which splits into one part, so the length
            // check returns the default.
            string[] str = ReadValue(node, name, "").Split('|');
            if (str.Length != 2)
                return defaultVaule;

            try
            {
                Color color = Color.FromName(str[0]);
                // Color.Name of an unnamed color is its ARGB value in hex, so any name that is not
                // a known color is parsed back as hex digits.
                if (!color.IsKnownColor)
                {
                    color = Color.FromArgb(Int32.Parse(str[0], System.Globalization.NumberStyles.AllowHexSpecifier));
                }
                return  new Pen(color, float.Parse(str[1], CultureInfo.InvariantCulture));
                
            }
            catch (Exception e)
            {
                // A parse or construction failure is logged and the default is returned.
                LogFileManager.AddError("ReadValue(XmlElement node, string name, Pen defaultVaule)", e, "error");
                return defaultVaule;
            }

        }

        //Save binary data (Stream) into config file
        public void AppendNode(XmlElement node, string name, Stream str)
        {
            // Copies the stream from position 0 regardless of where the caller left it.
            byte[] allbytes = new byte[str.Length];
            str.Position = 0;
            str.Read(allbytes, 0, (int)str.Length);
            // ISO-8859-1 maps each byte 0–255 to a single character, so the stream reader's
            // GetBytes with the same encoding gives the same bytes back.
            string S = Encoding.GetEncoding("iso-8859-1").GetString(allbytes);
            AppendNode(node, name, S);            
        }
        
        public void AppendNode(XmlElement node, string name, double value)
        {
            AppendNode(node, name, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Values are joined with '|', e.g. [1.5, 2] becomes 1.5|2; an empty list writes an empty
        /// string, which the readers treat like a missing node.
        /// </summary>
        public void AppendNode(XmlElement node, string name, List<double> value)
        {
            string strVal = "";
            for (int i = 0; i < value.Count; i++)
            {
                if (i > 0)
                    strVal += "|";
                strVal += value[i].ToString(CultureInfo.InvariantCulture);
            }
            AppendNode(node, name, strVal);
        }
        public void AppendNode(XmlElement node, string name, List<string> value)
        {
            string strVal = "";
            for (int i = 0; i < value.Count; i++)
            {
                if (i > 0)
                    strVal += "|";
                strVal += value[i];
            }
            AppendNode(node, name, strVal);
        }
        /// <summary>
        /// Colors are stored by Name, so unnamed colors go out as hex and come back through the hex
        /// branch of the list reader.
        /// </summary>
        public void AppendNode(XmlElement node, string name, List<Color> value)
        {
            string strVal = "";
            for (int i = 0; i < value.Count; i++)
            {
                if (i > 0)
                    strVal += "|";
                strVal += value[i].Name;
            }
            AppendNode(node, name, strVal);
        }
        /// <summary>
        /// A missing or empty value returns defaultValue; otherwise an entry that is not a number
        /// makes double.Parse throw out of this method, with no per-entry fallback.
        /// </summary>
        public static List<double> ReadValue(XmlElement node, string name, List<double> defaultValue)
        {
            string strVal = ReadValue(node, name, "");
            List<double> value = new List<double>();
            if (strVal != "")
            {
                var strs = strVal.Split('|');
                foreach (var s in strs)
                {
                    double d = double.Parse(s, System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture);
                    value.Add(d);

                }
                return value;
            }
            else
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Missing or empty text returns defaultValue, so an empty list written earlier reads back
        /// as the default rather than as an empty list.
        /// </summary>
        public static List<string> ReadValue(XmlElement node, string name, List<string> defaultValue)
        {
            string strVal = ReadValue(node, name, "");
            List<string> value = new List<string>();
            if (strVal != "")
            {
                var str = strVal.Split('|');
                for (int i=0;i<str.Length;i++)
                {
                    value.Add(str[i]);

                }
                return value;
            }
            else
            {
                return defaultValue;
            }
        }
        public static List<Color> ReadValue(XmlElement node, string name, List<Color> defaultValue)
        {
            string strVal = ReadValue(node, name, "");
            List<Color> value = new List<Color>();
            if (strVal != "")
            {
                var str = strVal.Split('|');
                for (int i = 0; i < str.Length; i++)
                {
                    try
                    {
                        Color color = Color.FromName(str[i]);
                        if (color.IsKnownColor)
                        {
                            value.Add(color);
                        }
                        else
                        {
                            int colorarb = Int32.Parse(str[i], System.Globalization.NumberStyles.AllowHexSpecifier);
                            value.Add(Color.FromArgb(colorarb));
                        }
                    }
                    catch
                    {
                        // An unreadable entry becomes Transparent instead of being dropped, so the
                        // result has one color per stored entry.
                        value.Add(Color.Transparent);
                    }

                }
                return value;
            }
            else
            {
                return defaultValue;
            }
        }
        /// <summary>
        /// Stores family name, invariant size and the FontStyle flags as an integer, e.g. a bold
        /// 9.75-point Arial becomes Arial|9.75|1.
        /// </summary>
        public void AppendNode(XmlElement node, string name, Font value)
        {
            string str = string.Format("{0}|{1}|{2}", value.FontFamily.Name, value.Size.ToString(CultureInfo.InvariantCulture), (int)value.Style);
            AppendNode(node, name, str);
        }
        /// <summary>
        /// Rebuilds value's direct children as new elements created by this document, keeping only
        /// each child's name and InnerText; attributes and deeper structure are flattened into
        /// text, and value may come from another XmlDocument.
        /// </summary>
        public XmlElement AppendNode(XmlElement node, string name, XmlElement  value)
        {
            XmlElement xmlElement = CreateElement(name);
            XmlNode[] xmlNodes = value.ChildNodes.OfType<XmlNode>().ToArray();
            foreach (var node1 in xmlNodes)
            {
                XmlElement el = CreateElement(node1.Name);
                el.InnerText = node1.InnerText;
                xmlElement.AppendChild(el);
            }
            node.AppendChild(xmlElement);
            return xmlElement;
        }
        /// <summary>
        /// Missing text, fewer than three parts, or any parse or Font construction failure returns
        /// false with value left null.
        /// </summary>
        public static bool ReadValue(XmlElement node, string name, out Font value)
        {
            string strVal = ReadValue(node, name, "");
            value =null;
            if (strVal != "")
            {
                try
                {
                    var strs = strVal.Split('|');
                    float size = float.Parse(strs[1], CultureInfo.InvariantCulture);
                    FontStyle style = (FontStyle)Int32.Parse(strs[2]);
                    value = new Font(strs[0], size, style);
                    return (true);
                }
                catch
                {
                    return (false);
                }
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Parses the same family|size|style layout as the out overload but substitutes
        /// defaultVaule for every failure.
        /// </summary>
        public static Font ReadValue(XmlElement node, string name, Font defaultVaule)
        {
            string strVal = ReadValue(node, name, "");
            if (strVal != "")
            {
                try
                {
                    var strs = strVal.Split('|');
                    float size = float.Parse(strs[1], CultureInfo.InvariantCulture);
                    FontStyle style = (FontStyle)Int32.Parse(strs[2]);
                    return (new Font(strs[0], size, style));
                }
                catch
                {
                    return (defaultVaule);
                }
            }
            else
            {
                return defaultVaule;
            }
        }


        public void AppendNode(XmlElement node, string name, Color value)
        {
            AppendNode(node, name, value.Name);
        }
        /// <summary>
        /// Known names such as Red win over hex parsing; an empty string or text that is neither a
        /// known name nor hex returns false with Color.Empty.
        /// </summary>
        public static bool GetColorFromString(string val, out Color vaule)
        {
            vaule = Color.Empty;
            if (val != "")
            {
                try
                {
                    Color color = Color.FromName(val);
                    if (color.IsKnownColor)
                    {
                        vaule = color;
                        return (true);
                    }
                    else
                    {
                        int colorarb = Int32.Parse(val, System.Globalization.NumberStyles.AllowHexSpecifier);
                        vaule = Color.FromArgb(colorarb);
                        return (true);
                    }
                }
                catch
                {
                    return (false);
                }
            }
            else
            {
                return false;
            }
        }
        public static bool ReadValue(XmlElement node, string name, out Color vaule)
        {
            return (GetColorFromString(ReadValue(node, name, ""), out vaule));
        }
        /// <summary>
        /// Follows the same name-then-hex order as GetColorFromString but returns defaultVaule
        /// instead of a flag.
        /// </summary>
        public static Color ReadValue(XmlElement node, string name, Color defaultVaule)
        {
            string strVal = ReadValue(node, name, "");
            if (strVal != "")
            {
                try
                {
                    Color color = Color.FromName(strVal);
                    if (color.IsKnownColor)
                    {
                        return (color);
                    }
                    else
                    {
                        int colorarb = Int32.Parse(strVal, System.Globalization.NumberStyles.AllowHexSpecifier);
                        return (Color.FromArgb(colorarb));
                    }
                }
                catch
                {
                    return (defaultVaule);
                }
            }
            else
            {
                return defaultVaule;
            }
        }

        public static Point ReadValue(XmlElement node, string name, Point defaultVaule)
        {
            // The default is formatted the same way, so a missing node parses the default instead
            // of needing its own branch; stored text must keep the {X=..,Y=..} shape, or Substring
            // and Int32.Parse throw.
            string strVal = ReadValue(node, name, defaultVaule.ToString());
            strVal = strVal.Substring(1, strVal.Length - 2);
            var strs = strVal.Split(',');
            return new Point(Int32.Parse(strs[0].Replace("X=", "")), Int32.Parse(strs[1].Replace("Y=", "")));
        }
        /// <summary>
        /// Returns the InnerText of the first direct child whose name matches with ordinal,
        /// case-sensitive comparison; most other readers build on this one.
        /// </summary>
        public static string ReadValue(XmlElement node, string name, string defaultVaule)
        {
            foreach (XmlElement obj in node.ChildNodes)
            {
                if (obj.Name == name)
                {
                    return obj.InnerText;
                }
            }
            return defaultVaule;
        }
        public static XmlElement ReadValue(XmlElement node, string name, XmlElement defaultVaule)
        {
            // The indexer returns the first child element with that name, or null, in which case
            // the default is used.
            return node[name] ?? defaultVaule;
        }
        public static bool ReadValue(XmlElement node, string name, bool defaultVaule)
        {
            foreach (XmlElement obj in node.ChildNodes)
            {
                if (obj.Name == name)
                {
                    bool value;
                    // A node that exists but holds unparsable text also yields the default.
                    return bool.TryParse(obj.InnerText, out value) ? value : defaultVaule;
                }
            }
            return defaultVaule;
        }
        public static int ReadValue(XmlElement node, string name, int defaultVaule)
        {
            foreach (XmlElement obj in node.ChildNodes)
            {
                if (obj.Name == name)
                {
                    int value;
                    return int.TryParse(obj.InnerText, out value) ? value : defaultVaule;
                }
            }
            return defaultVaule;
        }

        public static long ReadValue(XmlElement node, string name, long defaultVaule)
        {
            foreach (XmlElement obj in node.ChildNodes)
            {
                if (obj.Name == name)
                {
                    long value;
                    return long.TryParse(obj.InnerText, out value) ? value : defaultVaule;
                }
            }
            return defaultVaule;
        }

        /// <summary>
        /// A null default lets callers tell an absent or unparsable value apart from a stored
        /// number.
        /// </summary>
        public static long? ReadValue(XmlElement node, string name, long? defaultVaule)
        {
            foreach (XmlElement obj in node.ChildNodes)
            {
                if (obj.Name == name)
                {
                    long value;
                    return long.TryParse(obj.InnerText, out value) ? (long?)value : defaultVaule;
                }
            }
            return defaultVaule;
        }
        public static Stream ReadValue(XmlElement node, string name)
        {
            // Passing null as the default separates a missing node, which returns null, from an
            // empty stored value, which returns an empty stream.
            string strVal = ReadValue(node, name, (string)null);
            if (strVal == null)
            {
                return null;
            }
            byte[] allbytes = null;
            allbytes = Encoding.GetEncoding("iso-8859-1").GetBytes(strVal);
            MemoryStream memoryStream = new MemoryStream();
            memoryStream.Write(allbytes, 0, allbytes.Count());
            // Rewound so the caller reads from the first byte.
            memoryStream.Seek(0, SeekOrigin.Begin);
            return memoryStream;
        }

        public static double ReadValue(XmlElement node, string name, double defaultVaule)
        {
            double result;
            // The default is formatted in the invariant culture, so a missing node takes the same
            // TryParse path; a stored value that fails to parse also returns defaultVaule.
            if (double.TryParse(ReadValue(node, name, defaultVaule.ToString(CultureInfo.InvariantCulture)), System.Globalization.NumberStyles.Float, CultureInfo.InvariantCulture, out result))
                return result;
            return defaultVaule;
        }




        /// <summary>
        /// Reads ConfigVersion from InitialSettings under the root element; 0 when absent.
        /// A later InitialSettings overrides an earlier one.
        /// </summary>
        public int GetConfigVersion( )
        {
            int config = 0;
            if (this.DocumentElement != null)
            {
                foreach (XmlElement ele in this.DocumentElement.ChildNodes)
                {
                    switch (ele.Name)
                    {
                        case "InitialSettings":
                            // Passing the current value as the default keeps an earlier version
                            // when a later InitialSettings has no readable ConfigVersion.
                            config = XmlConfig.ReadValue(ele, "ConfigVersion", config);
                            break;
                    }
                }
            }
            return config;
        }
        /// <summary>
        /// Pairs are flattened to key|value|key|value, e.g. {1:"a|b", 2:"c"} becomes 1|ab|2|c;
        /// pipes are removed from values so every value fills exactly one slot.
        /// </summary>
        public XmlElement AppendNode(XmlElement node, string name,ConcurrentDictionaryEx<int,string> value)
        {
            XmlElement xmlElement = CreateElement(name);
            string val = "";

            foreach (var kvp in value)
            {
                if (val != "")
                    val += "|";
                string ss = kvp.Value;
                ss = ss.Replace("|", "");
                val += kvp.Key.ToString()+ "|" + ss;
            }
            xmlElement.AppendChild(CreateTextNode(val));
            node.AppendChild(xmlElement);
            return xmlElement;
        }
        public static ConcurrentDictionaryEx<int, string> ReadValue(XmlElement node, string name, ConcurrentDictionaryEx<int, string> defaultValue)
        {

            string strVal = ReadValue(node, name, "");
            if (strVal == "")
                return defaultValue;
            var value = new ConcurrentDictionaryEx<int, string>();
            try
            {
                var strs = strVal.Split('|');
                // Steps two parts at a time, with i indexing the value and i-1 its key, so an
                // unmatched trailing part is ignored and a repeated key keeps its later value. A
                // non-integer key throws, and the whole read then falls back to defaultValue.
                for (int i = 1; i < strs.Length; i += 2)
                {
                    int key = Int32.Parse(strs[i - 1]);
                    string val = strs[i];
                    value[key] = val;

                }
                return value;
            }
            catch (Exception e)
            {
                LogFileManager.AddError("ReadValue ConcurrentDictionaryEx<int, string> exception ", e, "error");
                return defaultValue;
            }
        }


        /// <summary>
        /// Uses the same key|value layout as the string dictionary, with each Indicator's Serialize
        /// text stripped of pipes.
        /// </summary>
        public XmlElement AppendNode(XmlElement node, string name, ConcurrentDictionaryEx<int, Indicator> value)
        {
            XmlElement xmlElement = CreateElement(name);
            string val = "";

            foreach (var kvp in value)
            {
                if (val != "")
                    val += "|";
                string ss=kvp.Value.Serialize();
                ss = ss.Replace("|", "");
                val += kvp.Key.ToString() + "|" + ss ;
            }
            xmlElement.AppendChild(CreateTextNode(val));
            node.AppendChild(xmlElement);
            return xmlElement;
        }
        public static ConcurrentDictionaryEx<int, Indicator> ReadValue(XmlElement node, string name, ConcurrentDictionaryEx<int, Indicator> defaultValue)
        {

            string strVal = ReadValue(node, name, "");
            if (strVal == "")
                return defaultValue;
            ConcurrentDictionaryEx<int, Indicator> value= new ConcurrentDictionaryEx<int, Indicator>();
            try
            {
                var strs = strVal.Split('|');
                for (int i = 1; i < strs.Length; i += 2)
                {
                    int key = Int32.Parse(strs[i - 1]);
                    Indicator ind = Indicator.Deserialize(strs[i]);
                    // Entries for which Deserialize returns null are skipped, so the result can
                    // hold fewer keys than were stored.
                    if (ind != null)
                        value[key] = ind;
                }
                return value;
            }
            catch (Exception e)
            {
                LogFileManager.AddError("ReadValue ConcurrentDictionaryEx<int, string> exception ", e, "error");
                return defaultValue;
            }
        }
    }
}
