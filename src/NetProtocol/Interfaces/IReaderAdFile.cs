/*
 * Every method except one ReadMapping overload is keyed by a file name; that overload takes a
 * function that produces the XmlDocument instead. A mapping is looked up under a protocol Version,
 * either by ushort code or by name.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
	/// <summary>
	/// Reads versions, mappings and messages from the protocol file ad.xml (ReaderAdFile).
	/// </summary>
	internal interface IReaderAdFile
	{
		XmlDocument GetXmlDocument(string fileName);
		Version GetVersion(string fileName);
		Version GetMaxVersion(string fileName);
		Mapping ReadMapping(string fileName, Version protocolVersion, ushort code);
		Mapping ReadMapping(Func<XmlDocument> getXmlDocument, Version protocolVersion, string name);
		Mapping ReadMapping(string fileName, Version protocolVersion, string name);
		void PushMapping(List<Mapping> mappings);
		void ClearCache();
		Dictionary<int, Message> GetMessages(string fileName);
	}
}
