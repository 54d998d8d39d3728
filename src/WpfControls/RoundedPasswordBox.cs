using System.Windows;
using System.Windows.Controls;

namespace WpfControls
{
	/// <summary>
	/// Пароль
	/// </summary>
	public partial class RoundedPasswordBox
	{
		#region Public properties

		/// <summary>
		/// Пароль
		/// </summary>
		public string Password
		{
			// This reads the inner PasswordBox as plain text; it is not a dependency property, so
			// it cannot be bound.
			get { return this.passwordBox.Password; }
			set { this.passwordBox.Password = value; }
		}

		/// <summary>
		/// Вертикальная привязка контента
		/// </summary>
		public VerticalAlignment VerticalContentAlignment
		{
			get { return this.passwordBox.VerticalContentAlignment; }
			set { this.passwordBox.VerticalContentAlignment = value; }
		}

		#endregion
		
		/// <summary>
		/// Конструктор
		/// </summary>
		public RoundedPasswordBox()
		{
			this.InitializeComponent();
		}

		
		/// <summary>
		/// Активность пароля
		/// </summary>
		public void Focus()
		{
			// This hides UIElement.Focus, so focus goes to the inner box only when called through
			// this type.
			passwordBox.Focus();
		}

	}
}
