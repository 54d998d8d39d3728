using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
	/// <summary>
	/// Mappings of the entity types, from the protocol file or by reflection, and the protocol
	/// version in use (ProtocolManager).
	/// </summary>
	internal interface IProtocolManager
	{
		Version ProtocolVersion { get; }
		Version MaxProtocolVersion { get; }
		bool TryChangeProtocolVersion(Version protocolVersion, out Version instaledVersion);
		bool TryChangeProtocolVersion(string protocolVersion, out string instaledVersion);
		void PushMapping(List<Mapping> mappings);
		Type CreateType(string typeName);
		List<KeyValuePair<Type, Mapping>> GetMappings(ICollection<Type> types = null, Action<Type, Exception> processException = null);
		Type GetTypeByCode(int entityCode);
		void ProcessMap(Mapping mapping, IEnumerable<MapRow> mapMembers, IList<Expression> expressions, IParameterManager pm,
			Func<string, Expression> getMember, Func<ITypeConvert, Func<IList<Expression>, IParameterManager, MapRow, Expression, bool>> process);
	}
}
