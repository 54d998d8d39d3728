using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	/// <summary>
	/// тип объекта
	/// </summary>
	public sealed class ObjectTypeEntity : EntityBase, IIdCompressed<ObjectType>
	{
		/// <summary>
		/// Marks this as an object type record.
		/// </summary>
		public override EntityType TypeID
		{
			get { return EntityType.ObjectType; }
		}

		/// <summary>
		/// id типа
		/// </summary>
		public ObjectType IdObjectType { get; set; }
		/// <summary>
		/// код
		/// </summary>
		public string CodeObjectType { get; set; }
		/// <summary>
		/// имя
		/// </summary>
		public string NameObjectType { get; set; }
		/// <summary>
		/// id группы
		/// </summary>
		public ObjectGroup IdObjectGroup { get; set; }
		/// <summary>
		/// короткое имя
		/// </summary>
		public string ShortNameObjectType { get; set; }

		#region Реализация интерфейса IIdCompressed

		/// <summary>
		/// The type enum value serves as the compressed key. IdObjectGroup links each type to an
		/// ObjectGroupEntity.
		/// </summary>
		public ObjectType IdCompressed { get { return IdObjectType; } }

		#endregion
	}
}
