using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	/// <summary>
	/// параметры нового сообщения
	/// </summary>
	public sealed class NewsEntity : EntityBase
	{
		/// <summary>
		/// Marks this as a news item record; IdNewsFlow links it to a NewsFlowEntity.
		/// </summary>
		public override EntityType TypeID
		{
			get { return EntityType.News; }
		}

		/// <summary>
		/// id сообщения
		/// </summary>
		public int IdNews { get; set; }

		/// <summary>
		/// id новостного потока
		/// </summary>
		public int IdNewsFlow { get; set; }

		/// <summary>
		/// дата и время сообщения
		/// </summary>
		public DateTime DtNews { get; set; }

		/// <summary>
		/// тема сообщения
		/// </summary>
		public string SubjectNews { get; set; }

		/// <summary>
		/// тело сообщения
		/// </summary>
		public string BodyNews { get; set; }
	}
}
