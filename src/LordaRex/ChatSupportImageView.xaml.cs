/*
 * A WPF user control for the full-size image view; Unity injects its view model through a property
 * that can only be set, and the setter just assigns DataContext.
 */
using System.Windows.Controls;
using Unity;

namespace LordaRex
{
    public partial class ChatSupportImageView :
        UserControl
    {
        public ChatSupportImageView()
        {
            InitializeComponent();
        }

        [Dependency]
        public ChatSupportImageViewModel ViewModel
        {
            set
            {
                DataContext = value;
            }
        }
    }
}
