/*
 * Declares connection contracts: a manager indexed by front-end type that can request accounts and
 * positions, and a disposable per-entity link that sends packets and raises batched updates,
 * extended with a market board name lookup.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.Helpers;

namespace Core
{
    public interface IConnectionManager
    {
        FrontEndConnection this[FrontEndType type] { get; }
        void RequestAccountsAndPositions();
    }

    /// <summary>
    /// Derives from IDisposable, so whoever creates an implementation must dispose of it.
    /// </summary>
    public interface IConnectionManagerForEntity : IDisposable
    {
        event Action<IEnumerable<IADSerializable>> UpdatedEvent;
        bool SendPacket(EntityBase entity);
    }

    public interface IGetMBConnectionManager : IConnectionManagerForEntity
    {
        string GetMarketBoardName(int idfi);
    }
}
