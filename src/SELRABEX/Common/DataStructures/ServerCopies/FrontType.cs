/*
 * Values are implicit: ADir3 is 0 and therefore the default, Quick is 1 and ADir4 is 2.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum FrontType : sbyte
    {
        ADir3,          //старая программа

        Quick,       //WEB

        ADir4,
    }
}
