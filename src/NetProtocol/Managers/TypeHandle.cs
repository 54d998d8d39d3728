/*
 * Caches, per closed type T, the low 32 bits of its runtime type handle, computing them on first
 * read.
 */
using System.Runtime.CompilerServices;

namespace NetProtocol.Managers
{
	public static class TypeHandle<T>
	{
		/// <summary>
		/// Zero means not yet computed, so a handle whose low bits are zero is recomputed on every
		/// call, giving the same result each time.
		/// </summary>
		private static int _handle;

		/// <summary>
		/// typeof(<see cref="T"/>).TypeHandle.Value
		/// </summary>
		public static int Value
		{
			[MethodImpl(MethodImplOptions.AggressiveInlining)]
			get
			{
				return _handle == 0 ?
					_handle = unchecked((int)typeof(T).TypeHandle.Value.ToInt64()) :
					_handle;
			}
		}
	}
}
