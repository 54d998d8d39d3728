using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace WpfControls.Converters
{
    /// <summary>
    /// Colours a wizard step dot: the value is the current step index, the parameter the dot's
    /// index; the current step's dot is red, the others grey.
    /// </summary>
    public class WizardProgressColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToInt32(value) == System.Convert.ToInt32(parameter) ? Brushes.Red : Brushes.LightGray;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Binding.DoNothing;
        }
    }
}
