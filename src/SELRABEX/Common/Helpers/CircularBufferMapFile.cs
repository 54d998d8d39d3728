/*
 * Exchanges byte packets with another process through two memory-mapped ring buffers, each paired
 * with an EventWaitHandle. Outgoing packets go into the write map after an 8-byte header. In that
 * header the int at offset 4 is published as this side's write position, and the int at offset 0
 * is read as the other side's read position. Data that does not fit is held in writeBuffer until
 * space frees up. A background thread started by the constructor waits on ewhRead, passes new
 * bytes from the read map through a BufferPacketExtractor into QueueToUse, and stores its read
 * position at offset 0 of that map. A writer never moves onto the reader's position, so equal
 * positions mean there is nothing unread.
 */
using System.IO.MemoryMappedFiles;
using System.Threading;
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;

namespace SELRABEX.Common.Helpers
{
    public partial class CircularBufferMapFile
    {
        #region Fields

        /// <summary>
        /// Accessor for the map file
        /// </summary>
        private MemoryMappedViewAccessor mapFile;

        /// <summary>
        /// EventWaitHandle that is used to notify the process about available data
        /// </summary>
        private EventWaitHandle ewh;

        /// <summary>
        /// total file size in bytes
        /// </summary>
        private int size;

        /// <summary>
        /// Accessor for the map file to recieve answers
        /// </summary>
        private MemoryMappedViewAccessor mapFileRead;

        /// <summary>
        /// EventWaitHandle that is used to notify the process about available data to read.
        /// </summary>
        private EventWaitHandle ewhRead;

        /// <summary>
        /// total file size in bytes to read.
        /// </summary>
        private int sizeRead;

        #endregion

        #region Properties


        /// <summary>
        /// result of data processing that is checked for management system
        /// OnDataReceived is for response
        /// </summary>
        public event Action<ICollection<IADSerializable>> OnDataReceived;
        /// <summary>
        /// returns the subscribers
        /// </summary>
        /// <returns>the result to process subscribers</returns>
        public IEnumerable<Action<ICollection<IADSerializable>>> GetOnDataReceived()
        {
            // Copies the delegate first, so a concurrent unsubscribe cannot make it null between
            // the check and GetInvocationList; returns null, not an empty sequence, when there are
            // no subscribers.
            var collection = OnDataReceived;
            return collection == null ? null : collection.GetInvocationList().OfType<Action<ICollection<IADSerializable>>>();

        }

        /// <summary>
        /// result of data processing that is checked for management system
        /// OnDataReceived is for response
        /// </summary>
        public event Action<List<IADSerializable>, EntityType, uint> OnDataListReceived;
        /// <summary>
        /// returns the subscribers
        /// </summary>
        /// <returns>the result to process subscribers</returns>
        public IEnumerable<Action<List<IADSerializable>, EntityType, uint>> GetOnDataListReceived()
        {
            // Same snapshot pattern as GetOnDataReceived, for the list event; returns null when
            // there are no subscribers.
            var collection = OnDataListReceived;
            return collection == null ? null : collection.GetInvocationList().OfType<Action<List<IADSerializable>, EntityType, uint>>();

        }

        /// <summary>
        /// data queue is owerflowed senstive
        /// </summary>
        public event EventHandler DataOverflow;

        #endregion

        #region Class Members

        /// <summary>
        /// position in file-containing that data starts
        /// </summary>
        private int carretPosition = 8;

         /// <summary>
        /// position in file-containing that data starts
        /// </summary>
        private int carretRead = 7;

        /// <summary>
        /// List with results
        /// </summary>
        private List<IADSerializable> listAnswers = new List<IADSerializable>();

        /// <summary>
        /// Common synchronization lock object.
        /// </summary>
        private object locker = new object();

        /// <summary>
        /// memory buffer for messages to send
        /// </summary>
        private List<byte[]> writeBuffer = new List<byte[]>();

        /// <summary>
        /// Common synchronization queue.
        /// </summary>
        private BaseQueue<byte[]> QueueToUse;

        /// <summary>
        /// Extracts packets from the data read
        /// </summary>
        private BufferPacketExtractor _extractor;

        /// <summary>
        /// instance of client socket data
        /// </summary>
        private ClientHandler socketData;

        #endregion Fields

        #region Constants

        /// <summary>
        /// Offset where data begins in both maps, right after the two 4-byte position ints;
        /// FillBuffer wraps carretPosition back here.
        /// </summary>
        private const int CarretStart = 8;

        #endregion Constants

        private int clientMessageId;

        private Thread reader;
        
        /// <summary>
        /// Sum of the lengths of the arrays waiting in writeBuffer; WriteToBuffer compares it with
        /// 16 MiB before it raises DataOverflow for a growing backlog.
        /// </summary>
        private long bufferLenght;

        #region constructor
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="file">file that will be accessed</param>
        /// <param name="size">size of file</param>
        /// <param name="ewh">event wait handle object identifier</param>
        /// <param name="fileRead">file to read</param>
        /// <param name="sizeRead">file size to read</param>
        /// <param name="ewhRead">event to read</param>
        public CircularBufferMapFile(MemoryMappedFile file, int size, EventWaitHandle ewh, MemoryMappedFile fileRead, int sizeRead, EventWaitHandle ewhRead)
        {
            // Both views start at offset 0, so the header ints sit at offsets 0 and 4 of each map.
            mapFile = file.CreateViewAccessor(0, size);
            this.size = size;
            this.ewh = ewh;
            mapFileRead = fileRead.CreateViewAccessor(0, sizeRead);
            this.sizeRead = sizeRead;
            this.ewhRead = ewhRead;
            // QueueToUse and _extractor are created by this thread itself, so they stay null until
            // it has started; being a background thread, it does not keep the process alive.
            reader = new Thread(MapFileReaderThread) {IsBackground = true, Name = "MapFileReaderThread"};
            reader.Start();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// read all data of shared file
        /// </summary>
        /// <returns>shared data</returns>
        public byte[] GetDataMapFile()
        {
                // Offset 0 holds the other side's read position, and 0 is treated as nothing to
                // return.
                int readOffset = mapFile.ReadInt32(0);
                if (readOffset == 0)
                {
                    return new byte[0];
                }
                // The int stored at that offset is added to it, and everything from the start of
                // the file, header included, up to that sum is returned.
                readOffset += mapFile.ReadInt32(readOffset);
                byte[] b = new byte[readOffset];
                mapFile.ReadArray(0, b, 0, readOffset);
                    return b;
        }

        #region Data Process

        private void MapFileReaderThread()
        {
            try
            {
                var packer = new byte[0x8000];
                QueueToUse = new BaseQueue<byte[]>("CircularBufferMapFile queue " + Guid.NewGuid(), null);
                _extractor = new BufferPacketExtractor(QueueToUse);
                socketData = new ClientHandler();
                // A single consumer thread takes extracted packets off the queue and runs
                // EntityProceed_ToRunInSeparatedThread, so map reading does not wait for
                // processing.
                QueueToUse.SetDataOutThreads(EntityProceed_ToRunInSeparatedThread, 1);

                while (true)
                {
                    ewhRead.WaitOne();
                    // carretRead is the index of the last consumed byte, so unread data starts at
                    // position + 1.
                    int position = carretRead;
                    int read = mapFileRead.ReadInt32(4);

                    int l = 0;
                    // Writer ahead with no wrap. Example: carretRead 7 and writer position 20 give
                    // l = 12, which covers indices 8..19, and carretRead becomes 19; carretRead
                    // equal to read - 1 means caught up.
                    if (carretRead < read - 1)
                    {
                        l = read - carretRead - 1;
                        carretRead = read - 1;
                    }
                    else
                    {
                        // Writer has wrapped: the bytes from carretRead + 1 up to sizeRead - 2 are
                        // read (sizeRead 100 with carretRead 90 gives l = 8, indices 91..98).
                        // carretRead returns to 7, just before the data start, and the handle is
                        // set again so the next pass reads what was written from offset 8.
                        if (carretRead > read)
                        {
                            l = sizeRead - carretRead - 2;
                            carretRead = 7;
                            ewhRead.Set();
                        }
                    }
                    while (l > 0)
                    {
                        // At most packer.Length - 1 bytes are read per pass, so a long span
                        // reaches the extractor in pieces; the extractor keeps partial packets
                        // between pieces.
                        var length = Math.Min(l, packer.Length - 1);
                        l -= length;
                        mapFileRead.ReadArray(position + 1, packer, 0, length);
                        position += length;
                        // process
                        _extractor.ProceedBufferData(packer, length);
                    }
                    // The read position is published only after all bytes are copied, which tells
                    // the writer that space up to here may be reused.
                    mapFileRead.Write(0, carretRead);
                }
            }
            catch (ThreadAbortException)
            {
            }

        }

        #endregion

        /// <summary>
        /// send data into map file
        /// </summary>
        /// <param name="entity">the object to transfer</param>
        /// <returns>true if flow remained, false the entity is in buffer</returns>
        public bool Send(IADSerializable entity)
        {
            // Returns false when the packet, or part of it, is left waiting in writeBuffer, and
            // also when CreatePacket yields null.
            return WriteToBuffer(Packer.CreatePacket(entity));
        }

        /// <summary>
        /// Send result set with Collection type defined by result set
        /// </summary>
        /// <param name="resultList">The result list.</param>
        /// <param name="requestId">The request ID.</param>
        public void Send(IEnumerable<IADSerializable> resultList, uint requestId = 0)
        {
            // An empty list with no request id sends nothing; with a request id, the final empty
            // answer is still sent.
            if (requestId == 0 && !resultList.Any())
            {
                return;
            }
            int sentcount = 0;
            // Without a request id, the collection type is taken from the first element's TypeID.
            var collectionType = requestId != 0
                                     ? EntityType.None
                                     : resultList.First().TypeID;
            // The lock keeps the answers of one call together; WriteToBuffer takes the same lock
            // again, which Monitor allows on the same thread.
            lock (locker)
            {
                var sw = Stopwatch.StartNew();
                var answer = new ClientSdkAnswerEntity { RequestId = requestId, CollectionType = collectionType, Data = new List<IADSerializable>() };
                foreach (var o in resultList)
                {
                    answer.Data.Add(o);
                    // sentcount is 1 after the increment, so the test never skips: every element
                    // goes out in its own answer, after which Data is cleared and reused.
                    if (++sentcount < 1)
                    {
                        continue;
                    }
                    sentcount = 0;
                    try
                    {
                        Send(answer);
                    }
                    catch (Exception e)
                    {
                        // A failed element is logged and the loop moves on to the next one.
                        LogFileManager.AddError("Send", e, "error_ADClientSDK");
                    }
                    answer.Data.Clear();
                }
                // A last answer marked IsFinal, with no data from the loop, ends the sequence; an
                // exception here is not caught.
                answer.IsFinal = true;
                Send(answer);
                // Timing is written through AddError with no exception, and Count enumerates
                // resultList a second time.
                LogFileManager.AddError(string.Format("Request: {0}, Collection: {1} Count: {2}, Time: {3}.",
                                                      answer.RequestId, answer.CollectionType,
                                                      resultList.Count(), sw.Elapsed.TotalMilliseconds),
                                        null, "error_ADClientSDK");
            }
        }

        /// <summary>
         /// send data into map file
         /// </summary>
         /// <param name="data">the data to transfer</param>
         /// <returns>true if flow remained, false the entity is in buffer</returns>
         public bool WriteToBuffer(byte[] data)
         {
             // Null input writes nothing and reports false.
             if (data == null)
             {
                 return false;
             }
             lock (locker)
             {
                 // Nothing is queued, so the data goes straight into the map; any remainder is
                 // queued and DataOverflow is raised at once.
                 if (writeBuffer.Count == 0)
                 {
                     var buf = FillBuffer(data);
                     if (buf != null)
                     {
                         writeBuffer.Add(buf);
                         bufferLenght += buf.Length;
                         if (DataOverflow != null)
                             DataOverflow(this, null);
                         return false;
                     }
                 }
                 else
                 {
                     // Otherwise the new data goes behind the backlog to keep the order, and the
                     // backlog is drained oldest first.
                     writeBuffer.Add(data);
                     bufferLenght += data.Length;
                     while (writeBuffer.Count > 0)
                     {
                         data = writeBuffer[0];
                         writeBuffer.RemoveAt(0);
                         bufferLenght -= data.Length;
                         var buf = FillBuffer(data);
                         if (buf != null)
                         {
                             // The unsent remainder goes back to the front. Here DataOverflow
                             // fires only once the backlog exceeds 16*1024*1024 = 16777216 bytes.
                             writeBuffer.Insert(0, buf);
                             bufferLenght += buf.Length;
                             if (bufferLenght > 16*1024*1024 && DataOverflow != null)
                                 DataOverflow(this, null);
                             return false;
                         }
                     }
                 }
                // The write position is published and the other process signalled only after
                // everything, backlog included, is written. Bytes placed before a false return
                // become visible to the reader only after a later successful call.
                mapFile.Write(4, carretPosition);
                ewh.Set();
            }
            return true;
        }

        private byte[] FillBuffer(byte[] data)
        {
            // Offset 0 holds the reader's position in this map.
            int readOffset = mapFile.ReadInt32(0);
            // The writer being behind the reader means it has already wrapped, so free space ends
            // one byte before readOffset.
            if (carretPosition < readOffset)
            {
                return WriteToPoint(data, readOffset);
            }
            // Otherwise fill to the end of the map first, then wrap to CarretStart and write the
            // rest up to the reader's position; whatever still does not fit is returned.
            var buffer = WriteToPoint(data, size);
            if (buffer == null)
            {
                return null;
            }
            carretPosition = CarretStart;
            return WriteToPoint(buffer, readOffset);
        }

        private byte[] WriteToPoint(byte[] data, int clientCarretPosition)
        {
            // Everything is written only if at least one byte stays free before the limit.
            // Example: with carretPosition 8 and limit 20, 11 bytes fit and end at 19, while 12
            // bytes write 11 and return 1 remaining byte.
            if (carretPosition < clientCarretPosition - data.Length)
            {
                mapFile.WriteArray(carretPosition, data, 0, data.Length);
                carretPosition += data.Length;
                return null;
            }
            // Already one byte short of the limit: nothing is written and the whole array is
            // returned.
            if (carretPosition == clientCarretPosition - 1)
            {
                return data;
            }
            int length = clientCarretPosition - carretPosition - 1;
            if (length <= 0)
            {
                return data;
            }
            // Partial write up to one byte before the limit; the rest is copied into a new array
            // so the caller can write it later.
            mapFile.WriteArray(carretPosition, data, 0, length);
            carretPosition += length;
            var remain = new byte[data.Length - length];
            Array.Copy(data, length, remain, 0, remain.Length);
            return remain;
        }
        
        public void CloseConnection()
        {
            // Stops the reader thread and disposes only the two view accessors; the mapped files
            // and wait handles passed to the constructor are left alone.
            if (reader != null)
            {
                reader.Abort();
                mapFile.Dispose();
                mapFileRead.Dispose();
            }
        }
        #endregion // Helpers
    }
}
