/*
 * Wires this first-steps page's two buttons to actions supplied by the caller; if the feedback
 * action is null, its click does nothing.
 */
using System;

namespace WpfControls.Wizards.FirstSteps;

/// <summary>
/// Interaction logic for FirstStepsPage5.xaml
/// </summary>
public partial class FirstStepsPage5
{
    public FirstStepsPage5(Action feedbackOpenAction, Action chatOpenAction)
    {
        InitializeComponent();
        FeedbackButton.Click += (s, e) => feedbackOpenAction?.Invoke();
        ChatButton.Click += (s, e) => chatOpenAction();
    }
}
