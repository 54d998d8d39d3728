/*
 * Persists batches of signal points per strategy through a queue. Save only enqueues; a single
 * registered handler merges each batch with the points read from that strategy's .db file, keyed
 * by Identity then IDFI, before passing them to SaveStorage. Instanse exposes one static instance.
 */
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.IO;

namespace MTS
{
	public class SignalStorage
	{
		public static SignalStorage Instanse => _instance;
		BaseQueue<List<SignalPoint>> SignalsToSave;

		public string Path { get; set; }

		public SignalStorage()
		{
			SignalsToSave = new BaseQueue<List<SignalPoint>>("SignalsStorage", (m, e, n) => LogFileManager.AddError(m, e, n));
			SignalsToSave.SetDataOutThreads(SignalsToSaveHandler, 1);

			Path = ApplicationPaths.DataBase;
		}

		/// <summary>
		/// The file is chosen by the MTSID of the batch's first point. An empty batch, or one whose
		/// first point has no MTS, is ignored. Errors are logged, and the result is Normal in every
		/// case.
		/// </summary>
		protected QueueOperationResult SignalsToSaveHandler(List<SignalPoint> list)
		{
			try
			{
				if (list.Count > 0)
				{
					var mTS = list[0].MTS;

					if (mTS != null)
					{
						// A later point replaces an earlier one with the same Identity and IDFI,
						// so batch points overwrite points read from the file.
						var points = new SortedList<long, SortedList<int, SignalPoint>>();
						LoadStorage($"{mTS.MTSID}", points);
						foreach (var item in list)
						{
							if (!points.ContainsKey(item.Identity))
							{
								points.Add(item.Identity, new SortedList<int, SignalPoint>());
							}
							if (!points[item.Identity].ContainsKey(item.IDFI))
							{
								points[item.Identity].Add(item.IDFI, item);
							}
							else
							{
								points[item.Identity][item.IDFI] = item;
							}
						}
						SaveStorage($"{mTS.MTSID}", points);
					}
				}
			}
			catch (Exception ex)
			{
				LogFileManager.AddError("SignalsToSaveHandler failed", ex);
			}

			return QueueOperationResult.Normal;
		}

		/// <summary>
		/// Renames an existing {Path}{name}.db to the same name with a timestamp in place of the
		/// .db extension. A failure to rename is logged.
		/// </summary>
		bool SaveStorage(string name, SortedList<long, SortedList<int, SignalPoint>> points)
		{
			bool res = false;
			string path = $"{Path}{name}.db";
			try
			{
				if (File.Exists(path))
				{
					File.Move(path, $"{Path}{name}.{DateTime.Now.ToString("yyyyMMddhhmmss")}");
				}
			}
			catch (Exception ex)
			{
				LogFileManager.AddError("Exception saving data in SaveStorage", ex);
			}
			return res;
		}

		/// <summary>
		/// Fills points from {Path}{name}.db and skips entries that are not SignalPoint. Returns
		/// true only when the file exists and reading raises no exception.
		/// </summary>
		bool LoadStorage(string name, SortedList<long, SortedList<int, SignalPoint>> points)
		{
			bool res = false;
			string path = $"{Path}{name}.db";
			if (File.Exists(path))
			{
				try
				{
					var fileStream = new FileStream(path, FileMode.Open);
					if (fileStream.Length > 0)
					{
						// The buffer is three bytes longer than the file. BitConverter writes the
						// buffer length at its start, and the file content is read in from offset
						// 3.
						var bytes = new byte[fileStream.Length + 3];
						var arr = BitConverter.GetBytes(bytes.Length);
						arr.CopyTo(bytes, 0);
						fileStream.Read(bytes, 3, (int)(fileStream.Length));
						Packer.UnpackEntityList<IADSerializable>(
							x => {
								var item = x as SignalPoint;
								if (item != null)
								{
									if (!points.ContainsKey(item.Identity))
									{
										points.Add(item.Identity, new SortedList<int, SignalPoint>());
									}
									if (!points[item.Identity].ContainsKey(item.IDFI))
									{
										points[item.Identity].Add(item.IDFI, item);
									}
									else
									{
										points[item.Identity][item.IDFI] = item;
									}
								}
								return true;
							}, bytes);
					}
					fileStream.Close();
					res = true;
				}
				catch (Exception ex)
				{
					LogFileManager.AddError("Exception loading data from LoadStorage", ex);
				}
			}

			return res;
		}

		public void Save(MTSWorker mts, List<SignalPoint> newSignals)
		{
			SignalsToSave.Enqueue(newSignals);
		}

		static SignalStorage _instance = new SignalStorage();
	}
}
