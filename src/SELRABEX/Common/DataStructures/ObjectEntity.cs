using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
	/// <summary>
	/// торгуемая сущность
	/// Таблица содержит информацию о торгуемых и учетных объектах. 
	/// </summary>
	public sealed class ObjectEntity : EntityBase
	{
		/// <summary>
		/// Marks this as an instrument record for the entity machinery.
		/// </summary>
		public override EntityType TypeID
		{
			get { return EntityType.Object; }
		}

		/// <summary>
		/// ключ объекта
		/// </summary>
		public int IdObject { get; set; }
		/// <summary>
		/// id типа объекта
		/// </summary>
		public ObjectType IdObjectType { get; set; }
		/// <summary>
		/// id ед. измерения
		/// </summary>
		public int IdObjectFaceUnit { get; set; }
		/// <summary>
		/// id базового объекта
		/// </summary>
		public int IdObjectBase { get; set; }
		/// <summary>
		/// id отрасли
		/// </summary>
		public int IdIndustry { get; set; }
		/// <summary>
		/// Биржевое обозначение объекта.
		/// </summary>
		public string SymbolObject { get; set; }
		/// <summary>
		/// ISIN бумаги (Core: поиск эмитента и идей по бумаге)
		/// </summary>
		public string Isin { get; set; }
		/// <summary>
		/// Полное наименование объекта
		/// </summary>
		public string NameObject { get; set; }
		/// <summary>
		/// краткое описание объекта (ISIN)
		/// </summary>
		public string DescObject { get; set; }
		/// <summary>
		/// биржевой код объекта
		/// </summary>
		public string RegCodeObject { get; set; }
		/// <summary>
		/// размер одного лота
		/// </summary>
		public double Nominal { get; set; }
		/// <summary>
		/// мультипликатор
		/// </summary>
		public double Mult { get; set; }
		/// <summary>
		/// дата погашения
		/// </summary>
		public DateTime MatDateObject { get; set; }
		/// <summary>
		/// Количество дней до экспирации
		/// </summary>
		public Int16 Expired { get; set; }
		/// <summary>
		/// активен ли объект
		/// </summary>
		public bool IsEnabledObject { get; set; }
	}
}
