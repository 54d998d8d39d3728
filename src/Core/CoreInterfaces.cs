/*
 * Declares UI and utility contracts: a combo filled from caption items, hashing, a message table
 * bound to a DataTable, a generic locker, message display, robot-message subscription and sound
 * playback. IRobotsMessagesSubscriber clears and reloads with the same list types as
 * IDataTableUpdatable's Clear and Reload.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;

namespace Core
{
    public interface ICaptionCombo
    {
        /// <summary>
        /// selected is an int, which matches SelectedValue rather than the object-typed
        /// SelectedItem.
        /// </summary>
        void DoFilling(IList<ICaptionComboItem> items, int selected);
        object SelectedItem { get; set; }
        int SelectedValue { get; set; }
        void HidePopup();
    }

    public interface IDataHashing
    {
        /// <summary>
        /// The string overload leaves the text-to-bytes encoding to the implementation.
        /// </summary>
        byte[] ComputeHash(string text);
        byte[] ComputeHash(byte[] bytes);
    }

    public interface IDataTableUpdatable
    {
        Control Owner { get; set; }
        DataTable Table { get; set; }
        void AddRow(IPersonalMessage row);
        void Clear(List<int> messages);
        void Reload(List<IPersonalMessage> newList);
        /// <summary>
        /// This is a settable delegate property, not an event. Assigning it replaces any earlier
        /// handler, and any holder of the interface can invoke it.
        /// </summary>
        Action<bool> VisibilityChanged { get; set; }
    }

    public interface ILocker<TStorage, TItem>
    {
        bool Enter();
        void Exit();
        /// <summary>
        /// The storage is handed to the action, so the delegate works on the storage passed in
        /// instead of a captured one.
        /// </summary>
        void ExecuteWithLock(Action<TStorage> action, TStorage storage);
        TItem GetWithLock(Func<TStorage, TItem> action, TStorage storage);
        /// <summary>
        /// The action builds the bool-and-result pair itself, and the method returns the same pair
        /// type.
        /// </summary>
        KeyValuePair<bool, TResult> ExecuteWithLock<TResult>(Func<TStorage, KeyValuePair<bool, TResult>> action, TStorage storage);
    }

    public interface IMessagesManager
    {
        void ShowMessage(DateTime currentTime, string text, bool popup, ClientMessageFlags type);
    }

    public interface IRobotsMessagesSubscriber
    {
        void MessageClear(List<int> messageIds);
        void MessageReload(List<IPersonalMessage> messages);
        void MessageAdded(RobotMessageEntity message);
    }

    public interface ISoundManager
    {
        void PlaySound(ISound sound);
    }
}
