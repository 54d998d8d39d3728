using System.Drawing;

namespace GUI
{
	/// <summary>
	/// Хранит имя стиля окраски и цвет окраски.
	/// </summary>
	public class NameColorItem
	{
		/// <summary>
		/// Имя стиля цветовой палитры.
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// Цвет стиля цветовой палитры.
		/// </summary>
		public Color Color { get; private set; }

		/// <summary>
		/// Хранит имя стиля окраски и цвет окраски.
		/// </summary>
		/// <param name="name">Имя стиля цветовой палитры.</param>
		/// <param name="color">Цвет стиля цветовой палитры.</param>
		public NameColorItem(string name, Color color)
		{
			// Name is stored as given, without checks; the private setters keep both values fixed
			// after construction.
			this.Name = name;
			// Color is a struct, so the item holds its own copy.
			this.Color = color;
		}
	}
}
