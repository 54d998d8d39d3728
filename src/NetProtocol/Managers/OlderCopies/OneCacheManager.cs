namespace NetProtocol.Managers
{
	/// <summary>
	/// Пул объектов
	/// </summary>
	/// <typeparam name="T">Тип пула объектов</typeparam>
	public sealed class OneCacheManager<T>
		where T : new()
	{
		/// <summary>
		/// Объект
		/// </summary>
		private readonly T _item = new T();

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="size">Размер пула</param>
		public OneCacheManager(int size = 100)
		{
		}

		/// <summary>
		/// Резервируем объект
		/// </summary>
		/// <returns>Объект пула</returns>
		public T New()
		{
			// Every caller gets the same single instance. Free does nothing, and size is ignored,
			// so only one user at a time can hold the object.
			return this._item;
		}

		/// <summary>
		/// Освободить объект
		/// </summary>
		/// <param name="item">Объект пула</param>
		/// <param name="final">Необходимо ли вызвать деструктор у объекта</param>
		public void Free(T item, bool final = true)
		{
		}
	}
}
