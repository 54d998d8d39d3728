/*
 * A WPF user control for the feedback form; Unity injects its view model through a property that
 * can only be set, and the setter just assigns DataContext.
 */
using Unity;
using System.Windows.Controls;

namespace LordaRex
{
    public partial class ChatSupportFeedbackView :
        UserControl
    {
        public ChatSupportFeedbackView()
        {
            InitializeComponent();
        }

        [Dependency]
        public ChatSupportFeedbackViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
