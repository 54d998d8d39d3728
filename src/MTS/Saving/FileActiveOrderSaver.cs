/*
 * Stores at most one active order per strategy in a binary stop.db file inside a per-strategy
 * folder under ApplicationPaths.Signals. Writes serialize the order in memory and then replace the
 * whole file; reads deserialize a single record and wrap it in a one-item list. IO and format
 * errors in both directions are logged under "SerializeStop" and swallowed, so a failed read
 * returns the same null as a missing file. ConvertTo chains the two, reading this file and writing
 * its content into another saver.
 */
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace MTS.Saving
{
    public class FileActiveOrderSaver : IActiveOrderSaver
    {
        public event Action<Exception, string, int> OnSeriousError;

        private string strategyName;
        public SignalSaverType SaverType => SignalSaverType.File;

        public FileActiveOrderSaver(string strategyName)
        {
            this.strategyName = strategyName;
        }

        /// <summary>
        /// Creates the strategy folder when it is absent, so even a read creates it as a side
        /// effect.
        /// </summary>
        private string GetStopFileNameAndCheckDir()
        {
            string strDir = Path.Combine(ApplicationPaths.Signals, strategyName);

            if (!Directory.Exists(strDir))
                Directory.CreateDirectory(strDir);

            return Path.Combine(strDir, "stop.db");
        }

        public List<ActiveOrderParameters> GetAllActiveOrders()
        {
            string file_name = GetStopFileNameAndCheckDir();

            try
            {
                if (!File.Exists(file_name)) return null;

                using (FileStream fs = new FileStream(file_name, FileMode.Open))
                {
                    byte[] bBuffer = new byte[fs.Length + 3];
                    byte[] fileLenBytes = BitConverter.GetBytes(bBuffer.Length);

                    fileLenBytes.CopyTo(bBuffer, 0);

                    fs.Read(bBuffer, 0, (int)fs.Length);

                    using (MemoryStream memStream = new MemoryStream(bBuffer))
                    {
                        BinaryReaderNullable reader = new BinaryReaderNullable(memStream);
                        // Only one record is deserialized; anything after it in the file is
                        // ignored.
                        ActiveOrderParameters signalStop = ActiveOrderParameters.Deserialize(reader);

                        return new List<ActiveOrderParameters>() { signalStop };
                    }
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("SerializeStop", ex, "error");
            }

            return null;
        }

        public void CreateUpdateActiveOrders(List<ActiveOrderParameters> activeOrders, bool async = true)
        {
            if (activeOrders == null || activeOrders.Count == 0)
                return;

            // This check sits outside the try block, so unlike IO errors this exception reaches
            // the caller.
            if (activeOrders.Count > 1)
                throw new Exception("Невозможно сохранить более одной записи");

            string file_name = GetStopFileNameAndCheckDir();
            ActiveOrderParameters activeOrder = activeOrders[0];
            try
            {
                // Serializing into memory first means the file is only opened, and truncated by
                // FileMode.Create, once serialization has succeeded.
                using (MemoryStream memStream = new MemoryStream())
                {
                    BinaryWriterNullable writer = new BinaryWriterNullable(memStream);
                    activeOrder.Serialize(writer);

                    using (FileStream fstream = File.Open(file_name, FileMode.Create))
                    {
                        byte[] data = memStream.ToArray();

                        fstream.Write(data, 0, data.Length);
                        fstream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("SerializeStop", ex, "error");
            }
        }

        public bool ConvertTo(IActiveOrderSaver activeOrderSaver)
        {
            // The copy is written with the async flag set to false, and the result is true even
            // when there was no file or the read failed.
            var activeOrders = GetAllActiveOrders();
            if (activeOrders != null)
                activeOrderSaver.CreateUpdateActiveOrders(activeOrders, false);

            return true;
        }

        public void ClearAllItems()
        {
        }

        public Task WaitSaver(int timeToStart = 0)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
            tcs.SetResult(true);
            return tcs.Task;
        }
    }
}
