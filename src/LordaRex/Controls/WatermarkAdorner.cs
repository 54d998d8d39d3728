/*
 * Adorner that draws arbitrary content over a control through a single ContentPresenter. It sizes
 * itself to the adorned element's rendered size and arranges the presenter over that full area, so
 * the content covers the whole control.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace LordaRex.Controls
{
    class WatermarkAdorner : Adorner
    {
        private readonly ContentPresenter contentPresenter;

        public WatermarkAdorner(Control control, object content) : base(control)
        {
            contentPresenter = new ContentPresenter { Content = content };
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// There is exactly one child, and GetVisualChild returns the presenter for any index.
        /// </summary>
        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index)
        {
            return contentPresenter;
        }

        /// <summary>
        /// The constraint is ignored; both the presenter and the adorner take the control's current
        /// RenderSize.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            contentPresenter.Measure(AdornedElement.RenderSize);
            return AdornedElement.RenderSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            contentPresenter.Arrange(new Rect(finalSize));
            return finalSize;
        }
    }
}
