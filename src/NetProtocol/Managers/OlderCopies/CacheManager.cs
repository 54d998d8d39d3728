namespace NetProtocol.Managers
{
	using System;
	using System.Collections.Concurrent;

	/// <summary>
	/// Пул объектов
	/// </summary>
	/// <typeparam name="T">Тип пула объектов</typeparam>
	public sealed class CacheManager<T>
		where T : new()
	{
		/// <summary>
		/// Свободные объекты пула
		/// </summary>
		private readonly ConcurrentQueue<T> _queue;

		/// <summary>
		/// Размер пула
		/// </summary>
		private readonly int _size;

		/// <summary>
		/// Конструктор
		/// </summary>
		/// <param name="size">Размер пула</param>
		public CacheManager(int size = 100)
		{
			this._size = size;
			this._queue = new ConcurrentQueue<T>();
		}

		/// <summary>
		/// Резервируем объект
		/// </summary>
		/// <returns>Объект пула</returns>
		public T New()
		{
			T item;
			// An empty queue never blocks. It creates a new instance instead.
			return this._queue.TryDequeue(out item) ? item : new T();
		}

		/// <summary>
		/// Освободить объект
		/// </summary>
		/// <param name="item">Объект пула</param>
		/// <param name="final">Необходимо ли вызвать деструктор у объекта</param>
		public void Free(T item, bool final = true)
		{
			// When the queue already holds size items, the returned object is dropped and left to
			// the garbage collector. The count check and the enqueue are not atomic, so the queue
			// can briefly exceed size.
			if (this._queue.Count >= this._size) return;
			this._queue.Enqueue(item);
			// This re-arms finalization for an object whose finalizer may already have run or been
			// suppressed. Pass false for types without a finalizer.
			if (final) GC.ReRegisterForFinalize(item);
		}
	}
}
