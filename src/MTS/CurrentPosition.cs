namespace MTS
{
	/// <summary>
	/// Objects class for ShareLimits and CurrentPosition
	/// </summary>
	public class CurrentPosition
	{
		/// <summary>
		/// Leaves all three values at zero.
		/// </summary>
		public CurrentPosition() {}

		/// <summary>
		/// Parameter order is short, long, price, unlike the assignment order, so callers passing
		/// long first would swap the two quantities silently.
		/// </summary>
		public CurrentPosition(decimal shortPosition, decimal longPosition, decimal uchPrice)
		{
			LongPosition = longPosition;
			ShortPosition = shortPosition;
			UchPrice = uchPrice;
		}

		/// <summary>
		/// Цена УЧ
		/// </summary>
		public decimal UchPrice { get; set; }
		/// <summary>
		/// Длинная позиция
		/// </summary>
		public decimal LongPosition { get; set; }
		/// <summary>
		/// Короткая позиция
		/// </summary>
		public decimal ShortPosition { get; set; }
	}
}
