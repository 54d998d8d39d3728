/*
 * Builds the pieces a protocol converter assembles at run time. It resolves entity types by short
 * name from a map of assemblies to namespaces, emits public-field classes and enums from Mapping
 * descriptions into one shared dynamic module, and compiles expression trees into static methods
 * of that module. The other static helpers produce LINQ expression nodes: member access,
 * arithmetic with operand types aligned, conditions, loops, try/catch logging, and collection
 * reads and writes. The collection helpers work together: ClearItems prepares a target, Loop
 * drives an index, and GetItem, SetItem and PutItem read or fill elements. Emitted types share the
 * static module until GetModule(true) replaces it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Reflection.Emit;
using System.Text;
using System.Threading;
using System.Runtime.InteropServices;
using System.IO;
using NetProtocol.Entities;
using NetProtocol.Interfaces;
using NetProtocol.Managers;
using System.Configuration;

namespace NetProtocol.Converting
{
    /// <summary>
    /// Mixes per-instance state (the last type-lookup hit and the catch-block exception variable)
    /// with static expression builders. Constants such as ConstantZero, ConstantNull, ConstantOne
    /// and ConstantUtf8 are used from the base class.
    /// </summary>
    public abstract class BaseOperators:BaseConstants
    {
        #region Определение и создание типов
        /// <summary>
        /// Maps an assembly simple name, compared case-insensitively, to the namespaces TryGetType
        /// searches in it. The static constructor fills it once from built-in entries plus
        /// configuration.
        /// </summary>
        private static readonly Dictionary<string, List<string>> AssembliesAndNamespaces;
        /// <summary>
        /// Assembly and namespace of this instance's most recent successful lookup. They are always
        /// set together, and the next TryGetType call tries them first.
        /// </summary>
        private Assembly _lastAssemblie;

        private string _lasNameSpace;

        /// <summary>
        /// Runs before any static member is used, so the map is complete before the first lookup.
        /// Built-in entries come first, and configuration only adds to them.
        /// </summary>
        static BaseOperators()
        {
            AssembliesAndNamespaces = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase)
                                          {
                                              {
                                                  "ClientStructures", new List<string>
                                                                          {
                                                                              "AD.Common.DataStructures",

                                                                          }
                                                  },
                                              {
                                                  "BaseStructures", new List<string>
                                                                        {
                                                                            "AD.Common.DataStructures",
                                                                            "AD.Common.Helpers"
                                                                        }
                                                  },
                                              {
                                                  "ServerStructures", new List<string>
                                                                          {
                                                                              "AD.Common.DataStructures",
                                                                              "AD.Common.Helpers"
                                                                          }
                                                  },
                                              {
                                                  "BaseSocketUtils", new List<string>
                                                                         {
                                                                             "AD.Common.DataStructures"
                                                                         }
                                                  },
                                              {
                                                  "TestNetProtocol", new List<string>
                                                                         {
                                                                             "TestNetProtocol"
                                                                         }
                                                  },
                                              {
                                                  "TradeServiceLogic", new List<string>
                                                                           {
                                                                               "AD.Services.TradeService.Managers"
                                                                           }
                                                  },
                                          };

            // The setting lists assembly names, each followed by a bracketed namespace list. When
            // it is absent or empty, only the built-in entries apply.
            var expression = ConfigurationManager.AppSettings["NetProtocol.Assemblies"];
            if (string.IsNullOrEmpty(expression))
                return;
            // Splitting on every bracket character makes the tokens alternate between name and
            // namespaces. For example "Foo(A.B;C.D) Bar[E]" gives "Foo", "A.B;C.D", " Bar", "E",
            // and the trims below remove the stray space.
            var tokens = expression.Trim().Split(new[] { '{', '}', '(', ')', '[', ']', '<', '>' }, StringSplitOptions.RemoveEmptyEntries);
            // Tokens are consumed in pairs, so with an odd count the last, unpaired token is
            // ignored.
            for (int i = 0; i < tokens.Length/2; i++)
            {
                var name = tokens[i * 2].Trim();
                // Namespaces in a group may be separated by any of these punctuation characters.
                // Empty pieces between doubled separators are dropped.
                var namespaceNames = tokens[i * 2 + 1].Trim().Split(new[] { ',', ':', ';', '|', '/', '\\', '*', '\'', '?', '!' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var namespaceName in namespaceNames)
                {
                    List<string> namespaces;
                    // A new assembly name gets its own list. For a known name, built-in ones
                    // included, a namespace is appended only if it is not already present,
                    // compared case-sensitively.
                    if (!AssembliesAndNamespaces.TryGetValue(name, out namespaces))
                        AssembliesAndNamespaces.Add(name, new List<string> { namespaceName });
                    else if (!namespaces.Contains(namespaceName))
                        namespaces.Add(namespaceName);
                }
            }
        }
        /// <summary>
        /// Finds a type by its short name, ignoring case, by trying each configured namespace in
        /// each configured assembly. On success the assembly and namespace are remembered, so the
        /// next entity from the same place costs one GetType call. On failure, type is null and the
        /// remembered pair is left as it was.
        /// </summary>
        public bool TryGetType(string entityType, out Type type)
        {

            if (_lastAssemblie != null && _lasNameSpace != null)
            {

                // throwOnError is false, so a miss here just falls through to the full scan.
                type = _lastAssemblie.GetType(_lasNameSpace + "." + entityType, false, true);
                if (type != null)
                    return true;
            }
            // Indexes the already loaded assemblies whose simple name is configured. ToDictionary
            // throws if two loaded assemblies share a simple name.
            var assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(o => AssembliesAndNamespaces.ContainsKey(o.GetName().Name)).ToDictionary(o => o.GetName().Name, o => o);
            foreach (var assembliesAndNamespace in AssembliesAndNamespaces)
            {
                Assembly assemblie;
                // A configured assembly that is not loaded is loaded by name only when a matching
                // .dll exists relative to the current directory. Otherwise it is skipped.
                if (!assemblies.TryGetValue(assembliesAndNamespace.Key, out assemblie))
                    if (File.Exists(assembliesAndNamespace.Key + ".dll"))
                        assemblie = Assembly.Load(assembliesAndNamespace.Key);
                    else
                        continue;

                foreach (var namespaceName in assembliesAndNamespace.Value)
                {
                    // The first namespace in list order that yields a type wins, so a name present
                    // in two namespaces resolves to the earlier one.
                    type = assemblie.GetType(namespaceName + "." + entityType, false, true);
                    if (type != null)
                    {
                        _lastAssemblie = assemblie;
                        _lasNameSpace = namespaceName;
                        return true;
                    }
                }
            }
            type = null;
            return false;
        }
        
        /// <summary>
        /// The single dynamic module shared by every emitted enum, entity class and compiled
        /// method. GetModule creates it lazily.
        /// </summary>
        private static ModuleBuilder _module;
        /// <summary>
        /// Incremented for each DefineMethod call to give its holder type a name that is unique
        /// within the module.
        /// </summary>
        private static int _typeCount;

        /// <summary>
        /// Returns the shared module, creating its assembly on first use. With clear set, the
        /// current module is dropped and a new assembly with a fresh GUID name is created, so names
        /// already used can be defined again. Types emitted earlier stay usable in the old
        /// assembly.
        /// </summary>
        protected static ModuleBuilder GetModule(bool clear = false)
        {
            var name = "ConvertBuilder.CreateType";
            if (clear)
            {
                _module = null;
                name = Guid.NewGuid().ToString();
            }

            // RunAndSave with this directory lets the assembly be written to disk as
            // CreateType.dll. The path is computed on every call, even when the cached module is
            // returned, so Logger.Instace is read each time.
            var path = Path.Combine(Managers.Logger.Instace.LogPath, "Assemblies");
            return _module ??
                   (_module =
                    AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName(name), AssemblyBuilderAccess.RunAndSave, path)
                             .DefineDynamicModule("ConvertBuilder.CreateType", "CreateType.dll"));
        }
        /// <summary>
        /// Emits an enum for enumMapping whose literals are the mapped member indexes, or reuses
        /// one by name. Because the module lookup comes first, a later call for the same name
        /// cannot change the width or sign of the type already created. Nullable is then applied
        /// only by wrapping that type in Nullable&lt;&gt;.
        /// </summary>
        private static Type CreateEnum(Mapping enumMapping, int width, bool signed, bool nullable)
        {
            var result = GetModule().GetType(enumMapping.Name);
            if (result != null)
            {
                if (!nullable)
                    return result;
                return typeof(Nullable<>).MakeGenericType(result);
            }
            var type = typeof(int);
            // Width is in bytes and picks the underlying integral type; width 2 unsigned, for
            // example, gives ushort. Any other width, 8 included, keeps int.
            switch (width)
            {
                case 1:
                    type = signed ? typeof(SByte) : typeof(byte);
                    break;
                case 2:
                    type = signed ? typeof(short) : typeof(ushort);
                    break;
                case 4:
                    type = signed ? typeof(int) : typeof(uint);
                    break;
            }

            if (nullable)
                type = typeof(Nullable<>).MakeGenericType(type);

            var builder = GetModule().DefineEnum(enumMapping.Name, TypeAttributes.Public, type);
            // Convert.ChangeType turns each member index into the underlying type. An index that
            // does not fit that type makes ChangeType throw.
            enumMapping.ForEachMember(o => builder.DefineLiteral(o.Name, global::System.Convert.ChangeType(o.Index, type)));
            return builder.CreateType();
        }
        /// <summary>
        /// Primitive array members of generated classes use this single-dimension array form.
        /// </summary>
        private static Type MakeCollectionType(Type baseType)
        {
            return baseType.MakeArrayType();
        }

        /// <summary>
        /// Emits a public class with one public field per mapping member, or returns the class
        /// already emitted under typeName. Nested message members are built first by recursion, so
        /// a message graph is emitted bottom-up and each message class exists once per module. No
        /// methods or properties are added, so converters reach the data only through fields.
        /// </summary>
        internal static Type CreateType(Func<string,Mapping> getMapping,string typeName)
        {
            
            // Returning the existing type keeps repeated and recursive requests cheap. Without it,
            // DefineType would throw on the duplicate name.
            var result = GetModule().GetType(typeName);
            if (result != null)
            {
                
                return result;
            }
            
            var typeBuilder = GetModule().DefineType(typeName, TypeAttributes.Public);
            // The mapping is fetched by the builder's Name, which is the part of typeName after
            // its last dot.
            var mapping = getMapping(typeBuilder.Name);
            // A masked mapping gets a SerializeMask byte array field, defined before any member
            // field.
            if (mapping.UseMask)
            {
                typeBuilder.DefineField("SerializeMask", typeof(byte[]), FieldAttributes.Public);
            }
            mapping.ForEachMember(o =>
                                      {
                                          // Entity members are typed object or object[], so the
                                          // generated class does not depend on the entity's own
                                          // type.
                                          if (o.IsEntity)
                                          {
                                              if (o.IsArray)
                                                  typeBuilder.DefineField(o.Name, typeof(object).MakeArrayType(), FieldAttributes.Public);
                                              else
                                                  typeBuilder.DefineField(o.Name, typeof(object), FieldAttributes.Public);
                                              return;
                                          }
                                          Mapping enumMapping;
                                          // An enum member needs its enum mapping in References
                                          // under the member's short type name. When it is not
                                          // found there, the member gets no field at all.
                                          if (o.IsEnum)
                                          {
                                              if (mapping.References.TryGetValue(o.ShortTypeName, out enumMapping))
                                                  typeBuilder.DefineField(o.Name, CreateEnum(enumMapping, o.SourceWidth, o.Signed, o.Nullable), FieldAttributes.Public);
                                              return;
                                          }
                                          Type type;
                                          // A message member recurses into CreateType, which
                                          // defines and completes the nested class before this
                                          // field refers to it.
                                          if (o.IsMessage)
                                          {

                                              type = CreateType(getMapping,o.ShortTypeName);
                                              if (o.IsArray)
                                                  typeBuilder.DefineField(o.Name, type.MakeArrayType(), FieldAttributes.Public);
                                              else
                                                  typeBuilder.DefineField(o.Name, type, FieldAttributes.Public);
                                              return;
                                          }
                                          // Array members map element kinds to CLR types without
                                          // applying nullability. String, datetime and bytearray
                                          // elements have no case here, so they throw with the
                                          // member name, like any unknown kind.
                                          if (o.IsArray)
                                          {
                                              switch (o.Type)
                                              {
                                                  case "integer":

                                                      // Widths 1, 2, 4 and 8 give the 8-, 16-, 32- and
                                                      // 64-bit types, signed or not; width 4 unsigned, for
                                                      // example, gives uint[]. Any other width throws with
                                                      // the member name.
                                                      switch (o.Width)
                                                      {
                                                          case 1:
                                                              type = o.Signed ? typeof(SByte) : typeof(byte);
                                                              break;
                                                          case 2:
                                                              type = o.Signed ? typeof(short) : typeof(ushort);
                                                              break;
                                                          case 4:
                                                              type = o.Signed ? typeof(int) : typeof(uint);
                                                              break;
                                                          case 8:
                                                              type = o.Signed ? typeof(Int64) : typeof(UInt64);
                                                              break;
                                                          default:
                                                              throw new Exception(o.Name);
                                                      }
                                                      break;
                                                  case "boolean":
                                                      type = typeof(bool);
                                                      break;
                                                  case "double":
                                                      type = typeof(double);
                                                      break;
                                                  case "decimal":
                                                      type = typeof(decimal);
                                                      break;
                                                   case "variant":
                                                      type = typeof(object);
                                                      break;
                                                  default:
                                                      throw new Exception(o.Name);
                                              }
                                              typeBuilder.DefineField(o.Name, MakeCollectionType(type), FieldAttributes.Public);
                                              return;
                                          }
                                          // Scalar value kinds become Nullable<T> when the member
                                          // is nullable. The bytearray, string and variant kinds
                                          // give reference-typed fields and ignore that flag.
                                          switch (o.Type)
                                          {
                                              case "boolean":
                                                  typeBuilder.DefineField(o.Name, o.Nullable ? typeof(Nullable<bool>) : typeof(bool), FieldAttributes.Public);
                                                  break;
                                              case "integer":

                                                  switch (o.Width)
                                                  {
                                                      case 1:
                                                          type = o.Signed ? typeof(SByte) : typeof(byte);
                                                          break;
                                                      case 2:
                                                          type = o.Signed ? typeof(short) : typeof(ushort);
                                                          break;
                                                      case 4:
                                                          type = o.Signed ? typeof(int) : typeof(uint);
                                                          break;
                                                      case 8:
                                                          type = o.Signed ? typeof(Int64) : typeof(UInt64);
                                                          break;
                                                      default:
                                                          throw new Exception(o.Name);
                                                  }
                                                  typeBuilder.DefineField(o.Name, o.Nullable ? typeof(Nullable<>).MakeGenericType(type) : type, FieldAttributes.Public);
                                                  break;
                                              case "double":
                                                  typeBuilder.DefineField(o.Name, o.Nullable ? typeof(Nullable<double>) : typeof(double), FieldAttributes.Public);
                                                  break;
                                              case "decimal":
                                                  typeBuilder.DefineField(o.Name, o.Nullable ? typeof(Nullable<decimal>) : typeof(decimal), FieldAttributes.Public);
                                                  break;
                                              // Both date-time kinds share one CLR field type.
                                              case "datetime":
                                              case "datetime2":
                                                  typeBuilder.DefineField(o.Name, o.Nullable ? typeof(Nullable<DateTime>) : typeof(DateTime), FieldAttributes.Public);
                                                  break;
                                              case "bytearray":
                                                  typeBuilder.DefineField(o.Name, typeof(byte[]), FieldAttributes.Public);
                                                  break;
                                              case "string":
                                                  typeBuilder.DefineField(o.Name, typeof(string), FieldAttributes.Public);
                                                  break;
                                              case "variant":
                                                  typeBuilder.DefineField(o.Name, typeof(object), FieldAttributes.Public);
                                                  break;
                                              default:
                                                  throw new Exception(o.Name);

                                          }

                                      });
            // Completing the class here is what lets the module lookup at the top return it on
            // later calls.
            return typeBuilder.CreateType();
        }

        /// <summary>
        /// Makes type implement ICacheManager, backed by a static instance of cache closed over
        /// type itself. cache must be an open generic type with a constructor taking an int;
        /// without that constructor, type is left unchanged. The method emits a type initializer,
        /// an instance Free and a static New.
        /// </summary>
        private static void AddCacheManager(TypeBuilder type, Type cache)
        {
            var ctorCache = cache.GetConstructor(new[] { typeof(int) });
            if (ctorCache == null)
                return;
            type.AddInterfaceImplementation(typeof(ICacheManager));
            var cacheType = cache.MakeGenericType(type);
            var field = type.DefineField("CacheManager", cacheType, FieldAttributes.Private | FieldAttributes.Static);
            // The type initializer builds the cache once per generated type with argument 1 and
            // stores it before any New or Free can run.
            var staticIL = type.DefineTypeInitializer().GetILGenerator();
            staticIL.Emit(OpCodes.Ldc_I4, 1);
            // TypeBuilder.GetConstructor and GetMethod are needed here. cacheType is constructed
            // over a type still being built, and ordinary reflection calls are not supported on
            // it.
            staticIL.Emit(OpCodes.Newobj, TypeBuilder.GetConstructor(cacheType, ctorCache));
            staticIL.Emit(OpCodes.Stsfld, field);
            staticIL.Emit(OpCodes.Ret);

            // The emitted Free passes this instance and the constant 0 to the cache's Free.
            var free = type.DefineMethod("Free", MethodAttributes.Public | MethodAttributes.Virtual);
            var freeIL = free.GetILGenerator();
            freeIL.Emit(OpCodes.Ldsfld, field);
            freeIL.Emit(OpCodes.Ldarg_0);
            freeIL.Emit(OpCodes.Ldc_I4_0);
            freeIL.Emit(OpCodes.Callvirt, TypeBuilder.GetMethod(cacheType, cache.GetMethod("Free")));
            freeIL.Emit(OpCodes.Ret);
            
            // The emitted static New returns whatever the cache's New returns, typed as the
            // generated class.
            var init = type.DefineMethod("New", MethodAttributes.Public | MethodAttributes.Static, type, null);
            var initIL = init.GetILGenerator();
            initIL.Emit(OpCodes.Ldsfld, field);
            initIL.Emit(OpCodes.Callvirt, TypeBuilder.GetMethod(cacheType, cache.GetMethod("New")));
            initIL.Emit(OpCodes.Ret);

        }

        /// <summary>
        /// Compiles expression into a static method on a new single-method type in the shared
        /// module, then returns a delegate of type T bound to it. Interlocked gives each call a
        /// distinct type name such as "1" or "2", even across threads. The counter is never reset,
        /// so names stay unique after GetModule(true) as well.
        /// </summary>
        internal static T DefineMethod<T>(Expression<T> expression)
            where T : class
        {
            var name = Interlocked.Increment(ref _typeCount).ToString();
            var typeBuilder = GetModule().DefineType(name, TypeAttributes.Public);
            var method = typeBuilder.DefineMethod("Method", MethodAttributes.Public | MethodAttributes.Static);
            expression.CompileToMethod(method);

            var methodInfo = typeBuilder.CreateType().GetMethod("Method");

            return Delegate.CreateDelegate(typeof(T), methodInfo) as T;
        }
        #endregion
        /// <summary>
        /// Builds a call to object.GetType on entity. The conversion to object boxes value types
        /// and leaves class-typed references as they are.
        /// </summary>
        public static Expression GetType(Expression entity)
        {
            return Expression.Call(Convert<object>(entity), "GetType", null);
        }
        /// <summary>
        /// For a property, staticness is read from its first accessor, public or not. Any member
        /// that is neither property nor field counts as instance.
        /// </summary>
        private static bool IsStatic(MemberInfo memberInfo)
        {
            var propertyInfo = memberInfo as PropertyInfo;
            if (propertyInfo != null)
                return propertyInfo.GetAccessors(true)[0].IsStatic;

            var fieldInfo = memberInfo as FieldInfo;

            return fieldInfo != null && fieldInfo.IsStatic;
        }
        /// <summary>
        /// Resolves memberName on entity's type, ignoring case and visibility, and returns an
        /// expression that reads it, or null when nothing usable is found. Static members are
        /// accessed without an instance. A property with a compiler-generated backing field on the
        /// type or its direct base is returned as that field, so reads and writes skip the
        /// accessors.
        /// </summary>
        public static MemberExpression GetMember(string memberName, Expression entity)
        {
            var bindingFlags = BindingFlags.IgnoreCase
                               | BindingFlags.Instance
                               | BindingFlags.Public
                               | BindingFlags.NonPublic
                               | BindingFlags.Static;
            var members = entity.Type.GetMember(memberName, bindingFlags);
            // GetMember does not return members inherited from base interfaces. For an interface,
            // each inherited interface is therefore searched in turn, and the first one with a
            // match is used.
            if (members.Length == 0)
            {
                if (!entity.Type.IsInterface)
                    return null;
                foreach (var @interface in entity.Type.GetInterfaces())
                {
                    members = @interface.GetMember(memberName, bindingFlags);
                    if (members.Length > 0)
                        break;
                }
                if (members.Length == 0)
                    return null;
            }
            // When several members match, for example names differing only in case, the first one
            // reflection returns is used.
            var member = members[0];
            if (IsStatic(member))
            {
                switch (member.MemberType)
                {
                    case MemberTypes.Field:
                        return Expression.Field(null, (FieldInfo)member);
                    case MemberTypes.Property:
                        return Expression.Property(null, (PropertyInfo)member);
                }
            }

            switch (member.MemberType)
            {
                case MemberTypes.Field:
                    return Expression.Field(entity, (FieldInfo)member);
                case MemberTypes.Property:
                    // For example, memberName "Price" looks for a field named
                    // <Price>k__BackingField, and IgnoreCase lets "price" find it too. Only the
                    // type and its immediate base are checked.
                    var bFieldName = String.Format("<{0}>k__BackingField", memberName);
                    members = entity.Type.GetMember(bFieldName, bindingFlags);

                    if (members.Length == 0 && entity.Type.BaseType != null)
                    {
                        members = entity.Type.BaseType.GetMember(bFieldName, bindingFlags);
                    }

                    if (members.Length > 0)
                    {
                        return Expression.Field(entity, (FieldInfo)members[0]);
                    }

                    return Expression.Property(entity, (PropertyInfo)member);
            }

            return null;
        }

        /// <summary>
        /// Returns the declared type of a field or property, and null for any other kind of member.
        /// </summary>
        public static Type GetMemberType(MemberInfo memberInfo)
        {
            switch (memberInfo.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)memberInfo).FieldType;
                case MemberTypes.Property:
                    return ((PropertyInfo)memberInfo).PropertyType;
            }
            return null;
        }
        /// <summary>
        /// Decides which public instance members take part in the masked layout. Properties ending
        /// in WithMask are skipped, and those ending in Mask count unless bool. Other properties
        /// count when readable and writable, or when they are collections, which can be filled in
        /// place without a setter. Fields starting with Mask or _mask count unless int, every other
        /// field counts, and other member kinds never do.
        /// </summary>
        private static bool NeedMember(MemberInfo member)
        {
            if (member.MemberType == MemberTypes.Property)
            {
                var property = (PropertyInfo)member;
                if (member.Name.EndsWith("WithMask", StringComparison.OrdinalIgnoreCase))
                    return false;
                if (member.Name.EndsWith("Mask", StringComparison.OrdinalIgnoreCase))
                    return property.PropertyType != typeof(bool);
                return (property.CanRead && property.CanWrite) || IsCollection(property.PropertyType);
            }
            if (member.MemberType == MemberTypes.Field)
            {
                if (member.Name.StartsWith("Mask", StringComparison.OrdinalIgnoreCase)
                    || member.Name.StartsWith("_mask", StringComparison.OrdinalIgnoreCase))
                    return ((FieldInfo)member).FieldType != typeof(int);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Lists the mask members in a deterministic order: base classes first, then each class's
        /// own public instance members sorted by name, ignoring case. For B : A, with A declaring
        /// Zeta and B declaring Alpha, the result is Zeta, Alpha. A null type or object gives an
        /// empty array.
        /// </summary>
        public static MemberInfo[] GetMembersForMask(Type type)
        {
            // The stack reverses the walk up the hierarchy, so the most basic type is popped
            // first.
            var types = new Stack<Type>();
            while (type != null && type != typeof(object))
            {
                types.Push(type);
                type = type.BaseType;
            }
            var memberInfoList = new List<MemberInfo>();
            while (types.Count > 0)
            {
                type = types.Pop();
                // DeclaredOnly stops inherited members from appearing again under each derived
                // class.
                var members = type.GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                Array.Sort(members, (m1, m2) => String.Compare(m1.Name, m2.Name, StringComparison.OrdinalIgnoreCase));
                for (int index = 0; index < members.Length; index++)
                {
                    if (NeedMember(members[index]))
                        memberInfoList.Add(members[index]);
                }
            }
            return memberInfoList.ToArray();
        }

        /// <summary>
        /// True for an expression that reads a readonly field or a property without a setter. Every
        /// other expression, non-member ones included, counts as writable.
        /// </summary>
        public static bool IsReadOnly(Expression expression)
        {
            var memberExpression = expression as MemberExpression;

            if (memberExpression == null)
                return false;

            switch (memberExpression.Member.MemberType)
            {
                case MemberTypes.Field:
                    return ((FieldInfo)memberExpression.Member).IsInitOnly;
                case MemberTypes.Property:
                    return !((PropertyInfo)memberExpression.Member).CanWrite;

            }

            return false;
        }

        /// <summary>
        /// Shortens a string so that its UTF-8 encoding fits in limit bytes. Strings no longer than
        /// limit / 3 characters are returned unchanged without being measured.
        /// </summary>
        public static string FixString(string value, int limit)
        {
            // Each UTF-16 character encodes to at most three UTF-8 bytes, so limit / 3 characters
            // always fit.
            if (value.Length <= limit / 3)
                return value;
            // Each character takes at least one byte, so more than limit characters can never fit,
            // and the first cut keeps at most limit. With limit 10 and ten one-byte characters,
            // the whole string is returned after one measurement.
            var newLimit = value.Length < limit ? value.Length : limit;
            var result = value.Substring(0, newLimit);
            var size = Encoding.UTF8.GetByteCount(result);
            // Each pass removes a third of the excess bytes, rounded up, as characters, since a
            // character takes at most three bytes. For example, with limit 10 and 10 three-byte
            // characters: size 30, newLimit 10 - (30 - 10 + 2) / 3 = 3, size 9, done.
            while (size > limit)
            {
                newLimit -= (size - limit + 2) / 3; //примерный коэффициент
                result = value.Substring(0, newLimit);
                size = Encoding.UTF8.GetByteCount(result);
            }
            return result;
        }

        #region Conversion
        /// <summary>
        /// Inserts a cast only when one is needed. With no target type, an object target for a
        /// class-typed value, or a value already of the target type, value is returned untouched.
        /// Interfaces and value types going to object get an explicit conversion node, which boxes
        /// value types.
        /// </summary>
        public static Expression Convert(Expression value, Type type)
        {
            if (type == null)
                return value;
            if (type == typeof(object) && !value.Type.IsValueType && !value.Type.IsInterface)
                return value;
            if (value.Type != type)
                return Expression.Convert(value, type);
            return value;
        }
        public static Expression Convert<T>(Expression value)
        {
            return Convert(value, typeof(T));
        }

        #endregion

        /// <summary>
        /// Brings both operands to one type before applying operation. Equal types pass through. If
        /// either operand is a reference type and one derives from the other, the derived one is
        /// converted to its base. Otherwise the operand with the smaller unmanaged size is widened,
        /// and on equal sizes right takes left's type. For byte and int, 1 &lt; 4, so the byte
        /// becomes int; for int and uint the sizes tie, so the uint becomes int.
        /// </summary>
        private static Expression Arithmetic(Expression left, Expression right, Func<Expression, Expression, Expression> operation)
        {
            if (left.Type == right.Type)
                return operation(left, right);
            if (!left.Type.IsValueType || !right.Type.IsValueType)
            {
                if (left.Type.IsSubclassOf(right.Type))
                {
                    return operation(Convert(left, right.Type), right);
                }
                if (right.Type.IsSubclassOf(left.Type))
                {
                    return operation(left, Convert(right, left.Type));
                }
            }
            if (Marshal.SizeOf(left.Type) < Marshal.SizeOf(right.Type))
                return operation(Convert(left, right.Type), right);
            return operation(left, Convert(right, left.Type));
        }

        #region Arifmetic
        /// <summary>
        /// Drops an operand that is the int constant 0, so Add(Constant 0, x) is x itself, with x's
        /// type unchanged. Zero constants of other types are not folded.
        /// </summary>
        public static Expression Add(Expression left, Expression right)
        {
            if (left.NodeType == ExpressionType.Constant && left.Type == typeof(int) && (int)((ConstantExpression)left).Value == 0)
            {
                return right;
            }
            if (right.NodeType == ExpressionType.Constant && right.Type == typeof(int) && (int)((ConstantExpression)right).Value == 0)
            {
                return left;
            }
            return Arithmetic(left, right, Expression.Add);
        }
        /// <summary>
        /// A literal zero returns left without building a node. Any other literal is aligned like
        /// an expression operand.
        /// </summary>
        public static Expression Add(Expression left, int right)
        {
            if (right == 0)
                return left;
            return Arithmetic(left, Constant(right), Expression.Add);
        }
        /// <summary>
        /// Only a right-hand int zero is folded, since 0 - x is not x.
        /// </summary>
        public static Expression Subtract(Expression left, Expression right)
        {
            if (right.NodeType == ExpressionType.Constant && right.Type == typeof(int) && (int)((ConstantExpression)right).Value == 0)
            {
                return left;
            }
            return Arithmetic(left, right, Expression.Subtract);
        }
        /// <summary>
        /// An int constant on the left folds 0 to ConstantZero and 1 to right unchanged. On the
        /// right, only 1 is folded.
        /// </summary>
        public static Expression Multiply(Expression left, Expression right)
        {
            if (left.NodeType == ExpressionType.Constant && left.Type == typeof(int))
            {
                switch ((int)((ConstantExpression)left).Value)
                {
                    case 0:
                        return ConstantZero;
                    case 1:
                        return right;
                }
            }

            if (right.NodeType == ExpressionType.Constant && right.Type == typeof(int) && (int)((ConstantExpression)right).Value == 1)
            {
                return left;
            }
            return Arithmetic(left, right, Expression.Multiply);
        }
        public static Expression Multiply(Expression left, int right)
        {
            return Multiply(left, Constant(right));
        }
        /// <summary>
        /// Shifting a zero int constant, or shifting by one, returns left unchanged. No type
        /// alignment is done, so the operands go to Expression.RightShift as given.
        /// </summary>
        public static Expression RightShift(Expression left, Expression right)
        {
            if (left.NodeType == ExpressionType.Constant && left.Type == typeof(int) && (int)((ConstantExpression)left).Value == 0)
            {
                return left;
            }
            if (right.NodeType == ExpressionType.Constant && right.Type == typeof(int) && (int)((ConstantExpression)right).Value == 0)
            {
                return left;
            }
            return Expression.RightShift(left, right);
        }
        /// <summary>
        /// Same folding as RightShift, but as an instance method, so it needs a BaseOperators
        /// instance.
        /// </summary>
        public Expression LeftShift(Expression left, Expression right)
        {
            if (left.NodeType == ExpressionType.Constant && left.Type == typeof(int) && (int)((ConstantExpression)left).Value == 0)
            {
                return left;
            }
            if (right.NodeType == ExpressionType.Constant && right.Type == typeof(int) && (int)((ConstantExpression)right).Value == 0)
            {
                return left;
            }
            return Expression.LeftShift(left, right);
        }

        /// <summary>
        /// Equality goes through Arithmetic, so a byte and an int, for example, are compared after
        /// widening the byte.
        /// </summary>
        public static Expression Equal(Expression left, Expression right)
        {
            return Arithmetic(left, right, Expression.Equal);
        }
        /// <summary>
        /// Exact type test: unlike "is", a subclass of T does not match.
        /// </summary>
        public static Expression TypeEqual<T>(Expression expression)
        {
            return Expression.TypeEqual(expression, typeof(T));
        }
        public static Expression NotEqual(Expression left, Expression right)
        {
            return Arithmetic(left, right, Expression.NotEqual);
        }

        /// <summary>
        /// Compares against ConstantNull directly, without Arithmetic's alignment.
        /// </summary>
        public static Expression IsNull(Expression value)
        {
            return Expression.Equal(value, ConstantNull);
        }
        #endregion
        #region General
        /// <summary>
        /// Without an else branch the result is a void IfThen. With both branches, IfThenElse also
        /// yields void.
        /// </summary>
        public static Expression IfThen(Expression test, Expression ifTrue, Expression ifFalse = null)
        {
            if (ifFalse == null)
                return Expression.IfThen(test, ifTrue);
            return Expression.IfThenElse(test, ifTrue, ifFalse);
        }
        public static Expression IfNull(Expression value, Expression ifTrue, Expression ifFalse = null)
        {
            return IfThen(IsNull(value), ifTrue, ifFalse);
        }

        /// <summary>
        /// Goes through Equal, so value is aligned with ConstantZero's type before the comparison.
        /// </summary>
        public static Expression IfZero(Expression value, Expression ifTrue, Expression ifFalse = null)
        {
            return IfThen(Equal(value, ConstantZero), ifTrue, ifFalse);
        }

        /// <summary>
        /// Assigns a new instance of value's own type, so value must be writable. For value types,
        /// New yields the default value and ignores arguments.
        /// </summary>
        public static Expression Ctor(Expression value, params Expression[] arguments)
        {
            return Expression.Assign(value, New(value.Type, arguments));
        }

        /// <summary>
        /// Unlike IfThen, this produces a value. Arithmetic aligns both branches to one type before
        /// Expression.Condition is built.
        /// </summary>
        public static Expression Condition(Expression test, Expression ifTrue, Expression ifFalse)
        {
            return Arithmetic(ifTrue, ifFalse, (l, r) => Expression.Condition(test, l, r));
        }

        /// <summary>
        /// right is converted to left's type first, so an int expression can be assigned to a byte
        /// field.
        /// </summary>
        public static Expression Assign(Expression left, Expression right)
        {
            return Expression.Assign(left, Convert(right, left.Type));
        }
        /// <summary>
        /// Folds int constants: 0 returns left itself, which is then only a read of left, and 1 and
        /// -1 become post-increment and post-decrement. Any other value is converted to left's type
        /// and added.
        /// </summary>
        public static Expression AddAssign(Expression left, Expression right)
        {
            if (right.NodeType == ExpressionType.Constant && right.Type == typeof(int))
            {
                if ((int)((ConstantExpression)right).Value == 0)
                    return left;
                if ((int)((ConstantExpression)right).Value == 1)
                    return Expression.PostIncrementAssign(left);
                if ((int)((ConstantExpression)right).Value == -1)
                    return Expression.PostDecrementAssign(left);
            }

            return Expression.AddAssign(left, Convert(right, left.Type));
        }
        public static Expression AddAssign(Expression left, int right)
        {
            if (right == 0)
                return left;
            return AddAssign(left, Constant(right));
        }

        #endregion

        #region Block
        /// <summary>
        /// Sums the int-typed expressions onto a starting offset and ignores expressions of other
        /// types. With position 4 and int items a and c, the result is 4 + a + c. With position 0,
        /// the first int item is the start, giving a + c with no added zero. If none is int, the
        /// result is ConstantZero; an empty list gives Constant(position).
        /// </summary>
        public static Expression AggregateSize(IList<Expression> expressions, int position)
        {
            if (!expressions.Any())
                return Constant(position);
            Expression result = (position == 0 ? expressions.FirstOrDefault(o => o.Type == typeof(int)) : Constant(position));
            if (result == null)
                return ConstantZero;
            foreach (var item in expressions.Where(o => o.Type == typeof(int)).Skip(position == 0 ? 1 : 0))
            {
                result = Expression.Add(result, item);
            }
            return result;
        }
        /// <summary>
        /// Avoids a block node for zero or one expression. The result's type is that of the last
        /// expression, or void when the list is empty.
        /// </summary>
        public static Expression Block(IList<Expression> expressions)
        {
            switch (expressions.Count)
            {
                case 0:
                    return Expression.Empty();
                case 1:
                    return expressions[0];
                default:
                    return Expression.Block(expressions);
            }
        }

        /// <summary>
        /// Builds a loop that increments index before each pass and stops when it equals maxIndex.
        /// The check is inserted into the caller's list, so that list is changed. With index
        /// starting at -1 and maxIndex 3, the body sees 0, 1 and 2, and the fourth increment
        /// reaches 3 and breaks. item, when given, is a variable scoped to the loop body.
        /// </summary>
        public static Expression Loop(ParameterExpression index, Expression maxIndex, IList<Expression> expressions, ParameterExpression item = null)
        {
            var breakExpression = Expression.Break(Expression.Label("Break"));
            // The break test runs before the body, so when the first increment already equals
            // maxIndex the body never runs. Equal lets index and maxIndex differ in integral
            // width.
            expressions.Insert(0, IfThen(Equal(Expression.PreIncrementAssign(index), maxIndex), breakExpression, null));
            return Expression.Loop(item == null ? Block(expressions) : Expression.Block(new[] { item }, expressions), breakExpression.Target);
        }
        #endregion

        #region TryCatch
        /// <summary>
        /// One exception variable per instance, shared by every catch block this instance builds.
        /// </summary>
        private ParameterExpression _exception;

        public ParameterExpression Exception
        {
            get { return _exception ?? (_exception = Expression.Parameter(typeof(Exception), "Exception")); }
        }

        /// <summary>
        /// Cached call to ToString on that variable; each catch block logs it first.
        /// </summary>
        private MethodCallExpression _exceptionToString;
        public MethodCallExpression ExceptionToString
        {
            get { return _exceptionToString ?? (_exceptionToString = Expression.Call(Exception, "ToString", Type.EmptyTypes)); }
        }

        /// <summary>
        /// Wraps the expressions in a try whose catch logs the exception text, then each extra
        /// expression, through Logger.Instace.AddInfo, each paired with exceptionPath. The logger
        /// instance is captured as a constant when the tree is built. Expression.TryCatch requires
        /// the try body's type to match the catch block's type, which is that of the last AddInfo
        /// call.
        /// </summary>
        public Expression TryCatch(IList<Expression> expressions, Expression exceptionPath, params Expression[] addLogEvent)
        {
            Func<Expression, Expression> addLog = e => Expression.Call(Expression.Constant(Managers.Logger.Instace), "AddInfo", null, e, exceptionPath);
            var catchParameters = new List<Expression> { addLog(ExceptionToString) };
            catchParameters.AddRange(addLogEvent.Select(o => addLog(o)));
            return Expression.TryCatch(Block(expressions), Expression.Catch(Exception, Block(catchParameters)));
        }
        #endregion


        /// <summary>
        /// Calls Buffer.BlockCopy and converts the offsets and count to int, so long or byte
        /// expressions can be passed.
        /// </summary>
        public static Expression BlockCopy(Expression src, Expression srcOffset, Expression dst, Expression dstOffset, Expression count)
        {
            return Expression.Call(typeof(Buffer), "BlockCopy", null, src, Convert<int>(srcOffset), dst, Convert<int>(dstOffset), Convert<int>(count));
        }

        /// <summary>
        /// Gets the UTF-8 byte count through the base class's encoding constant and method info,
        /// after converting s to string.
        /// </summary>
        public static Expression GetByteCount(Expression s)
        {
            return Expression.Call(ConstantUtf8, EncodingGetByteCount, Convert<string>(s));
        }

        /// <summary>
        /// Decodes count bytes starting at index with the same encoding constant. The arguments are
        /// passed without conversion.
        /// </summary>
        public static Expression GetString(Expression bytes, Expression index, Expression count)
        {
            return Expression.Call(ConstantUtf8, EncodingGetString, bytes, index, count);
        }
        /// <summary>
        /// DateTime and byte[] use prepared constructors from the base class. Every other type goes
        /// through New(Type).
        /// </summary>
        public static Expression New<T>(params Expression[] arguments)
        {
            if (typeof(T) == typeof(DateTime))
                return Expression.New(CtorDateTime, arguments);
            if (typeof(T) == typeof(byte[]))
                return Expression.New(CtorByteArray, arguments);
            return New(typeof(T), arguments);
        }
        /// <summary>
        /// Builds a constructor call, picking a concrete type for interfaces. IList&lt;T&gt; and
        /// ICollection&lt;T&gt; become List&lt;T&gt;. Any other non-generic interface becomes the
        /// first non-interface implementer in loaded assembly order. Other generic interfaces stay
        /// as they are and find no constructor. Value types give their default and ignore
        /// arguments. When no implementer or matching constructor exists, an empty void expression
        /// is returned rather than an exception.
        /// </summary>
        public static Expression New(Type type, params Expression[] arguments)
        {
            if (type.IsInterface)
            {
                if (type.IsGenericType)
                {
                    if (type.GetGenericTypeDefinition() == typeof(IList<>))
                    {
                        type = typeof(List<>).MakeGenericType(type.GetGenericArguments()[0]);
                    }
                    else if (type.GetGenericTypeDefinition() == typeof(ICollection<>))
                    {
                        type = typeof(List<>).MakeGenericType(type.GetGenericArguments()[0]);
                    }
                }
                else
                {
                    // Scans every type of every non-dynamic loaded assembly, so types emitted into
                    // the shared module are never chosen.
                    var listTypes =
                        AppDomain.CurrentDomain.GetAssemblies()
                        .Where(o => !o.IsDynamic)

                                 .SelectMany(o => o.GetTypes())
                                 .Where(o => !o.IsInterface && type.IsAssignableFrom(o))
                                 .ToList();
                    if (listTypes.Count == 0)
                        return Expression.Empty();
                    type = listTypes[0];
                }
            }
            else if (type.IsValueType)
                return Expression.Default(type);
            var ctor = type.GetConstructor(arguments.Select(o => o.Type).ToArray());
            if (ctor == null)
                return Expression.Empty();
            return Expression.New(ctor, arguments);
        }

        /// <summary>
        /// Only List&lt;T&gt;, IList&lt;T&gt; and ICollection&lt;T&gt; count; arrays and other
        /// collection types do not.
        /// </summary>
        public static bool IsCollection(Type type)
        {
            if (type == null)
                return false;
            if (type.IsGenericType)
            {
                var genericTypeDefinition = type.GetGenericTypeDefinition();
                if (genericTypeDefinition == typeof(List<>) || genericTypeDefinition == typeof(IList<>) || genericTypeDefinition == typeof(ICollection<>))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds an element-count expression. Arrays and strings read Length. List&lt;T&gt; reads
        /// its private _size field when reflection finds it, otherwise Count. ICollection&lt;T&gt;
        /// reads Count, and IList&lt;T&gt; reads Count through ICollection&lt;T&gt;. void and any
        /// other type give ConstantOne, treating the member as a single value.
        /// </summary>
        public static Expression GetCount(Expression member)
        {
            var memberType = member.Type;
            if (memberType == typeof(void))
                return ConstantOne;
            if (memberType.IsArray)
                return Expression.Property(member, "Length");
            if (memberType == typeof(string))
                return Expression.Property(member, "Length");
            if (memberType.IsGenericType)
            {
                var genericTypeDefinition = memberType.GetGenericTypeDefinition();
                if (genericTypeDefinition == typeof(List<>))
                {
                    var fieldInfo = memberType.GetField("_size",
                                                       BindingFlags.IgnoreCase |
                                                       BindingFlags.Instance |
                                                       BindingFlags.Static |
                                                       BindingFlags.Public |
                                                       BindingFlags.NonPublic);
                    if (fieldInfo != null)
                        return Expression.Field(member, fieldInfo);
                    return Expression.Property(member, "Count");
                }
                if (genericTypeDefinition == typeof(ICollection<>))
                    return Expression.Property(member, "Count");
                if (genericTypeDefinition == typeof(IList<>))
                    return Expression.Property(Expression.Convert(member, memberType.GetInterface("ICollection`1", true)), "Count");
            }
            return ConstantOne;
        }

        /// <summary>
        /// Prepares a collection to receive length items before a fill loop. An array is replaced
        /// by a new array of length only when it is shorter, so a longer array keeps its size and
        /// old contents. List&lt;T&gt; is emptied by zeroing its size field, or by Clear when that
        /// field is not found. IList&lt;T&gt; is cleared through ICollection&lt;T&gt;. Every other
        /// type, ICollection&lt;T&gt; included, gives null.
        /// </summary>
        public static Expression ClearItems(Expression member, Expression length)
        {
            var memberType = member.Type;

            if (memberType.IsArray)
                return IfThen(Expression.GreaterThan(length, GetCount(member)), Assign(member, New(memberType, length)));
            if (memberType.IsGenericType)
            {
                var genericTypeDefinition = memberType.GetGenericTypeDefinition();
                if (genericTypeDefinition == typeof(List<>))
                {
                    var fieldInfo = memberType.GetField("_size",
                                                       BindingFlags.IgnoreCase |
                                                       BindingFlags.Instance |
                                                       BindingFlags.Static |
                                                       BindingFlags.Public |
                                                       BindingFlags.NonPublic);
                    if (fieldInfo != null)
                        return Assign(Expression.Field(member, fieldInfo), ConstantZero);
                    return Expression.Call(member, "Clear", Type.EmptyTypes);
                }
                if (genericTypeDefinition == typeof(IList<>))
                    return Expression.Call(Expression.Convert(member, member.Type.GetInterface("ICollection`1", true)), "Clear", Type.EmptyTypes);
            }
            return null;
        }
        /// <summary>
        /// Reads the element at index. Arrays use array access, strings their char indexer, and
        /// IList&lt;T&gt; its get_Item. For List&lt;T&gt;, the private _items array is indexed
        /// directly when reflection finds it, skipping the indexer call; otherwise get_Item is
        /// called. Other types give null.
        /// </summary>
        public static Expression GetItem(Expression member, Expression index)
        {
            var memberType = member.Type;

            if (memberType.IsArray)
                return Expression.ArrayAccess(member, index);
            if (memberType == typeof(string))
            {
                var indexer = typeof(string).GetDefaultMembers().OfType<PropertyInfo>().First();
                return Expression.Property(member, indexer, index);
            }

            if (memberType.IsGenericType)
            {
                var genericTypeDefinition = member.Type.GetGenericTypeDefinition();
                if (genericTypeDefinition == typeof(IList<>))
                    return Expression.Call(member, "get_Item", Type.EmptyTypes, index);
                if (genericTypeDefinition == typeof(List<>))
                {
                    var fieldInfo = memberType.GetField("_items",
                                                       BindingFlags.IgnoreCase |
                                                       BindingFlags.Instance |
                                                       BindingFlags.Static |
                                                       BindingFlags.Public |
                                                       BindingFlags.NonPublic);
                    if (fieldInfo != null)
                        return Expression.ArrayAccess(Expression.Field(member, fieldInfo), index);
                    return Expression.Call(member, "get_Item", Type.EmptyTypes, index);
                }
            }
            return null;
        }

        /// <summary>
        /// Creates a variable named item of the element type for arrays, List&lt;T&gt; and
        /// IList&lt;T&gt;, suited to be Loop's item. Other types give null.
        /// </summary>
        public static ParameterExpression SetItem(Expression member)
        {
            var memberType = member.Type;
            if (memberType.IsArray)
                return Expression.Parameter(memberType.GetElementType(), "item");
            if (memberType.IsGenericType)
            {
                var genericTypeDefinition = member.Type.GetGenericTypeDefinition();
                if (genericTypeDefinition == typeof(List<>) || genericTypeDefinition == typeof(IList<>))
                    return Expression.Parameter(memberType.GetGenericArguments()[0], "item");
            }
            return null;
        }

        /// <summary>
        /// Stores item at index. For arrays, item is converted to the element type and assigned at
        /// that position. List&lt;T&gt; and IList&lt;T&gt; append with Add and ignore index, so
        /// after ClearItems empties a list, appending in loop order puts each item at its index.
        /// Other types give null.
        /// </summary>
        public static Expression PutItem(Expression member, Expression index, Expression item)
        {
            var memberType = member.Type;
            if (memberType.IsArray)
                return Assign(Expression.ArrayAccess(member, index), Convert(item, memberType.GetElementType()));
            if (memberType.IsGenericType)
            {
                var genericTypeDefinition = member.Type.GetGenericTypeDefinition();
                if (genericTypeDefinition == typeof(List<>))
                    return Expression.Call(member, "Add", Type.EmptyTypes, Convert(item, memberType.GetGenericArguments()[0]));
                if (genericTypeDefinition == typeof(IList<>))
                    return Expression.Call(Expression.Convert(member, memberType.GetInterface("ICollection`1", true)), "Add", Type.EmptyTypes, Convert(item, memberType.GetGenericArguments()[0]));
            }
            return null;
        }
    }
}
