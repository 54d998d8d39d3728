using System.Windows;
using System.Windows.Controls;

namespace WpfControls
{

	public partial class RoundedTextEdit
	{

		#region Public properties

		/// <summary>
		/// Текст
		/// </summary>
		public string Text
		{
			get { return this.textbox.Text; }
			// This is not a dependency property, so it cannot be bound; it reads and writes the
			// inner TextBox directly.
			set { this.textbox.Text = value; }
		}

		/// <summary>
		/// Вертикальная привязка контента
		/// </summary>
		public VerticalAlignment VerticalContentAlignment
		{
			get { return this.textbox.VerticalContentAlignment; }
			set { this.textbox.VerticalContentAlignment = value; }
		}


		#endregion

		/// <summary>
		/// Конструктор
		/// </summary>
		public RoundedTextEdit()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// Активность поля ввода
		/// </summary>
		public void Focus()
		{
			// This hides UIElement.Focus, so focus goes to the inner box only when called through
			// this type.
			textbox.Focus();

		}

	}
}
