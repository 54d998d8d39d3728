/*
 * Declares the signal saver kinds and a saver that stores signal points, open trades and closed
 * trades. Points can be added singly or in lists and updated in place. Trades can only be added,
 * singly or in lists. To read trades back, a caller supplies signal points in a SortedDictionary
 * keyed by int.
 */
using System.Collections.Generic;

namespace MTS.Saving
{
    public enum SignalSaverType
    {
        Fake,
        Report,
        File,
        LiteDb,
        SqlServer,
    }

    public interface ITradeSignalSaver : IBaseSaver<ITradeSignalSaver>
    {
        SignalSaverType SaverType { get; }

        List<SignalPoint> GetAllSignalPoints();

        void AddSignalPoint(SignalPoint item);

        void AddSignalPoints(List<SignalPoint> items);

        void UpdateSignalPoint(SignalPoint item);

        List<PseudoTrade> GetAllOpenTrades(SortedDictionary<int, SignalPoint> signals);

        void AddOpenTrade(PseudoTrade item);

        void AddOpenTrades(List<PseudoTrade> items);

        List<PseudoTrade> GetAllCloseTrades(SortedDictionary<int, SignalPoint> signals);

        void AddCloseTrade(PseudoTrade item);

        void AddCloseTrades(List<PseudoTrade> items);
    }
}
