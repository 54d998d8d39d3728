/*
 * The top-level chat control. Unity injects its view model and the three child views, and each
 * child view's setter adds that view to MainRegion. ChatSupportManager switches between the
 * children through their view models' Visibility.
 */
using System.Windows.Controls;
using Unity;

namespace LordaRex
{
    public partial class ChatSupportView :
        UserControl
    {
        public ChatSupportView()
        {
            InitializeComponent();
        }

        [Dependency]
        public ChatSupportViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }

        [Dependency]
        public ChatSupportMessageView MessageView
        {
            set
            {
                MainRegion.Children.Add(value);
            }
        }

        [Dependency]
        public ChatSupportImageView ImageView
        {
            set
            {
                MainRegion.Children.Add(value);
            }
        }

        [Dependency]
        public ChatSupportFeedbackView FeedbackView
        {
            set
            {
                MainRegion.Children.Add(value);
            }
        }
    }
}
