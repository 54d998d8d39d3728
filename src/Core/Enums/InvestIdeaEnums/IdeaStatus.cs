/*
 * Lifecycle state of an idea; it is the type of GetIdeaList's status filter.
 */
namespace Core.Enums.InvestIdeaEnums
{
    public enum IdeaStatus
    {
        Active,
        Closed
    }
}
