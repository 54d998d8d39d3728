/*
 * Declares ManagerInfo, an empty class with no members.
 */
namespace Core.Admin
{
    public class ManagerInfo
    { }
}
