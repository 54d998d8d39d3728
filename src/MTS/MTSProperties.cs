/*
 * Declares an internal class in the MTS namespace with no members.
 */
namespace MTS
{
	using TA;
	

	internal class MTSProperties
	{
	}
}
