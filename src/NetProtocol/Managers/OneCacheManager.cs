namespace NetProtocol.Managers
	{
	/// <summary> Менеджер кэширования объектов </summary>
	/// <typeparam name="T">Класс экземпляров объектов.</typeparam>
	public sealed class OneCacheManager<T>
		where T : new()
		{
		/// <summary> Коллекция. </summary>
		private readonly T _item = new T();

		/// <summary> Инициализация кэша. </summary>
		public OneCacheManager(int size = 100)
			{
			}

		/// <summary> Взять из кэша. </summary>
		/// <returns>Экземпляр объекта.</returns>
		public T New()
			{
			// Every call returns the same shared instance; Free does nothing, so callers share
			// state.
			return _item;
			}

		/// <summary> Освободить экземпляр объекта. </summary>
		/// <param name="item">Экземпляр объекта.</param>
		/// <param name="final">Сбросить метод финализации.</param>
		public void Free(T item, bool final = true)
			{
			}
		}
	}
