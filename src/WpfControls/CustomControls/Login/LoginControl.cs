/*
 * Builds the sign-in form in code: a padded vertical stack holding a label and rounded text box
 * for the login, then a label and rounded password box, set as the control's whole content.
 */
using System.Windows;
using System.Windows.Controls;

namespace WpfControls.CustomControls.Login
{
    /// <summary>
    /// Sign-in form: login and password boxes.
    /// </summary>
    public class LoginControl : UserControl, ILoginControl
    {
        public LoginControl()
        {
            var panel = new StackPanel { Margin = new Thickness(32, 16, 32, 16) };
            panel.Children.Add(new TextBlock { Text = "Логин" });
            panel.Children.Add(new RoundedTextEdit { Margin = new Thickness(0, 4, 0, 12) });
            panel.Children.Add(new TextBlock { Text = "Пароль" });
            panel.Children.Add(new RoundedPasswordBox { Margin = new Thickness(0, 4, 0, 12) });
            Content = panel;
        }
    }
}
