namespace WpfControls.Wizards.FirstSteps;

/// <summary>
/// Interaction logic for FirstStepsPage4.xaml
/// </summary>
public partial class FirstStepsPage4
{
    /// <summary>
    /// Guide page with no code-behind logic.
    /// </summary>
    public FirstStepsPage4()
    {
        InitializeComponent();
    }
}
