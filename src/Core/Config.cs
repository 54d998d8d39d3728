/*
 * Declares a Config class with no members or behaviour.
 */
namespace Core
{
    using SELRABEX.Common.DataStructures;
    using SELRABEX.Common.Helpers;


    public class Config
    {

    }
}
