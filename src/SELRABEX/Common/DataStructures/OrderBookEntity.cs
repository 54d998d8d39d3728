using System;
using System.Collections.Generic;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Стакан заявок
    /// </summary>
    public class OrderBookEntity : IdentifiableEntity, ISensored, IADSerializable
    {
        /// <summary>
        /// Данные о стакана
        /// </summary>
        public OrderBookLevelEntity[] Lines;

        /// <summary>
        /// Количество уровней в стакане
        /// </summary>
        private int _count;

        public override EntityType TypeID
        {
            get { return EntityType.ORBK; }
        }

        /// <summary>
        /// Количество уровней в стакане
        /// </summary>
        public int Size
        {
            // Throws when Data is null, unlike Count, which returns 0.
            get { return Data.Length; }
        }
        
        /// <summary>
        /// Данные о стакана
        /// </summary>
        public OrderBookLevelEntity[] Data
        {
            get { return Lines; }
            set { Lines = value; }
        }

        /// <summary>
        /// Количество уровней
        /// </summary>
        public int Count
        {
            get { return Lines == null ? 0 : Lines.Length; }
            // The setter ignores the value; Count always reflects the array length.
            set { }
        }
        /// <summary>
        /// Время сенсора, с которого был получен пакет
        /// </summary>
        public DateTime SensorTime { get; set; }
       
        #region OrderBook

        /// <summary>
        /// Replaces the array with size fresh levels, so Add and Replace can Copy into existing
        /// objects.
        /// </summary>
        private void Resize(int size)
        {
            Data = new OrderBookLevelEntity[size];
            for (int i = 0; i < size; i++)
                Data[i] = new OrderBookLevelEntity();
        }

        public OrderBookEntity(int size)
        {
            Resize(size);
        }

        public OrderBookEntity() : this(0)
        {
        }

        /// <summary>
        /// Добавление записи в буфер стакана
        /// </summary>
        public void Add(OrderBookLevelEntity line)
        {
            // Copies into the next preallocated slot. The book must have been sized beforehand;
            // once _count reaches Size this throws IndexOutOfRangeException.
            Data[_count++].Copy(line);
        }

        /// <summary>
        /// Добавление записи в буфер стакана
        /// </summary>
        public void Set(int index, OrderBookLevelEntity line)
        {
            // Stores the reference itself, unlike Add and Replace, which copy into the existing
            // slot.
            Data[index] = line;
        }

        /// <summary>
        /// Замена записи в буфере стакана
        /// </summary>
        public void Replace(int index, OrderBookLevelEntity line)
        {
            Data[index].Copy(line);
        }

        /// <summary>
        /// Очередь обработки
        /// </summary>
        public readonly SortedList<double, OrderBookLevelEntity> QueueLines = new SortedList<double, OrderBookLevelEntity>();

        #endregion

        /// <summary>
        /// Время изменения
        /// </summary>
        public DateTime BaTime { get; set; }
    }
}
