/*
 * Describes one reflected field or property as a typed row: the constructor reads the member's
 * type and sorts it into nullable, list, value, string, byte array, variant, array or class cases.
 * Each case fills SourceType with a protocol type name and sets Width, SourceWidth, MaxSize,
 * IsArray and Nullable as that case needs. Class and interface types reached this way are handed
 * to the addReference callback, so the caller can map them too. The two GetTypeName overloads and
 * GetTypeWidth provide the name and byte-size tables that the constructor uses.
 */
using NetProtocol.Converting;
using NetProtocol.Managers;
using System;
using System.Collections.Generic;
using System.Reflection;


namespace NetProtocol.Entities
{
    public sealed class MapRow : BaseOperators
    {
        public int Index { get; set; }
        /// <summary>Имя свойства</summary>
        public string Source { get; set; }
        public string Name { get { return Source; } }
        public string SourceType { get; set; }
        public string Type { get { return SourceType; } }
        /// <summary>Ширина значащих данных</summary>
        public int Width { get; set; }
        /// <summary>Ширина всей маски данных</summary>
        public int SourceWidth { get; set; }
        public bool Signed { get; set; }
        public bool IsArray { get; set; }
        public bool Nullable { get; set; }
        /// <summary>
        /// Enum and message rows are recognised by their SourceType prefix, which GetTypeName and
        /// the constructor write; IsEntity needs SourceType set to "entity" from outside, because
        /// the constructor never writes that value.
        /// </summary>
        public bool IsEnum { get { return SourceType != null && SourceType.StartsWith("/enums/", StringComparison.OrdinalIgnoreCase); } }
        public bool IsMessage { get { return SourceType != null && SourceType.StartsWith("/messages/", StringComparison.OrdinalIgnoreCase); } }
        public bool IsEntity { get { return SourceType != null && SourceType.Equals("entity", StringComparison.OrdinalIgnoreCase); } }
        private string _shortTypeName;
        /// <summary>
        /// Strips the 7-character "/enums/" or 10-character "/messages/" prefix, so "/enums/Color"
        /// gives "Color". The value is cached on first read, so a later change to SourceType is not
        /// reflected.
        /// </summary>
        public string ShortTypeName
        {
            get {
                return _shortTypeName != null ? _shortTypeName
                    : _shortTypeName = IsEnum ? SourceType.Substring(7) : (IsMessage ? SourceType.Substring(10) : SourceType);
            }
        }

        public bool IsFirst { get; set; }
        public bool IsLast { get; set; }
        public int MaxSize { get; set; }

        public MapRow() { }

        /// <summary>
        /// Value types that are not listed fall back to the CLR name; float gives "Single",
        /// although GetTypeWidth still gives it 4.
        /// </summary>
        public string GetTypeName(Type type)
        {
            if (type == null) { return "(Null)"; }
            if (type == typeof(bool)) { return "boolean"; }
            if (type == typeof(byte)) { return "uint8"; }
            if (type == typeof(sbyte)) { return "int8"; }
            if (type == typeof(ushort)) { return "uint16"; }
            if (type == typeof(Int16)) { return "int16"; }
            if (type == typeof(uint)) { return "uint32"; }
            if (type == typeof(Int32)) { return "int32"; }
            if (type == typeof(ulong)) { return "uint64"; }
            if (type == typeof(long)) { return "int64"; }
            if (type == typeof(double)) { return "double"; }
            if (type.IsEnum) { return "/enums/" + type.Name; }
            if (type == typeof(DateTime)) { return "datetime"; }
            return type.Name;
        }

        /// <summary>
        /// Handles element types of collections: value types use the table above, generic types
        /// give null, and any other class or interface is recorded through addReference as
        /// "/messages/" plus its name.
        /// </summary>
        public string GetTypeName(Type type, Action<Type> addReference)
        {
            if (type == null) { return null; }
            if (type.IsValueType) { return GetTypeName(type); }
            if (type.IsGenericType) { return null; }
            if (type == typeof(string)) { return "string"; }
            if (type == typeof(byte[])) { return "bytearray"; }
            if (type == typeof(object)) { return "variant"; }
            if (type.IsClass || type.IsInterface) { addReference(type); return "/messages/" + type.Name; }
            return null;
        }

        public int GetTypeWidth(Type type)
        {
            if (type == null) { return 0; }
            if (type == typeof(bool)) { return 1; }
            if (type == typeof(byte)) { return 1; }
            if (type == typeof(sbyte)) { return 1; }
            if (type == typeof(ushort)) { return 2; }
            if (type == typeof(Int16)) { return 2; }
            if (type == typeof(uint)) { return 4; }
            if (type == typeof(Int32)) { return 4; }
            if (type == typeof(ulong)) { return 8; }
            if (type == typeof(long)) { return 8; }
            if (type == typeof(float)) { return 4; }
            if (type == typeof(double)) { return 8; }
            if (type.IsEnum) { return GetTypeWidth(Enum.GetUnderlyingType(type)); }
            if (type == typeof(DateTime)) { return 8; }
            return 0;
        }

        /// <summary>
        /// A null member leaves only Index set, and so does a generic type with more than one
        /// argument, such as Dictionary&lt;,&gt;.
        /// </summary>
        public MapRow(MemberInfo memberInfo, int index, Action<Type> addReference)
        {
            Index = index;
            if (memberInfo == null) { return; }
            Source = memberInfo.Name;
            var t = GetMemberType(memberInfo);
            if (t.IsGenericType) {
                var g = t.GetGenericTypeDefinition();
                var a = t.GetGenericArguments();
                if (a.Length != 1) { return; }
                var v = a[0];
                // For int?, this gives SourceType "int32", Width 4, SourceWidth 4 and MaxSize -1.
                if (g == typeof(Nullable<>)) {
                    Nullable = true;
                    SourceType = GetTypeName(v);
                    Width = GetTypeWidth(v);
                    MaxSize = -1;
                    SourceWidth = Width;
                    return;
                }
                // For List<int>, this gives IsArray, Width 4 for the element, SourceWidth 1,
                // MaxSize 65535 and SourceType "int32". A one-argument generic matching none of
                // these cases ends here with no SourceType.
                if (g == typeof(List<>) || g == typeof(ICollection<>) || g == typeof(IList<>)) {
                    IsArray = true;
                    Width = GetTypeWidth(v);
                    SourceWidth = 1;
                    MaxSize = 65535;
                    SourceType = GetTypeName(v, addReference);
                    return;
                }
            }
            else {
                // Plain value types leave SourceWidth and MaxSize at 0, so int gives "int32" with
                // Width 4 only.
                if (t.IsValueType) {
                    SourceType = GetTypeName(t);
                    Width = GetTypeWidth(t);
                    return;
                }
                if (t == typeof(string)) {
                    SourceType = "string";
                    Width = 65535;
                    MaxSize = 65535;
                    return;
                }
                // Checked before t.IsArray, so byte[] becomes a single "bytearray" row rather than
                // an array of uint8.
                if (t == typeof(byte[])) {
                    SourceType = "bytearray";
                    IsArray = true;
                    Width = 65535;
                    MaxSize = 65535;
                    return;
                }
                if (t == typeof(object)) {
                    SourceType = "variant";
                    return;
                }
                if (t.IsArray) {
                    IsArray = true;
                    Width = GetTypeWidth(t.GetElementType());
                    SourceType = GetTypeName(t.GetElementType(), addReference);
                    return;
                }
                // Class members are marked Nullable because the reference may be absent;
                // addReference must be non-null for this case and for array or list element
                // classes.
                if (t.IsClass || t.IsInterface) {
                    Nullable = true;
                    SourceType = "/messages/" + t.Name;
                    addReference(t);
                    return;
                }
                Managers.Logger.Instace.AddInfo(t.ToString(), "MapRow");
            }
        }

        /// <summary>
        /// An int? member at index 3 named Speed prints as "3)Speed[int32(4)] Signed: 0, IsArray:
        /// 0, Nullable: 1.".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0}){1}[{2}({3})] Signed: {4}, IsArray: {5}, Nullable: {6}.",
                Index, Name, SourceType, SourceWidth, Signed ? 1 : 0, IsArray ? 1 : 0, Nullable ? 1 : 0);
        }
    }
}
