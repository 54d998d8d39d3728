/*
 * Behavior that makes Ctrl+Enter in a TextBox append a line break to the text, then move the caret
 * to the end and scroll there; other keys are unaffected.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace LordaRex.Controls
{
    public class TextBoxKeyDownBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.KeyDown += AssociatedObjectKeyDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.KeyDown -= AssociatedObjectKeyDown;
        }

        private void AssociatedObjectKeyDown(object sender, KeyEventArgs e)
        {
            var isKeyDown = Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
            // Either Ctrl key counts. The line break always goes at the end of the text, not at
            // the caret position.
            if (e.Key == Key.Return & isKeyDown)
            {
                AssociatedObject.Text += Environment.NewLine;
                AssociatedObject.CaretIndex = AssociatedObject.Text.Length;
                AssociatedObject.ScrollToEnd();
            }
        }
    }
}
