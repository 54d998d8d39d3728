/*
 * Internal contract for building a CreateEntity<T> reader: a Mapping is looked up by a ushort key,
 * the new delegate is handed to setNewFunction, and types is an optional collection that defaults
 * to null.
 */
using System;
using System.Collections.Generic;
using NetProtocol.Delegates;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
    internal interface IDeserializeBuilder
    {
        CreateEntity<T> FuncRead<T>(System.Func<ushort, Mapping> getMapping, Action<CreateEntity<T>> setNewFunction, ICollection<ushort> types = null);
    }
}
