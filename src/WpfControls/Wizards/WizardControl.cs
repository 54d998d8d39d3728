using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using WpfControls.Common;

namespace WpfControls.Wizards
{

	/// <summary>
	/// Обертка над контролом визарда
	/// </summary>
	public partial class WizardControl : UserControl
	{
		#region Public events

		/// <summary>
		/// Событие нажатия на кнопку закрытия
		/// </summary>
		public event EventHandler CloseButtonClick;

		#endregion

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="pages">Страницы визарда</param>
		public WizardControl(UserControl[] pages)
		{
			InitializeComponent();

			// Инициализация контрола прогресса
			var model = new WizardViewModel(pages);
			DataContext = model;
			// Each page change scrolls back to the top, so a new page never opens at the previous
			// page's offset.
			model.PageChanged += () => MainScroll.ScrollToVerticalOffset(0);

			// One step dot is created per page, fixed at construction; pages added later get no
			// dot.
			var progress = new WizardProgressControl(pages.Length);
			progress.SetValue(Grid.RowProperty, 0);
			progress.HorizontalAlignment = HorizontalAlignment.Left;
			progress.VerticalAlignment = VerticalAlignment.Center;
			progress.Margin = new Thickness(32, 0, 0, 0);
			var currentIndexBinding = new Binding("CurrentPageNumber");
			currentIndexBinding.Source = model;
			// The binding is two-way, so a change to CurrentIndex on the progress control also
			// moves the model's page.
			currentIndexBinding.Mode = BindingMode.TwoWay;
			currentIndexBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
			progress.SetBinding(WizardProgressControl.CurrentIndexProperty, currentIndexBinding);

			// The control goes in the same grid row as the close button, aligned left with a
			// margin so the two do not overlap.
			BottomGrid.Children.Add(progress);
		}

		/// <summary>
		/// Обработчик клика по кнопке закрытия визарда
		/// </summary>
		private void OnCloseButtonClick(object sender, MouseButtonEventArgs e)
		{
			CloseButtonClick?.Invoke(this, null);
		}

		/// <summary>
		/// Обработчик клика по кнопке закрытия визарда
		/// </summary>
		private void RoundedButton_Click(object sender, RoutedEventArgs e)
		{
			CloseButtonClick?.Invoke(this, null);
		}
	}
}
