/*
 * Extension methods that rotate 32-bit and 64-bit integers left or right. The signed overloads
 * reinterpret the bits as unsigned and call the unsigned versions, so the sign bit moves like any
 * other bit.
 */
namespace Core
{
	public static class BitRotate
	{
		// rotate_left
		public static uint RotateLeft(this uint x, int nBits)
		{
			// Masking keeps the count in 0..31, so 33 rotates by 1 and -1 rotates by 31; with a
			// count of 0, C# masks the shift of 32 to 0, so x is returned unchanged.
			nBits &= 31;
			return (x << nBits) | (x >> (32-nBits));
		}
		public static int RotateLeft(this int x, int nBits)
		{
			return (int)((uint)x).RotateLeft(nBits);
		}

		public static ulong RotateLeft(this ulong x, int nBits)
		{
			nBits &= 63;
			return (x << nBits) | (x >> (64 - nBits));
		}
		public static long RotateLeft(this long x, int nBits)
		{
			return (long)((ulong)x).RotateLeft(nBits);
		}

		// rotate_right
		public static uint RotateRight(this uint x, int nBits)
		{
			nBits &= 31;
			return (x >> nBits) | (x << (32-nBits));
		}
		public static int RotateRight(this int x, int nBits)
		{
			return (int)((uint)x).RotateRight(nBits);
		}

		public static ulong RotateRight(this ulong x, int nBits)
		{
			nBits &= 63;
			return (x >> nBits) | (x << (64 - nBits));
		}
		public static long RotateRight(this long x, int nBits)
		{
			return (long)((ulong)x).RotateRight(nBits);
		}
	}
}
