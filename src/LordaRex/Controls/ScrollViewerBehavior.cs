/*
 * Behavior for a ScrollViewer whose content is an ItemsPresenter containing a
 * VirtualizingStackPanel. On each ScrollChanged it scans the generated containers and sets
 * IndexFirstItem and IndexLastItem to the lowest and highest fully visible index. It skips the
 * update when nothing is visible or the range is unchanged. Setting IndexCurrentItem brings that
 * item's container into view, waiting for container generation if needed. The generator and the
 * scrollbar Thumb are looked up lazily and cached.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Xaml.Behaviors;
using WpfControls.Extensions;

namespace LordaRex.Controls
{
    public class ScrollViewerBehavior : Behavior<ScrollViewer>
    {
        /// <summary>
        /// Written by ScrollChanged; both default to 0 until a visible range is found.
        /// </summary>
        public static readonly DependencyProperty IndexFirstItemProperty = DependencyProperty.Register("IndexFirstItem", typeof(int), typeof(ScrollViewerBehavior));
        public static readonly DependencyProperty IndexLastItemProperty = DependencyProperty.Register("IndexLastItem", typeof(int), typeof(ScrollViewerBehavior));

        public static readonly DependencyProperty IndexCurrentItemProperty = DependencyProperty.Register("IndexCurrentItem", typeof(int), typeof(ScrollViewerBehavior),
            new FrameworkPropertyMetadata(IndexCurrentItemPropertyChanged));

        /// <summary>
        /// Found on the first range change in ScrollChanged; cleared on detach.
        /// </summary>
        private Thumb scrollThumb;
        /// <summary>
        /// Set by the ItemContainerGenerator property once the panel exists.
        /// </summary>
        private ItemContainerGenerator itemContainerGenerator;

        public int IndexFirstItem
        {
            get => (int)GetValue(IndexFirstItemProperty);
            set => SetValue(IndexFirstItemProperty, value);
        }

        public int IndexLastItem
        {
            get => (int)GetValue(IndexLastItemProperty);
            set => SetValue(IndexLastItemProperty, value);
        }

        public int IndexCurrentItem
        {
            get => (int)GetValue(IndexCurrentItemProperty);
            set => SetValue(IndexCurrentItemProperty, value);
        }

        /// <summary>
        /// Searches the ItemsPresenter for a VirtualizingStackPanel and caches its generator. It
        /// returns null while the content is not an ItemsPresenter or the panel is not created yet,
        /// and searches again on the next read.
        /// </summary>
        public ItemContainerGenerator ItemContainerGenerator
        {
            get
            {
                if (itemContainerGenerator == null)
                {
                    if (AssociatedObject.Content is ItemsPresenter presenter)
                    {
                        var child = presenter.FindChild<VirtualizingStackPanel>();
                        itemContainerGenerator = child?.ItemContainerGenerator as ItemContainerGenerator;
                    }
                }

                return itemContainerGenerator;
            }
        }

        private static void IndexCurrentItemPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var generator = ((ScrollViewerBehavior)d).ItemContainerGenerator;
            var index = (int)e.NewValue;

            // Ignores an empty list and any out-of-range index, such as -1.
            if (generator != null
                && generator.Items.Count > 0
                && -1 < index
                && index < generator.Items.Count)
            {
                var item = generator.ContainerFromIndex(index) as FrameworkElement;
                // With virtualization, an item far from the visible area may have no container
                // yet.
                if (item == null)
                {
                    EventHandler handler = null;
                    // Waits for a StatusChanged that reports ContainersGenerated, then
                    // unsubscribes itself. It scrolls only if IndexCurrentItem still equals this
                    // index, so a newer request supersedes an older pending one.
                    handler = delegate
                    {
                        if (generator.Status == GeneratorStatus.ContainersGenerated)
                        {
                            generator.StatusChanged -= handler;
                            if (((ScrollViewerBehavior)d).IndexCurrentItem == index)
                            {
                                (generator.ContainerFromIndex(index) as FrameworkElement)?.BringIntoView();
                            }
                        }
                    };
                    generator.StatusChanged += handler;

                    return;
                }

                item.BringIntoView();
            }
        }

        /// <summary>
        /// The check runs before base.OnAttached and the subscription, so a failed attach hooks
        /// nothing up.
        /// </summary>
        protected override void OnAttached()
        {
            if (AssociatedObject.CanContentScroll)
            {
                throw new InvalidOperationException($"{nameof(ScrollViewer)}.{nameof(ScrollViewer.CanContentScroll)} property must be false");
            }

            base.OnAttached();
            AssociatedObject.ScrollChanged += ScrollChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.ScrollChanged -= ScrollChanged;
            scrollThumb = null;
        }

        private void ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Reading the property also fills the itemContainerGenerator field that the loop below
            // reads directly.
            if (ItemContainerGenerator == null || ItemContainerGenerator.Items.Count == 0)
            {
                return;
            }

            // These sentinel values survive only when no generated container is fully visible.
            var startVisibleIndex = int.MaxValue;
            var stopVisibleIndex = int.MinValue;

            // Items without a generated container yield null and are skipped.
            for (int i = 0; i < itemContainerGenerator.Items.Count; i++)
            {
                if (itemContainerGenerator.ContainerFromIndex(i) is FrameworkElement item
                    && IsItemVisible(item))
                {
                    startVisibleIndex = Math.Min(i, startVisibleIndex);
                    stopVisibleIndex = Math.Max(i, stopVisibleIndex);
                }
            }

            // For example, if items 4 to 9 are visible and the stored indexes are already 4 and 9,
            // nothing is written.
            if (startVisibleIndex == int.MaxValue
                || stopVisibleIndex == int.MinValue
                || (IndexFirstItem == startVisibleIndex
                && IndexLastItem == stopVisibleIndex))
            {
                return;
            }

            if (scrollThumb == null)
            {
                scrollThumb = AssociatedObject.FindChild<Thumb>();
            }

            // Releasing mouse capture when the offset reaches the top ends a thumb drag there.
            if ((int)e.VerticalOffset == 0 && scrollThumb != null && scrollThumb.IsMouseCaptured)
            {
                scrollThumb.ReleaseMouseCapture();
            }

            IndexFirstItem = startVisibleIndex;
            IndexLastItem = stopVisibleIndex;
        }

        /// <summary>
        /// An item counts as visible only if its whole bounds, in ScrollViewer coordinates
        /// truncated to int, lie between 0 and the viewer's height. Partly clipped items are
        /// excluded.
        /// </summary>
        private bool IsItemVisible(FrameworkElement elem)
        {
            var containerRect = elem.TransformToAncestor(AssociatedObject).TransformBounds(new Rect(elem.RenderSize));
            return 0 <= (int)containerRect.Top && (int)containerRect.Bottom <= (int)AssociatedObject.RenderSize.Height;
        }
    }
}
