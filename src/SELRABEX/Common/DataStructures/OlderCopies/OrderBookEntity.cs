/*
 * Holds an order book as an array of level objects allocated up front and filled in order through
 * Add, plus a separate list sorted by a double key. The constructor sizes the array once, and each
 * Add calls Copy on the next preallocated slot instead of putting the given line into the array.
 */
using System;
using System.Collections.Generic;

using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	public class OrderBookEntity : IdentifiableEntity, ISensored, IADSerializable
	{
		public OrderBookLevelEntity[] Lines;		

		int _count = 0;

		#region Implementation of ISerializable
		public override EntityType TypeID
		{
		    get {
		        return EntityType.OrderBookEntity;
		    }
		}
		public DateTime BaTime
		{
			get;set;
		}
		public int Size
		{
			get { return Data.Length; }
		}
		public OrderBookLevelEntity[] Data
		{
			get
			{
				return Lines;
			}
			private set
			{
				Lines = value;
			}
		}
		/// <summary>
		/// Returns 0 when Lines is null, whereas Size reads Data.Length directly; assignments to
		/// Count are ignored.
		/// </summary>
		public int Count
		{
			get
			{
				if ( Lines != null )
				{
					return Lines.Length;
				}
				else
					return 0;
				
			}
			set { ; }
		}
    	#endregion

		#region Implementation of ISensored

		public DateTime SensorTime { get; set; }
		
		#endregion

		public readonly SortedList<double, OrderBookLevelEntity> QueueLines = new SortedList<double, OrderBookLevelEntity>();

	    public OrderBookEntity(int size)
		{
			Resize(size);
		}
		public OrderBookEntity() :
			this(0)
		{

		}

		public void Add ( OrderBookLevelEntity line )
		{
		    Data[_count++].Copy(line);
		}

		private void Resize(int size)
		{
			Data = new OrderBookLevelEntity[size];
			for (int i = 0; i < size; i++)
			{
				Data[i] = new OrderBookLevelEntity();
			}
		}
	}
}
