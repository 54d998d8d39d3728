using System.Linq.Expressions;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
	/// <summary>
	/// Chooses the converter of a mapped member by its wire type.
	/// </summary>
	internal interface ISelectConvert
	{
		ITypeConvert GetTypeConvert(MapRow mapRow, Expression member);
	}
}
