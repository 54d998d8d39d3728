/*
 * None is an alias of User, so both names stand for the default value 0.
 */
namespace Core.Enums
{
    public enum OrdersSpecialModes
    {
        User,
        None = User,
        PhoneSession,
        MarginCall
    }
}
