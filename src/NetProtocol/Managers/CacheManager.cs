using System.Collections.Concurrent;

namespace NetProtocol.Managers
	{
	/// <summary> Менеджер кэширования объектов </summary>
	/// <typeparam name="T">Класс экземпляров объектов.</typeparam>
	public sealed class CacheManager<T>
		where T : new()
		{
		/// <summary> Коллекция. </summary>
		private readonly ConcurrentQueue<T> _queue;

		/// <summary> Максимальный размер коллекции. </summary>
		private readonly int _size;

		/// <summary> Инициализация кэша. </summary>
		public CacheManager(int size = 100)
			{
			// Size caps how many freed items are retained; New never blocks and creates an item
			// when the queue is empty.
			_size = size;
			_queue = new ConcurrentQueue<T>();
			}

		/// <summary> Взять из кэша. </summary>
		/// <returns>Экземпляр объекта.</returns>
		public T New()
			{
			T item;
			return _queue.TryDequeue(out item) ? item : new T();
			}

		/// <summary> Освободить экземпляр объекта. </summary>
		/// <param name="item">Экземпляр объекта.</param>
		/// <param name="final">Сбросить метод финализации.</param>
		public void Free(T item, bool final = true)
			{
			// Instances of derived types are dropped so New always returns exactly T.
			if (item.GetType() != typeof(T))
				{
				return;
				}
			// The count check and enqueue are not atomic, so concurrent callers can slightly
			// exceed the cap.
			if (_queue.Count >= _size)
				{
				return;
				}
			_queue.Enqueue(item);
			if (final)
				{
				// Re-registration lets the item's finalizer run again if it is later collected
				// from the pool.
				System.GC.ReRegisterForFinalize(item);
				}
			}
		}
	}
