/*
 * A user control for the message list. Unity's setter injection binds the view model and hands it
 * the SynchronizationContext of the injecting thread.
 */
using System.Threading;
using System.Windows.Controls;
using Unity;

namespace LordaRex
{
    public partial class ChatSupportMessageView :
        UserControl
    {
        public ChatSupportMessageView()
        {
            InitializeComponent();
        }

        [Dependency]
        public ChatSupportMessageViewModel ViewModel
        {
            set
            {
                DataContext = value;
                // SynchronizationContext.Current is taken on whatever thread runs the injection,
                // and it is null if that thread has none.
                value.SynchronizationContext = SynchronizationContext.Current;
            }
        }
    }
}
