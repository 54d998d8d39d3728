/*
 * Base for chat messages that decides, from neighbouring items, whether a message shows its header
 * and its logo. A caller passes the preceding item to SetPreviousItemProperties and the following
 * item to SetNextItemProperties. Consecutive messages with an equal Header form a run in which
 * only the first shows its header and only the last keeps its logo. Call order matters:
 * SetPreviousItemProperties ends by setting IsLogoVisible true, so SetNextItemProperties must run
 * after it to clear that flag.
 */
using System;
using WpfControls.Common;

namespace LordaRex.ChatMessage
{
    public abstract class ChatItemMessage : ChatItem
    {
        public Guid Id { get; set; }
        public Source Origin { get; set; }
        public string Header { get; set; }
        public bool IsRead { get; set; }

        private bool isHeaderVisible;
        public bool IsHeaderVisible
        {
            get => isHeaderVisible;
            set => Set(ref isHeaderVisible, value);
        }

        private bool isLogoVisible;
        public bool IsLogoVisible
        {
            get => isLogoVisible;
            set => Set(ref isLogoVisible, value);
        }

        /// <summary>
        /// Same Header as the previous message: that message loses its logo and this one hides its
        /// header. So for messages A, A, only the first shows a header and only the second shows a
        /// logo. A non-message item, such as a date entry, gets this message's Date and the header
        /// is shown.
        /// </summary>
        public void SetPreviousItemProperties(ChatItem item)
        {
            if (item is ChatItemMessage)
            {
                var prev = (ChatItemMessage)item; 

                // Uses string equality, so two null headers count as equal.
                if (prev.Header == Header)
                {
                    prev.IsLogoVisible = false;
                    IsHeaderVisible = false;
                }
                else
                {
                    IsHeaderVisible = true;
                }
            }
            else
            {
                item.Date = Date;
                IsHeaderVisible = true;
            }

            // Set on every path so that a later SetNextItemProperties call decides the final
            // value.
            IsLogoVisible = true;
        }

        /// <summary>
        /// The counterpart seen from the earlier message. An equal Header hides the next message's
        /// header and this logo; otherwise both are shown. A non-message next item is left
        /// unchanged and this logo stays visible.
        /// </summary>
        public void SetNextItemProperties(ChatItem item)
        {
            if (item is ChatItemMessage)
            {
                var next = (ChatItemMessage)item;
                if (next.Header == Header)
                {
                    next.IsHeaderVisible = false;
                    IsLogoVisible = false;
                }
                else
                {
                    next.IsHeaderVisible = true;
                    IsLogoVisible = true;
                }
            }
            else
            {
                IsLogoVisible = true;
            }
        }

        public enum Source
        {
            Client,
            Operator,
            Robot
        }
    }
}
