/*
 * Reads and writes one day of packed candle or point data straight to disk through native Win32
 * file calls. Each access locks the file's byte range before touching it and releases the lock and
 * handle in a finally block. A read returns false for a missing or empty file, a short read, an
 * unknown type or any exception. A write packs the points, truncates or creates the file, and logs
 * any failure instead of throwing.
 */
namespace Core {
	using SELRABEX.Common.DataStructures;
	using SELRABEX.Common.Helpers;
	using System;
	using System.Collections.Generic;
	using System.IO;
	using System.Threading;

	public class PackerProvider : CandlesProvider {
		public PackerProvider(string path) : base(path) {
		}

		unsafe protected override bool TryReadOneDay(CandleType candleType, string path, ICollection<DataPoint> list) {

			if(!File.Exists(path)) {
				return false;
			}
			bool ret = false;
			try {
				// The handle is opened with shared read and write access, so other processes can
				// keep the file open. The byte-range lock below is what serializes access.
				IntPtr hFile = NativeMethods.CreateFile(path, FileAccess.Read, FileShare.ReadWrite, IntPtr.Zero,
				FileMode.Open, NativeMethods.EFileAttributes.Normal, IntPtr.Zero);

				int fileSize = NativeMethods.GetFileSize(hFile, IntPtr.Zero);
				Byte[] data;
				int numRead;
				if(fileSize > 0) {
					// This spins every 10 ms until the whole file can be locked. If another holder
					// never releases the lock, the thread waits indefinitely.
					while(!NativeMethods.LockFile(hFile, 0, 0, fileSize, 0)) {
						Thread.Sleep(10);
					}
					try {
						data = new Byte[fileSize];
						fixed(byte* pbyte = data) {
							if(!NativeMethods.ReadFile(hFile, pbyte, fileSize, out numRead, IntPtr.Zero) || numRead != fileSize) {
								// Returning from inside the fixed block still runs the finally
								// block, which unlocks the range and closes the handle.
								return false;
							}
						}
					} finally {
						NativeMethods.UnlockFile(hFile, 0, 0, fileSize, 0);
						NativeMethods.CloseHandle(hFile);
					}
				} else {
					// An empty file is released at once and treated as a miss. No lock is taken
					// because the range would be zero bytes.
					NativeMethods.CloseHandle(hFile);
					return false;
				}
				switch(candleType) {
					case CandleType.Candle: {
							Packer.UnpackEntityList((OhlcvDataPointEntity e) => {
								list.Add((DataPoint)e);
								return true;
							}, data);
							return true;
						}
					case CandleType.Point: {
							Packer.UnpackEntityList((MpvDataPointEntity e) => {
								list.Add((DataPoint)e);
								return true;
							}, data);
							return true;
						}
				}
			} catch(Exception ex) {
				LogFileManager.AddError("TryReadOneDay", ex);
			}
			// The value stays false, so an exception or an unknown candle type both report a miss.
			return ret;
		}

		unsafe protected override void WriteOneDay(IList<DataPoint> points, string path) {
			try {
				// An empty list writes nothing, so no existing file is truncated.
				if(points.Count > 0) {
					byte[] data = Packer.CreatePacket<DataPoint>(points);
					// FileMode.Create truncates an existing file, so the new packet fully replaces
					// the earlier day's contents.
					IntPtr hFile = NativeMethods.CreateFile(path, FileAccess.Write, FileShare.ReadWrite, IntPtr.Zero,
					FileMode.Create, NativeMethods.EFileAttributes.Normal, IntPtr.Zero);
					// A handle of -1 is the Win32 invalid-handle value. The throw is caught below
					// and only logged.
					if(hFile == new IntPtr(-1)) {
						throw new IOException("Cannot open file for writing: " + path);
					}
					try {
						// The lock covers exactly the bytes about to be written.
						while(!NativeMethods.LockFile(hFile, 0, 0, data.Length, 0)) {
							Thread.Sleep(10);
						}
						int numWritten;
						fixed(byte* pbyte = data) {
							if(!NativeMethods.WriteFile(hFile, pbyte, data.Length, out numWritten, IntPtr.Zero) || numWritten != data.Length) {
								throw new IOException("Incomplete write to file: " + path);
							}
						}
					} finally {
						NativeMethods.UnlockFile(hFile, 0, 0, data.Length, 0);
						NativeMethods.CloseHandle(hFile);
					}
				}
			} catch(Exception ex) {
				LogFileManager.AddError("WriteOneDay", ex);
			}
		}
	}
}
