/*
 * Shows wizard progress as a horizontal row of small dots, one per step, each with its fill bound
 * to this control's own CurrentIndex and worked out by a converter given that dot's position.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using WpfControls.Converters;

namespace WpfControls.Wizards
{
	/// <summary>
	/// Контрол прогресса шагов визарда
	/// </summary>
	public class WizardProgressControl : ContentControl
	{
		#region Public properties

		/// <summary>
		/// Текущая позиция контрола
		/// </summary>
		public int CurrentIndex
		{
			get { return (int)GetValue(CurrentIndexProperty); }
			set { SetValue(CurrentIndexProperty, value);}
		}

		// Регистрация свойств
		public static readonly DependencyProperty CurrentIndexProperty
			= DependencyProperty.Register("CurrentIndex", typeof(int), typeof(WizardProgressControl), new PropertyMetadata(0));

		#endregion

		#region Public methods

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="count">Количество шагов</param>
		public WizardProgressControl (int count)
		{
			// Контент контрола
			StackPanel panel = new StackPanel() { Orientation = Orientation.Horizontal };
			for (int i = 0; i < count; i++)
			{
				Ellipse ellipse = new Ellipse()
				{
					Width = 6,
					Height = 6,
					Margin = new System.Windows.Thickness(3),
					Fill = Brushes.Red
				};
				
				// Each dot binds to CurrentIndex on this control, so setting CurrentIndex
				// (WizardControl does this through a two-way binding to CurrentPageNumber)
				// recolors every dot at once; the loop index i, passed as the converter parameter,
				// tells the converter which step this dot stands for.
				var stepBinding = new Binding("CurrentIndex");
				stepBinding.Source = this;
				stepBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
				stepBinding.Converter = new WizardProgressColorConverter();
				stepBinding.ConverterParameter = i;
				ellipse.SetBinding(Ellipse.FillProperty, stepBinding);

				panel.Children.Add(ellipse);
			}
			this.Content = panel;
		}

		#endregion

	}

}
