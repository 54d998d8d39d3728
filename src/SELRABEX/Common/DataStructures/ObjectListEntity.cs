using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	/// <summary>
	/// список инструментов
	/// </summary>
	public sealed class ObjectListEntity : EntityBase
	{
		/// <summary>
		/// Marks this as an instrument list record; there is no compressed key, unlike groups and
		/// types.
		/// </summary>
		public override EntityType TypeID
		{
			get { return EntityType.ObjectList; }
		}

		/// <summary>
		/// id списка инструментов
		/// </summary>
		public int IdObjectList { get; set; }
		/// <summary>
		/// код
		/// </summary>
		public string CodeObjectList { get; set; }
		/// <summary>
		/// имя
		/// </summary>
		public string NameObjectList { get; set; }
		
	}
}
