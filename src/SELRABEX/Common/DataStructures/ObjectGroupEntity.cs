/*
 * Represents an object group with its id and name, and reports that id as the compressed id
 * required by IIdCompressed.
 */
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	/// <summary>
	/// группа объектов
	/// </summary>
	public sealed class ObjectGroupEntity : EntityBase, IIdCompressed<ObjectGroup>
	{
		public override EntityType TypeID
		{
			get { return EntityType.ObjectGroup; }
		}

		/// <summary>
		/// id группы
		/// </summary>
		public ObjectGroup IdObjectGroup { get; set; }
		/// <summary>
		/// наименование
		/// </summary>
		public string NameObjectGroup { get; set; }

		#region Реализация интерфейса IIdCompressed

		public ObjectGroup IdCompressed { get { return IdObjectGroup; } }

		#endregion
	}
}
