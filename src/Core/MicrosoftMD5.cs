/*
 * Implements IDataHashing with one MD5 instance, hashing strings as their UTF-8 bytes and
 * returning 16-byte digests.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Core
{
	public class MicrosoftMD5 : IDataHashing, IDisposable
	{
		private MD5 md5;
        private bool _disposed;

        public MicrosoftMD5()
		{
			md5 = MD5.Create();
		}

        /// <summary>
        /// The _disposed flag makes repeated Dispose calls do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (md5 != null)
                    {
                        md5.Dispose();
                        md5 = null;
                    }
                }
                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

		public byte[] ComputeHash(string text)
		{
			// The fixed UTF-8 encoding means equal strings always give equal hashes.
			return md5.ComputeHash(Encoding.UTF8.GetBytes(text));
		}

		public byte[] ComputeHash(byte[] bytes)
		{
			return md5.ComputeHash(bytes);
		}
	}
}
