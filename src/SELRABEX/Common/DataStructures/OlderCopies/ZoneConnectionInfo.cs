/*
 * Pairs a front-end type with a connection key and holds nothing else.
 */
using SELRABEX.Common.Helpers;
namespace SELRABEX.Common.DataStructures
{
	public sealed class ZoneConnectionInfo : EntityBase
	{
        public FrontEndType FrontEndType { get; set; } 
        
        public long ConnectionKey { get; set; }
	}
}
