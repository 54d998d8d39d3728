/*
 * Describes a queue display that is refreshed from a LocalQueue, either for one SecurityID or
 * through its filter, and can request a refresh for a given idFI.
 */
namespace GUI
{
    #region Using Directives

    using SELRABEX.Common.DataStructures;

    #endregion

    /// <summary>
    /// Интерфейс для очередей.
    /// </summary>
    public interface IQueueControl
    {
        bool VisibleEx { get; set; }

        void UpdateData(LocalQueue queue, int SecurityID);

        void UpdateDataByFilter(LocalQueue queue);

        Filter ParentFilter { get; }

        void ActionRequestRefresh(int idFI);
    }
}
