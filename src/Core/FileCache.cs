/*
 * Coordinates access to files under a directory tree so that reads of one file can run together
 * while a write or delete of it runs alone. The constructor registers every file found beneath the
 * root, and WriteFile registers new paths. ReadFile drops an entry whose file has vanished, and
 * DeleteFile removes both the entry and the file. Unregistered paths read as null but can still be
 * deleted.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace Core
{
	/// <summary>
	/// Each known path gets its own reader-writer lock, and _lockFiles guards only the dictionary.
	/// WriteFile releases _lockFiles before it takes the per-file lock; ReadFile takes the per-file
	/// read lock before it releases _lockFiles, and drops a missing entry only after its read lock is released.
	/// </summary>
	public class FileCache
    {
        /// <summary>
        /// Keys use the default ordinal, case-sensitive comparison, so a path must match its
        /// registered spelling exactly.
        /// </summary>
        private readonly Dictionary<string, ReaderWriterLockSlim> _Files = new Dictionary<string, ReaderWriterLockSlim>();
        private readonly ReaderWriterLockSlim _lockFiles = new ReaderWriterLockSlim();

        public FileCache(string path)
        {
            foreach (string file in Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories))
			{
				_Files.Add(file, new ReaderWriterLockSlim());
			}
        }

        public byte[] ReadFile(string path)
        {
            ReaderWriterLockSlim rwLock;
            _lockFiles.EnterReadLock();
            try
            {
                if (!_Files.TryGetValue(path, out rwLock))
                    return null;
                // Taking the file lock before releasing the dictionary lock keeps DeleteFile,
                // which needs the dictionary write lock, from deleting the file in between.
                rwLock.EnterReadLock();
            }
            finally
            {
                _lockFiles.ExitReadLock();
            }
            
            try
            {
                // Any read failure falls through to the cleanup below and returns null.
                return File.ReadAllBytes(path);
            }
            catch
            {
            }
            finally
            {
                rwLock.ExitReadLock();
            }

			_lockFiles.EnterWriteLock();
			try
			{
				ReaderWriterLockSlim current;
				// The entry is removed only if it is still the same lock object, so a lock just
				// added by WriteFile for a recreated file survives.
				if (!File.Exists(path) && _Files.TryGetValue(path, out current) && current == rwLock)
				{
					_Files.Remove(path);
				}
			}
			finally
			{
				_lockFiles.ExitWriteLock();
			}
            return null;

        }

        public void WriteFile(string path, byte[] bytes)
        {
            ReaderWriterLockSlim rwLock;
            // Only one thread at a time can hold upgradeable mode. The second lookup under the
            // write lock keeps the add from creating a duplicate.
            _lockFiles.EnterUpgradeableReadLock();
            try
            {
                if (!_Files.TryGetValue(path, out rwLock))
                {
                    _lockFiles.EnterWriteLock();
                    try
					{
						if (!_Files.TryGetValue(path, out rwLock))
						{
							_Files[path] = rwLock = new ReaderWriterLockSlim();
						}
					}
					finally
					{
						_lockFiles.ExitWriteLock();
					}
				}
			}
			finally
			{
				_lockFiles.ExitUpgradeableReadLock();
			}

			rwLock.EnterWriteLock();
			try
			{
				string dir = Path.GetDirectoryName(path);
				if(dir != null)
					Directory.CreateDirectory(dir);
				// Errors reach the caller. The path stays registered either way.
				File.WriteAllBytes(path, bytes);
			}
			finally
			{
				rwLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// File.Delete runs while the dictionary write lock is held, so every other cache call
		/// waits until it finishes.
		/// </summary>
		public void DeleteFile(string path)
        {
            _lockFiles.EnterUpgradeableReadLock();
            try
			{
				ReaderWriterLockSlim rwLock;
				if (_Files.TryGetValue(path, out rwLock))
				{
					_lockFiles.EnterWriteLock();
					try
					{
						_Files.Remove(path);
						rwLock.EnterWriteLock();
						try
						{
							File.Delete(path);
						}
						finally
						{
							rwLock.ExitWriteLock();
						}
					}
					finally
					{
						_lockFiles.ExitWriteLock();
					}
				}
				else
				{
					File.Delete(path);
				}
			}
            finally
            {
                _lockFiles.ExitUpgradeableReadLock();
            }
        }



    }
}
