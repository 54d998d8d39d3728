/*
 * Builds expression-tree fragments that fill, read, write and render enum fields of a mapped
 * record. Each override appends expressions to a shared list and returns true. Read and write work
 * on the enum's underlying integer type. When pm.Unsafe is set, reads of signed 4- or 8-byte
 * fields and writes of signed 4-byte int fields go through IntegerConvert's pointer helpers at
 * pm.GetShift(); other fields fall back to pm.GetValue or pm.SetValue. Text and ToString map each
 * declared value to its name through a generated switch, and hand non-enum value types to
 * IntegerConvert.
 */
namespace NetProtocol.Converting
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;
    using Interfaces;
    using Entities;
    internal sealed class EnumConvert : BaseConverter
    {
        /// <summary>
        /// Created on first access to Instance; after Clear, the next access builds a new instance.
        /// </summary>
        private static EnumConvert _instance;
        public static EnumConvert Instance { get { return _instance ?? (_instance = new EnumConvert()); } }
        public static void Clear() { _instance = null; }
        
        protected override bool FillDirectNullAble<T>(IList<Expression> expressions,
            IParameterManager pm,
            MapRow mapMember,
            Expression member)
        {
            // With no target member nothing is emitted, but returning true still reports the field
            // as handled.
            if (member == null) { return true; }
            // The fill value is the map row's Index, so each column gets a fixed value that
            // repeats from run to run.
            expressions.Add(BaseOperators.Assign(member, BaseConstants.Constant(mapMember.Index)));
            return true;
        }

        protected override bool FillRandomSingle<T>(IList<Expression> expressions,
            IParameterManager pm,
            MapRow mapMember,
            Expression member)
        {
            //Logic like IntegerConvert.FillRandomSingle, except we limit Random to the positive range of a signed byte
            
            expressions.Add(BaseOperators.Assign(member, 
                Expression.Call(pm.Random, "Next", null, Expression.Constant((int)sbyte.MaxValue))));

            // Random.Next(127) yields 0 to 126, which fits every integral underlying type,
            // including sbyte and byte.
            return true;
        }

        protected override bool WriteSingle<T>(IList<Expression> expressions,
            IParameterManager pm,
            MapRow mapMember,
            Expression member)
        {
            // A null or reference-type member still writes a zero of the field's width, so later
            // fields keep their byte offsets.
            if (member == null || !member.Type.IsValueType) 
            {
                pm.SetValue(expressions, BaseConstants.ConstantZero, mapMember.Width);
                return true;
            }
            // The enum becomes its underlying integer so that SetValue and WriteBytes receive a
            // primitive value.
            if (member.Type.IsEnum)
            {
                member = BaseOperators.Convert(
                                member, 
                                Enum.GetUnderlyingType(member.Type));
            }

            // The pointer path is taken only for an int-backed enum in a signed 4-byte column. For
            // example, an enum of type int with Width 4 and Signed true calls WriteBytes(int) at
            // the current shift.
            if (pm.Unsafe &&
                member.Type == typeof(int) &&
                mapMember.Width == 4 && mapMember.Signed)
            {
                expressions.Add(
                    BaseConstants.Call<IntegerConvert>(
                        "WriteBytes", 
                        pm.Bytes, pm.GetShift(), member));
                // The direct write does not move the cursor, so Position is advanced here by the
                // column width.
                pm.Position += mapMember.Width;
                return true;
            }                

            pm.SetValue(
                expressions,
                member,
                mapMember.Width);
            return true;
        }

        protected override bool ReadSingle<T>(IList<Expression> expressions,
            IParameterManager pm,
            MapRow mapMember,
            Expression member) 
        
        {
            // Reading into nothing, or into a reference type, skips the column's bytes so the next
            // field starts at the right offset.
            if (member == null || !member.Type.IsValueType)
            {
                pm.Position += mapMember.Width;
                return true;
            }
            var trueType = member.Type;

            if (trueType.IsEnum)
            {
                trueType = trueType.GetEnumUnderlyingType();
                // An sbyte-backed enum is read as int, so in unsafe mode a signed 4-byte column
                // can still use the ReadInt path.
                if (trueType == typeof(sbyte))
                {
                    trueType = typeof(int);
                }
            }
            if (pm.Unsafe)
            {
                if (trueType == typeof(int) &&
                    mapMember.Width == 4 && 
                    mapMember.Signed)
                {
                    // ReadInt takes four bytes straight from pm.Bytes at the current shift, and
                    // Position is then moved past them by hand.
                    expressions.Add(
                                   BaseOperators.Assign(
                                       member,
                                       BaseConstants.Call<IntegerConvert>(
                                           "ReadInt", 
                                           pm.Bytes, 
                                           pm.GetShift()))
                    );
                    pm.Position += mapMember.Width;
                    return true;
                }
                
                if (trueType == typeof(long) &&
                    mapMember.Width == 8 &&
                    mapMember.Signed)
                {
                    expressions.Add(
                                    BaseOperators.Assign(
                                        member,
                                        BaseConstants.Call<IntegerConvert>(
                                            "ReadLong", 
                                            pm.Bytes, 
                                            pm.GetShift()))
                    );
                    pm.Position += mapMember.Width;
                    return true;
                }
            }
            // Every other combination reads a value of the chosen type and width through the
            // parameter manager.
            expressions.Add(
                            BaseOperators.Assign(
                                member, 
                                pm.GetValue(trueType, mapMember.Width))
            );
            
            return true;
        }

        protected override bool TextSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            if (member == null || !member.Type.IsValueType) 
                return base.TextSingle<T>(expressions, pm, mapMember, null);

            if(!member.Type.IsEnum)
                return IntegerConvert.Instance.Text<T>(expressions, pm, mapMember, member);

            // A Flags enum gets a fixed 32-character column, because a combination of flags can
            // print longer than any single name.
            var isFlags = member.Type.GetCustomAttributes(typeof(FlagsAttribute), true).Length != 0;
            // Aliased members share a value, so Distinct stops ToDictionary from throwing on a
            // duplicate key. Keys are converted back to the enum type so that they match the
            // switch value.
            var dict = Enum.GetValues(member.Type).OfType<Object>()
                .Distinct()
                .ToDictionary(
                    o => global::System.Convert.ChangeType(o, member.Type),
                    o => o.ToString());
            // A plain enum's width is its longest name plus one. For names Red and Green this
            // gives 6, and it grows below if the column name is longer.
            var maxWidth =isFlags ? 32 : dict.Values.Max(o => o.Length) + 1;
            if (maxWidth < mapMember.Name.Length + 1)
            {
                maxWidth = mapMember.Name.Length + 1;
            }
            //Switch statement is more efficient than dictionary.
            var switchCases = dict.Select(o => Expression.SwitchCase(
                BaseOperators.Assign(
                    pm.String,
                    Expression.Constant(o.Value)),
                Expression.Constant(o.Key)));
            
            // Any value with no case, such as an undeclared number or a combination of flags,
            // falls to the default branch, which calls the value's own ToString.
            expressions.Add(Expression.Switch(
                member,
                BaseOperators.Assign(
                    pm.String,
                    Expression.Call(member, "ToString", null)), 
                    switchCases.ToArray()));

            pm.TextWriterWrite(expressions, BaseConstants.Constant(maxWidth), pm.String);
            BaseConverter.Parse(mapMember, pm, maxWidth);
            // The generated parse line reads the column as a substring at the header offset and
            // width, then passes it to Enum.Parse.
            pm.Parse.AppendFormat("\r\n//{0} = ({1})Enum.Parse(typeof({2}),o.str.Substring({3}+o.offset,{4}).Trim()),",
                mapMember.Name, 
                //underlying enum type
                member.Type.GetEnumUnderlyingType().ToString(),
                //full enum type
                member.Type, 
                //offset
                pm.Headers.Length + 14, //14 = "max(x15,o.pos)".Length
                //width
                maxWidth);
            // The header is padded and cut to exactly maxWidth characters, so header columns line
            // up with the value columns.
            pm.Headers.Append(mapMember.Name.PadRight(maxWidth).Substring(0, maxWidth));
            return true;
        }

        protected override bool ToStringSingle<T>(IList<Expression> expressions, IParameterManager pm, MapRow mapMember, Expression member)
        {
            if (member == null || !member.Type.IsValueType) 
                return base.ToStringSingle<T>(expressions, pm, mapMember, null);

            if (!member.Type.IsEnum)
                return IntegerConvert.Instance.ToString<T>(expressions, pm, mapMember, member);

            // This builds the same value-to-name switch as TextSingle, with no column width, and
            // appends the result to the string builder.
            var dict = Enum.GetValues(member.Type).OfType<Object>()
                .Distinct()
                .ToDictionary(
                    o => global::System.Convert.ChangeType(o, member.Type),
                    o => o.ToString());
            //Switch statement is more efficient than dictionary.
            var switchCases = dict.Select(o => Expression.SwitchCase(
                BaseOperators.Assign(
                    pm.String,
                    Expression.Constant(o.Value)),
                Expression.Constant(o.Key)));

            expressions.Add(Expression.Switch(
                member,
                BaseOperators.Assign(
                    pm.String,
                    Expression.Call(member, "ToString", null)), 
                    switchCases.ToArray()));
            pm.StringBuilderAppend(expressions, pm.String);
            
            return true;
        }
    }
}
