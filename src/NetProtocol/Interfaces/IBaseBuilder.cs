/*
 * Contract for a builder that resolves types and members by name, builds logging expressions for
 * mapped members, and records timing events. LogBuilder exposes a logging switch.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
  internal interface IBaseBuilder
  {
    #region Logging

    bool LogBuilder { get; }

    #region Members

    /// <summary>
    /// Reflection helpers: find the main type from its name, one of its members by name, and that
    /// member's type.
    /// </summary>
    Type GetMainType(string entityType);
    MemberInfo GetMember(IReflect mainType, string memberName);
    Type GetMemberType(MemberInfo memberInfo);
    /// <summary>
    /// Returns an expression that logs an entity's mapped members, given the mapping, the type, the
    /// entity expression, a section and a catalog name.
    /// </summary>
    Expression LoggingMembers(int logData, Mapping mapping, Type type, Expression entity, string section, string catalogName);

    #endregion

    #region Build1Log

    void LogScript(int logScript, string scriptName, Expression expression);

    /// <summary>
    /// Serialize, write and deserialize each come in plain, InOneFile and Stat forms. All nine
    /// share one parameter list: a ushort entity type, a name, a statistics frequency, a byte size
    /// and the elapsed milliseconds.
    /// </summary>
    void AddEventSerialize(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds);
    void AddEventSerializeInOneFile(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds);
    void AddEventSerializeStat(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds);

    void AddEventWrite(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds);
    void AddEventWriteInOneFile(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds);
    void AddEventWriteStat(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds);

    void AddEventDeserialize(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds);
    void AddEventDeserializeInOneFile(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds);
    void AddEventDeserializeStat(ushort entityType, string entityName, int statFrequency, int size, double elapsedTotalMilliseconds);

    #endregion

    #endregion
  }
}
