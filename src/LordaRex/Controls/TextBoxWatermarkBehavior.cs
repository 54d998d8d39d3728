/*
 * Shows the Watermark object over a TextBox through a WatermarkAdorner in the text box's adorner
 * layer. The adorner is created once on attach and added either immediately or on the first Loaded
 * event, when no adorner layer exists yet. Gaining keyboard focus hides it. Losing focus shows it
 * again only when the text is empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;

namespace LordaRex.Controls
{
    public class TextBoxWatermarkBehavior : Behavior<TextBox>
    {
        public static readonly DependencyProperty WatermarkProperty = DependencyProperty.Register("Watermark", typeof(object), typeof(TextBoxWatermarkBehavior));

        private WatermarkAdorner watermark;
        private AdornerLayer adornerLayer;

        public object Watermark
        {
            get => GetValue(WatermarkProperty);
            set => SetValue(WatermarkProperty, value);
        }

        protected override void OnAttached()
        {
            base.OnAttached();

            // If no AdornerLayer exists above the text box yet, the adorner is added once it has loaded.
            adornerLayer = AdornerLayer.GetAdornerLayer(AssociatedObject);
            // Watermark is read here once, so later changes to the property do not reach the
            // adorner.
            watermark = new WatermarkAdorner(AssociatedObject, Watermark);
            if (adornerLayer != null)
            {
                adornerLayer.Add(watermark);
            }
            else
            {
                AssociatedObject.Loaded += AssociatedObjectLoaded;
            }

            AssociatedObject.GotKeyboardFocus += AssociatedObjectGotKeyboardFocus;
            AssociatedObject.LostKeyboardFocus += AssociatedObjectLostKeyboardFocus;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.GotKeyboardFocus -= AssociatedObjectGotKeyboardFocus;
            AssociatedObject.LostKeyboardFocus -= AssociatedObjectLostKeyboardFocus;
            AssociatedObject.Loaded -= AssociatedObjectLoaded;

            watermark = null;
            adornerLayer = null;
        }

        private void AssociatedObjectLoaded(object sender, RoutedEventArgs e)
        {
            // Runs only once, because it unsubscribes first; if the layer is still missing,
            // nothing is added.
            AssociatedObject.Loaded -= AssociatedObjectLoaded;
            adornerLayer = AdornerLayer.GetAdornerLayer(AssociatedObject);
            adornerLayer?.Add(watermark);
        }

        private void AssociatedObjectGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Hidden whenever the box has focus, whatever its text.
            watermark.Visibility = Visibility.Hidden;
        }

        private void AssociatedObjectLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(AssociatedObject.Text))
            {
                watermark.Visibility = Visibility.Visible;
            }
        }
    }
}
