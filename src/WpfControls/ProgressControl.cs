using System.Windows;
using System.Windows.Controls;

namespace WpfControls
{
	/// <summary>
	/// Прогресс бар для обратной связи
	/// </summary>
	public partial class ProgressControl
	{
		#region Public properties
		
		/// <summary>
		/// Значение прогресса
		/// </summary>
		public double Value
		{
			get { return this.progress.Value;}
			// The null check covers calls made before InitializeComponent has created the bar; the
			// bar clamps values to 0..100.
			set { if (this.progress != null) this.progress.Value = value;}
		}

		#endregion
		
		/// <summary>
		/// Конструктор
		/// </summary>
		public ProgressControl()
		{
			this.InitializeComponent();
		}

	}
}
