/*
 * Declares one Get method for each delegate kind over T. Each Get takes an optional callback of
 * that delegate type and an optional type collection. PushMapping takes a list of Mapping entries.
 */
using System;
using System.Collections.Generic;
using NetProtocol.Delegates;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
	/// <summary>
	/// Builds the serializer delegates of T (ConvertBuilder&lt;T&gt;).
	/// </summary>
	public interface IConvertBuilder<T>
	{
		void PushMapping(List<Mapping> mappings);
		Copy<T> GetCopy(Action<Copy<T>> setFunc = null, ICollection<Type> types = null);
		SizeOf<T> GetSizeOf(Action<SizeOf<T>> setFunc = null, ICollection<Type> types = null);
		Write<T> GetWrite(Action<Write<T>> setFunc = null, ICollection<Type> types = null);
		Read<T> GetRead(Action<Read<T>> setFunc = null, ICollection<Type> types = null);
		ToString<T> GetToString(Action<ToString<T>> setFunc = null, ICollection<Type> types = null);
	}
}
