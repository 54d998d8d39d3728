namespace WpfControls.Wizards.FirstSteps;

/// <summary>
/// Interaction logic for FirstStepsPage3.xaml
/// </summary>
public partial class FirstStepsPage3
{
    /// <summary>
    /// Guide page with no code-behind logic.
    /// </summary>
    public FirstStepsPage3()
    {
        InitializeComponent();
    }
}
