/*
 * Generates C# source text for per-member bit flags of a type and uses reflection to check whether
 * a type already has working mask fields and flag properties. Members returned by
 * GetMembersForMask are numbered in order, and member n maps to mask field n/32 and bit 2 to the
 * power n%32. Sealed types use private fields named _mask plus an index, and other types use
 * protected fields named Mask plus an index. BuildCode and CheckCode both create an instance, set
 * one mask field to a single bit, read the matching flag property to confirm it reports true, and
 * then reset the field to 0.
 */
using System;
using System.Reflection;
using System.Text;
using NetProtocol.Converting;

namespace NetProtocol.Managers
{
    public sealed class MaskManager : BaseOperators
    {
        /// <summary>
        /// Returns null for a null type; the type needs a public parameterless constructor for
        /// Activator.CreateInstance.
        /// </summary>
        public static string BuildCode(Type type)
        {
            if(type == null) return null;
            var entity = Activator.CreateInstance(type);
            var fileds = GetMembersForMask(type);
            var maskCode = new StringBuilder();

            maskCode.AppendLine("\t#region BitMask");
            maskCode.AppendLine();

            // One slot per 32 members plus one, so 31 members need one field, while exactly 32
            // members produce two.
            var masks = new FieldInfo[fileds.Length/32 + 1];

            for(var i = 0; i <= fileds.Length/32; i++)
            {
                var maskName = (type.IsSealed ? "_mask" : "Mask") + i;
                maskCode.Append(type.IsSealed ? "\tprivate int " : "\tprotected int ");
                maskCode.Append(maskName);
                maskCode.AppendLine(";");

                var mask = type.GetMember(maskName,
                                          BindingFlags.Instance
                                          | BindingFlags.Static
                                          | BindingFlags.Public
                                          | BindingFlags.NonPublic
                                          | BindingFlags.IgnoreCase);
                if(mask.Length == 0)
                    maskCode.AppendLine("//ToDo: Добавить маску:" + maskName);
                else
                    masks[i] = (FieldInfo)mask[0];
            }
            maskCode.AppendLine();

            var index = 0;
            // Index 0 uses bit 1, index 31 uses the int's top bit, and index 32 restarts at bit 1
            // in the next mask field.
            var bit = 1;
            foreach(var member in fileds)
            {
                var maskName = (type.IsSealed ? "_mask" : "Mask") + index/32;
                var memberType = GetMemberType(member);

                // Emits a bool property reading and writing the member's bit, and a WithMask
                // property whose setter stores the value and also sets the bit.
                maskCode.Append("\tpublic bool ");
                maskCode.Append(member.Name);
                maskCode.AppendLine("Mask");
                maskCode.Append("\t{");
                maskCode.AppendLine();
                GetMask(maskCode, maskName, bit);
                SetMask(maskCode, maskName, bit);
                maskCode.AppendLine("\t}");
                maskCode.AppendLine();

                maskCode.Append("\tpublic ");
                maskCode.Append(FixType(memberType));
                maskCode.Append(" ");
                maskCode.Append(member.Name);
                maskCode.AppendLine("WithMask");
                maskCode.AppendLine("\t{");
                maskCode.Append("\t\tget { return ");
                maskCode.Append(member.Name);
                maskCode.AppendLine("; }");
                SetValue(maskCode, maskName, bit, member.Name);
                maskCode.AppendLine("\t}");
                maskCode.AppendLine();

                CheckFlags(maskCode,
                           type,
                           entity,
                           masks,
                           index,
                           bit,
                           member.Name);
                index++;
                if(index%32 == 0) bit = 1;
                else bit *= 2;
            }
            maskCode.Append("\t#endregion");
            return maskCode.ToString();
        }

        /// <summary>
        /// Maps the listed CLR type names to C# keywords and recurses for List, so a List of Int32
        /// becomes "List&lt;int&gt;"; any other type is emitted by its bare Name.
        /// </summary>
        public static string FixType(Type type)
        {
            switch(type.Name)
            {
                case "Boolean":
                    return "bool";
                case "Int8":
                    return "sbyte";
                case "UInt8":
                    return "byte";
                case "Int16":
                    return "short";
                case "UInt16":
                    return "ushort";
                case "Int32":
                    return "int";
                case "UInt32":
                    return "uint";
                case "Int64":
                    return "long";
                case "UInt64":
                    return "ulong";
                case "Double":
                    return "double";
                case "String":
                    return "string";
                case "List`1":
                    return "List<" + FixType(type.GetGenericArguments()[0]) + ">";
                default:
                    return type.Name;
            }
        }

        /// <summary>
        /// For mask _mask0 and bit 4 this emits get { return (_mask0 &amp; 4) == 4; }.
        /// </summary>
        public static void GetMask(StringBuilder code, string mask, int bit)
        {
            code.Append("\t\tget { return (");
            code.Append(mask);
            code.Append(" & ");
            code.Append(bit);
            code.Append(") == ");
            code.Append(bit);
            code.AppendLine("; }");
        }

        /// <summary>
        /// The clearing literal is computed here as ~bit, so bit 4 is emitted as &amp;= -5.
        /// </summary>
        private static void SetMask(StringBuilder code, string mask, int bit)
        {
            code.AppendLine("\t\tset");
            code.AppendLine("\t\t{");
            code.AppendLine("\t\t\tif(value)");
            code.AppendLine("\t\t\t{");
            code.Append("\t\t\t\t");
            code.Append(mask);
            code.Append(" |= ");
            code.Append(bit);
            code.AppendLine(";");
            code.AppendLine("\t\t\t}");
            code.AppendLine("\t\t\telse");
            code.AppendLine("\t\t\t{");
            code.Append("\t\t\t\t");
            code.Append(mask);
            code.Append(" &= ");
            code.Append(~bit);
            code.AppendLine(";");
            code.AppendLine("\t\t\t}");
            code.AppendLine("\t\t}");
        }

        /// <summary>
        /// The emitted setter only ever sets the bit; assigning through WithMask never clears it.
        /// </summary>
        private static void SetValue(StringBuilder code, string mask, int bit, string name)
        {
            code.AppendLine("\t\tset");
            code.AppendLine("\t\t{");
            code.Append("\t\t\t");
            code.Append(name);
            code.AppendLine(" = value;");
            code.Append("\t\t\t");
            code.Append(mask);
            code.Append(" |= ");
            code.Append(bit);
            code.AppendLine(";");
            code.AppendLine("\t\t}");
        }

        private static void CheckFlags(StringBuilder code, Type type, object entity, FieldInfo[] maskFields, int index, int bit, string name)
        {
            if(maskFields[index / 32] == null)
                return;
            var property = type.GetMember(name + "Mask",
                                          BindingFlags.Instance
                                          | BindingFlags.Static
                                          | BindingFlags.Public
                                          | BindingFlags.NonPublic
                                          | BindingFlags.IgnoreCase);
            if(property.Length == 0)
            {
                code.AppendLine("//ToDo: Добавить флаг:" + name + "Mask");
                return;
            }
            // Setting the field to exactly this bit means a true reading can only come from this
            // bit; the field is reset to 0 afterwards so the next member starts clean.
            maskFields[index/32].SetValue(entity, bit);
            if(!(bool) ((PropertyInfo) property[0]).GetValue(entity, null))
                code.AppendLine("//ToDo: Неверный бит для флага:" + name + "Mask");
            maskFields[index / 32].SetValue(entity, 0);
        }

        /// <summary>
        /// Walks up the base types until a match is found or object is reached, because private
        /// fields declared in a base class are not returned for the derived type.
        /// </summary>
        private static MemberInfo[] GetMember(Type type, string name, BindingFlags bindingAttr)
        {
            MemberInfo[] result;
            while((result =
                   type.GetMember(name, bindingAttr)).Length == 0
                  && type != typeof (object)) type = type.BaseType;
            return result;
        }

        /// <summary>
        /// Returns true for a null type; otherwise it returns false at the first missing mask
        /// field, missing flag property, or flag that does not read true for its bit.
        /// </summary>
        public static bool CheckCode(Type type)
        {
            if(type == null) return true;
            var entity = Activator.CreateInstance(type);
            var fileds = GetMembersForMask(type);
            var masks = new FieldInfo[fileds.Length / 32 + 1];

            for(var i = 0; i <= fileds.Length / 32; i++)
            {
                var maskName = (type.IsSealed ? "_mask" : "Mask") + i;
                var mask = GetMember(type,
                                          maskName,
                                          BindingFlags.Instance
                                          | BindingFlags.Static
                                          | BindingFlags.Public
                                          | BindingFlags.NonPublic
                                          | BindingFlags.IgnoreCase);
                // The other naming convention is tried as a fallback, so a sealed type with
                // protected Mask fields, or the reverse, still passes.
                if(mask.Length == 0)
                {
                    maskName = (!type.IsSealed ? "_mask" : "Mask") + i;
                    mask = GetMember(type,
                                     maskName,
                                     BindingFlags.Instance
                                     | BindingFlags.Static
                                     | BindingFlags.Public
                                     | BindingFlags.NonPublic
                                     | BindingFlags.IgnoreCase);
                    if(mask.Length == 0)
                        return false;
                }
                masks[i] = (FieldInfo) mask[0];
            }

            var index = 0;
            var bit = 1;
            foreach(var member in fileds)
            {
                var name = member.Name + "Mask";
                // Unlike the mask fields, flag properties are looked up on the type itself without
                // walking up the base types.
                var maskProp = type.GetMember(name,
                                          BindingFlags.Instance
                                          | BindingFlags.Static
                                          | BindingFlags.Public
                                          | BindingFlags.NonPublic
                                          | BindingFlags.IgnoreCase);
                if(maskProp.Length == 0)
                    return false;
                masks[index/32].SetValue(entity, bit);
                if(!(bool) ((PropertyInfo) maskProp[0]).GetValue(entity, null))
                    return false;
                masks[index / 32].SetValue(entity, 0);
                index++;
                if(index%32 == 0) bit = 1;
                else bit *= 2;
            }
            return true;
        }
    }
}
