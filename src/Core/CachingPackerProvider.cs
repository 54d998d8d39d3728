/*
 * Reads and writes one day of packed candle or point data through a file cache instead of direct
 * file access. A read fetches the cached bytes and unpacks them into the caller's list by candle
 * type. A read that throws is logged and its cache entry is deleted. A write packs the points and
 * stores them only when the list is non-empty.
 */
namespace Core {
	using SELRABEX.Common.DataStructures;
	using SELRABEX.Common.Helpers;
	using System;
	using System.Collections.Generic;

	public class CachingPackerProvider : CandlesProvider {
		readonly FileCache _FileCache;
		public CachingPackerProvider(string path) : base(path) {
			this._FileCache = new FileCache(path);
		}

		protected override bool TryReadOneDay(CandleType candleType, string path, ICollection<DataPoint> list) {
			try {
				byte[] data = this._FileCache.ReadFile(path);
				// A null buffer means the cache has nothing for this path, so the base class is
				// told the day is unavailable.
				if(data == null) {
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
				// Candle types other than Candle and Point are not unpacked and count as a miss.
				return false;
			} catch(Exception ex) {
				LogFileManager.AddError("TryReadOneDay", ex);
				// Deleting the entry means the same failing bytes are not unpacked again on the
				// next read. A failure during the delete is swallowed so the read still returns
				// false.
				try {
					this._FileCache.DeleteFile(path);
				} catch { }
			}
			return false;
		}

		protected override void WriteOneDay(IList<DataPoint> points, string path) {
			try {
				// An empty day writes nothing, so no cache entry exists for it.
				if(points.Count > 0) {
					this._FileCache.WriteFile(path, Packer.CreatePacket<DataPoint>(points));
				}
			} catch(Exception ex) {
				LogFileManager.AddError("WriteOneDay", ex);
			}
		}
	}
}
