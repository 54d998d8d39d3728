namespace WpfControls.Wizards.FirstSteps;

/// <summary>
/// Interaction logic for FirstStepsPage1.xaml
/// </summary>
public partial class FirstStepsPage1
{
    /// <summary>
    /// Guide page with no code-behind logic.
    /// </summary>
    public FirstStepsPage1()
    {
        InitializeComponent();
    }
}
