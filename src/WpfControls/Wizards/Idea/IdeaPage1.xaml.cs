using System.Windows;

namespace WpfControls.Wizards.Idea;

/// <summary>
/// Interaction logic for IdeaPage1.xaml
/// </summary>
public partial class IdeaPage1
{
    /// <summary>
    /// Guide page with no code-behind logic.
    /// </summary>
    public IdeaPage1()
    {
        InitializeComponent();
    }
}
