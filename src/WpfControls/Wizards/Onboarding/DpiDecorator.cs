using System.Windows;
using System.Windows.Controls;

namespace WpfControls.Wizards.Onboarding
{
    /// <summary>
    /// Class for preventing appearing of such artifacts at the high DPI screens
    /// </summary>
    public class DpiDecorator : Decorator
    {

		#region Public Constructors

		/// <summary>
		/// DpiDecorator constructor
		/// </summary>
		public DpiDecorator()
        {
            Loaded += (s, e) =>
            {
                // This runs on Loaded, when the element is in a presentation source; if it is not,
                // source is null here.
                var source = PresentationSource.FromVisual(this);
                var dpiTransform = source.CompositionTarget.TransformToDevice;
                // The scale is inverted, so at 150% (M11 = 1.5) content is scaled by 1/1.5 ≈ 0.667
                // and maps one unit to one device pixel.
                var inverted = new System.Windows.Media.ScaleTransform(1.0 / dpiTransform.M11, 1.0 / dpiTransform.M22);
                if (inverted.CanFreeze)
                {
                    // A frozen transform cannot change later, and WPF can skip tracking it for
                    // changes.
                    inverted.Freeze();
                }

                LayoutTransform = inverted;
            };
        }

		#endregion
    }
}
