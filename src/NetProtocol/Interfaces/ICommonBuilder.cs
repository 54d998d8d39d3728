/*
 * Builds typed Equals and Copy delegates for a mapping from object-based callbacks, and an initial
 * mask string.
 */
using System;
using System.Linq.Expressions;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
  internal interface ICommonBuilder
  {
    Func<T, object, bool> Equals<T>(Mapping mapping, Func<object, object, bool> equals);
    Action<T, object> Copy<T>(Mapping mapping, Action<object, object> copy);
    string InitMask<T>(Mapping mapping, bool buildCode = false);
  }
}
