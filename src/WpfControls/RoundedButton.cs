using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace WpfControls
{
	public partial class RoundedButton
	{

		#region Public events

		/// <summary>
		/// Событие нажатия на кнопку
		/// </summary>
		public event RoutedEventHandler Click;

		#endregion

		#region Public properties

		/// <summary>
		/// One shared frozen brush is the default for all three background properties, so a button
		/// shows no colour change until these are set.
		/// </summary>
		private static readonly Brush DefaultBackgroundValue = Brushes.White;

		// Содержимое кнопки
		/// <summary>
		/// Контент кнопки
		/// </summary>
		public object ButtonContent
		{
			get { return this.GetValue(ButtonContentProperty); }
			set { this.SetValue(ButtonContentProperty, value); }
		}
		/// <summary>
		/// Регистрация свойства "Контент кнопки"
		/// </summary>
		public static readonly DependencyProperty ButtonContentProperty =
			DependencyProperty.Register("ButtonContent",
			typeof(object), typeof(RoundedButton),
			new PropertyMetadata(null));

		/// <summary>
		/// Цвет фона при наведении курсора
		/// </summary>
		public Brush MouseOverBackground
		{
			get { return (Brush)GetValue(MouseOverBackgroundProperty); }
			set { SetValue(MouseOverBackgroundProperty, value); }
		}
		/// <summary>
		/// Регистрация свойства "Цвет фона при наведении курсора"
		/// </summary>
		public static readonly DependencyProperty MouseOverBackgroundProperty =
			DependencyProperty.Register("MouseOverBackground",
			typeof(Brush), typeof(RoundedButton),
			new PropertyMetadata(DefaultBackgroundValue));

		/// <summary>
		/// Цвет фона по умолчанию при бездействии курсора
		/// </summary>
		public Brush DefaultBackground
		{
			get { return (Brush)GetValue(DefaultBackgroundProperty); }
			set { SetValue(DefaultBackgroundProperty, value); }
		}
		/// <summary>
		/// Регистрация свойства "Цвет фона при бездействии курсора"
		/// </summary>
		public static readonly DependencyProperty DefaultBackgroundProperty =
			DependencyProperty.Register("DefaultBackground",
			typeof(Brush), typeof(RoundedButton),
			new PropertyMetadata(DefaultBackgroundValue));
		
		/// <summary>
		/// Цвет фона при нажатии кнопки мыши
		/// </summary>
		public Brush PressedBackground
		{
			get { return (Brush) GetValue(PressedBackgroundProperty); }
			set { SetValue(PressedBackgroundProperty, value); }
		}
		/// <summary>
		/// Регистрация свойства "Цвет фона при нажатии кнопки мыши"
		/// </summary>
		public static readonly DependencyProperty PressedBackgroundProperty 
			= DependencyProperty.Register("PressedBackground", 
			typeof(Brush), typeof(RoundedButton), 
			new PropertyMetadata(DefaultBackgroundValue));

		/// <summary>
		/// Команда клика по кнопке
		/// </summary>
		public ICommand Command
		{
			get { return (ICommand)GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}
		/// <summary>
		/// Регистрация свойства "Команда клика по кнопке"
		/// </summary>
		public static readonly DependencyProperty CommandProperty =
			 DependencyProperty.Register("Command",
			 typeof(ICommand), typeof(RoundedButton),
			 new PropertyMetadata(null));

		/// <summary>
		/// Цвет текста кнопки
		/// </summary>
		public Brush Foreground
		{
			get { return this.button.Foreground; }
			// This is not a dependency property, so it cannot be bound or styled; it reads and
			// writes the inner button directly.
			set { this.button.Foreground = value;}
		}

		#endregion

		/// <summary>
		/// Конструктор
		/// </summary>
		public RoundedButton()
		{
			this.InitializeComponent();
		}

		#region Private handlers

		/// <summary>
		/// Обработчик нажатия кнопки
		/// </summary>
		private void button_Click(object sender, RoutedEventArgs e)
		{
			// The event is raised with this control as sender, so handlers see the RoundedButton
			// and not the inner Button.
			Click?.Invoke(this, e);
		}

		#endregion
	}
}
