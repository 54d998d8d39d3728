/*
 * Internal contract for writer builders: each looks up a Mapping by string, hands its new delegate
 * to a setNewFunction callback, and takes an optional collection of types that defaults to null.
 */
using System;
using System.Collections.Generic;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
    internal interface ISerializeBuilder
    {
        Func<T, int> FuncSizeOf<T>(Func<string, Mapping> getMapping, Action<Func<T, int>> setNewFunction, ICollection<Type> types = null);
        Action<byte[], int, T> ActionWrite<T>(Func<string, Mapping> getMapping, Action<Action<byte[], int, T>> setNewFunction, ICollection<Type> types = null);
    }
}
