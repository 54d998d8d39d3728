/*
 * Per-position state for Rating: a single IsHighlighted dependency property, false by default.
 * Rating writes it from Value and from mouse hover.
 */
using System.Windows;

namespace LordaRex.Controls
{
    public class RatingItem : DependencyObject
    {
        public static readonly DependencyProperty IsHighlightedProperty;

        static RatingItem()
        {
            IsHighlightedProperty = DependencyProperty.Register("IsHighlighted", typeof(bool), typeof(RatingItem), 
                new FrameworkPropertyMetadata(false));
        }

        public bool IsHighlighted
        {
            get => (bool)GetValue(IsHighlightedProperty);
            set => SetValue(IsHighlightedProperty, value);
        }
    }
}
