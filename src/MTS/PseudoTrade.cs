/*
 * Describes one executed operation of a signal: parent opening ID, operation ID, size, price,
 * direction and time, plus a reference to the signal. The record can be written to and read from a
 * binary stream, and the reader consumes fields in the same order the writer produces them.
 * Reading restores only the signal ID into SID; the Signal reference itself is not restored.
 * IsClosed reports whether the attached signal's operation is confirmed.
 */
using System;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using TA.Script;

namespace MTS
{
    public class PseudoTrade
    {
        byte _typeID = 35;
        public int ParentID { get; set; } //ID операции-открытия
        public long OperationID { get; set; }
        public long RealOperationID { get; set; } // ID операции из БД (в тестере - отрицательные)
        public SignalPoint Signal { get; set; } 
        private int _OperationSize;
        public int OperationSize
        {
            get { return _OperationSize; }
            set { SetOperationSize(value); }
        }

        private void SetOperationSize(int value)
        {
            _OperationSize = value;
        }
        public double OperationPrice { get; set; }
        public OrderDirection BuySell { get; set; }
        public DateTime OperationTime { get; set; }
        public int TotalDeals = 1;
        public int SID { get; set; }
        public bool IsInitial { get; set; }

        public PseudoTrade()
        {
            // Every other constructor chains here, so ParentID starts at -1 unless set later.
            ParentID = -1;
        }

        public PseudoTrade(SignalPoint sp)
            : this()
        {
            Signal = sp;
        }
        public PseudoTrade(int parentID, SignalPoint sp, long operId, int size, double price, OrderDirection buysell, DateTime time)
            : this(sp)
        {
            ParentID = parentID;
            OperationID = operId;
            SID = sp.SignalID;
            OperationPrice = price;
            OperationSize = size;
            BuySell = buysell;
            OperationTime = time;
        }

        /// <summary>
        /// Reads fields in the exact order Serialize writes them. The time is stored twice, and the
        /// second read overwrites the first. Signal stays null; only SID is filled.
        /// </summary>
        public void Deserialize(BinaryReaderNullable reader)
        {
            ParentID = reader.ReadInt32();
            OperationID = reader.ReadInt64();
            SID = reader.ReadInt32();
            OperationSize = reader.ReadInt32();
            OperationTime = reader.ReadDateTime();
            OperationPrice = reader.ReadDouble();
            BuySell = (OrderDirection)reader.ReadInt32();
            OperationTime = reader.ReadDateTime();

        }

        public static PseudoTrade DeserializeTrade(BinaryReaderNullable reader)
        {
            var res = new PseudoTrade();
            res.Deserialize(reader);
            return res;
        }
        
        /// <summary>
        /// Writes Signal.SignalID rather than SID, so Signal must be set before serializing.
        /// </summary>
        public void Serialize(BinaryWriterNullable writer)
        {
            writer.Write(ParentID);
            writer.Write(OperationID);
            writer.Write(Signal.SignalID);
            writer.Write(OperationSize);
            writer.Write(OperationTime);
            writer.Write(OperationPrice);
            writer.Write((int)BuySell);
            writer.Write(OperationTime);
        }
        public override string ToString()
        {
            // Joins the fields with '|' and uses Signal.ToString(), so Signal must be set.
            return string.Format("{0}|{1}|{2}|{3}|{4}|{5}|{6}", OperationID, Signal.ToString(), OperationSize, OperationPrice, BuySell, OperationTime, SID);
        }
        /// <summary>
        /// Специальное свойство, идентифицирующее тип данных при чтении с побитового массива
        /// </summary>
        public byte TypeID
        {
            get { return _typeID; }
            set { _typeID = value; }
        }

        public bool IsClosed
        {
            // False when no signal is attached.
            get { return Signal != null && Signal.OperationState == enumOperationState.IsConfirmed; }
        }
    }
}
