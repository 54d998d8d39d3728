namespace WpfControls.Wizards.Idea;

/// <summary>
/// Interaction logic for IdeaPage3.xaml
/// </summary>
public partial class IdeaPage3
{
    /// <summary>
    /// Guide page with no code-behind logic.
    /// </summary>
    public IdeaPage3()
    {
        InitializeComponent();
    }
}
