/*
 * Rating control whose Items are RatingItem objects that OnMaximumChanged creates or removes to
 * match Maximum. Value is coerced into 0..Items.Count, and each change highlights the first Value
 * items and clears the rest. Mouse events on each item container highlight every item up to the
 * hovered one. A left-button release stores the one-based position as Value and sets IsSet, after
 * which hover and clicks are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace LordaRex.Controls
{
    public class Rating : ItemsControl
    {
        public static readonly DependencyProperty ValueProperty;
        public static readonly DependencyProperty MaximumProperty;
        public static readonly DependencyProperty IconProperty;
        public static readonly DependencyProperty IconMarginProperty;
        public static readonly DependencyProperty IconBrushProperty;
        public static readonly DependencyProperty IconHighlightBrushProperty;
        public static readonly DependencyProperty IsSetProperty;

        static Rating()
        {
            // Makes the control look up its default style by the Rating type key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Rating), new FrameworkPropertyMetadata(typeof(Rating)));
            // Value starts at 0; CoerceValue clamps every new value before OnValueChanged runs.
            ValueProperty = DependencyProperty.Register("Value", typeof(int), typeof(Rating), new FrameworkPropertyMetadata(default(int), OnValueChanged, CoerceValue));
            // Maximum defaults to 3; only a change of Maximum runs OnMaximumChanged.
            MaximumProperty = DependencyProperty.Register("Maximum", typeof(int), typeof(Rating), new FrameworkPropertyMetadata(3, OnMaximumChanged));
            // IsSet starts false; once true, the mouse handlers do nothing.
            IsSetProperty = DependencyProperty.Register("IsSet", typeof(bool), typeof(Rating), new FrameworkPropertyMetadata(false));
            IconProperty = DependencyProperty.Register("Icon", typeof(Visual), typeof(Rating));
            IconMarginProperty = DependencyProperty.Register("IconMargin", typeof(Thickness), typeof(Rating));
            IconBrushProperty = DependencyProperty.Register("IconBrush", typeof(Brush), typeof(Rating));
            IconHighlightBrushProperty = DependencyProperty.Register("IconHighlightBrush", typeof(Brush), typeof(Rating));
        }

        /// <summary>
        /// Each item's container passes its mouse to the handlers with the RatingItem as sender.
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);
            var container = (UIElement)element;
            // The lambdas capture the data item, a RatingItem, so the handlers receive it as
            // sender instead of the container.
            container.MouseEnter += (sender, e) => MouseEnterHandler(item, e);
            container.MouseLeave += (sender, e) => MouseLeaveHandler(item, e);
            container.MouseLeftButtonUp += (sender, e) => MouseLeftButtonUpHandler(item, e);
        }

        public int Value
        {
            get => (int)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        public int Maximum
        {
            get => (int)GetValue(MaximumProperty);
            set => SetValue(MaximumProperty, value);
        }

        public bool IsSet
        {
            get => (bool)GetValue(IsSetProperty);
            set => SetValue(IsSetProperty, value);
        }

        public Visual Icon
        {
            get => (Visual)GetValue(IconProperty);
            set => SetValue(IconProperty, value);
        }

        public Thickness IconMargin
        {
            get => (Thickness)GetValue(IconMarginProperty);
            set => SetValue(IconMarginProperty, value);
        }

        public Brush IconBrush
        {
            get => (Brush)GetValue(IconBrushProperty);
            set => SetValue(IconBrushProperty, value);
        }

        public Brush IconHighlightBrush
        {
            get => (Brush)GetValue(IconHighlightBrushProperty);
            set => SetValue(IconHighlightBrushProperty, value);
        }

        private void MouseEnterHandler(object sender, MouseEventArgs e)
        {
            var item = sender as RatingItem;
            // Hover highlighting only applies while no value has been chosen by click.
            if (item != null && !IsSet)
            {
                MouseOverItemChanged(item, true);
            }
        }

        private void MouseLeaveHandler(object sender, MouseEventArgs e)
        {
            var item = sender as RatingItem;
            if (item != null && !IsSet)
            {
                MouseOverItemChanged(item, false);
            }
        }

        /// <summary>
        /// Sets IsHighlighted to state on every item from index 0 through the given one; items
        /// after it are left as they are. For example, entering the third item highlights items 0
        /// to 2, and leaving it clears the same three items.
        /// </summary>
        private void MouseOverItemChanged(RatingItem item, bool state)
        {
            var indexOf = Items.IndexOf(item);

            // If the item is not found, IndexOf returns -1 and the loop does nothing.
            for (var i = 0; i <= indexOf; i++)
            {
                ((RatingItem)Items[i]).IsHighlighted = state;
            }
        }

        private void MouseLeftButtonUpHandler(object sender, MouseButtonEventArgs e)
        {
            if (sender is RatingItem && !IsSet)
            {
                // Value becomes the one-based position of the clicked item. An item that is not
                // found gives 0.
                Value = Items.IndexOf(sender) + 1;
                // Locks the control so that later hover and clicks have no effect.
                IsSet = true;
            }
        }

        /// <summary>
        /// Clamps Value to 0..Items.Count. With three items, 5 becomes 3 and -2 becomes 0.
        /// </summary>
        private static object CoerceValue(DependencyObject d, object value)
        {
            var rating = (Rating)d;
            var intValue = (int)value;

            if (intValue < 0)
            {
                return 0;
            }

            if (intValue > rating.Items.Count)
            {
                return rating.Items.Count;
            }

            return intValue;
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rating = (Rating)d;
            var value = (int)e.NewValue;
            // Coercion already bounds Value, and Min keeps both loops inside the list.
            var minValue = System.Math.Min(value, rating.Items.Count);

            // For example, Value 2 with three items highlights indices 0 and 1 and clears index 2.
            for (int i = 0; i < minValue; i++)
            {
                ((RatingItem)rating.Items[i]).IsHighlighted = true;
            }

            for (int i = minValue; i < rating.Items.Count; i++)
            {
                ((RatingItem)rating.Items[i]).IsHighlighted = false;
            }
        }

        /// <summary>
        /// Resizes Items to Maximum, then recoerces Value so that it cannot exceed the new count.
        /// </summary>
        private static void OnMaximumChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var rating = (Rating)d;
            var maximum = (int)e.NewValue;
            var count = rating.Items.Count;

            // For example, with count 3 and maximum 5, new items are added at indices 3 and 4.
            for (var i = count; i < maximum; i++)
            {
                rating.Items.Add(new RatingItem());
            }

            // Removes items from the end down to index maximum. With count 5 and maximum 2,
            // indices 4, 3 and 2 go; a negative maximum removes every item.
            for (var i = count - 1; i > maximum - 1; i--)
            {
                rating.Items.RemoveAt(i);
            }

            // If the clamped value differs, OnValueChanged runs again and redoes the highlighting.
            rating.CoerceValue(ValueProperty);
        }
    }
}
