using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	/// <summary>
	/// информация о новостном фиде
	/// </summary>
	public sealed class NewsFlowEntity : EntityBase
	{
		/// <summary>
		/// Marks this as a news feed record; news items refer to it by IdNewsFlow.
		/// </summary>
		public override EntityType TypeID
		{
			get { return EntityType.NewsFlow; }
		}

		/// <summary>
		/// id потока информации
		/// </summary>
		public int IdNewsFlow { get; set; }

		/// <summary>
		/// id поставщика новостей
		/// </summary>
		public int IdNewsProvider { get; set; }

		/// <summary>
		/// имя потока информации от поставщика новостей
		/// </summary>
		public string NameNewsFlow { get; set; }

		/// <summary>
		/// описание новостей, которые предоставляет поствщик информации
		/// </summary>
		public string DescNewsFlow { get; set; }

		/// <summary>
		/// коммерческий фид
		/// </summary>
		public bool IsCommercial { get; set; }
	}
}
