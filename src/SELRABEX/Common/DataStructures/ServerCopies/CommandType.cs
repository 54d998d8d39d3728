/*
 * Command codes stored as sbyte, each set explicitly from Unknown = 0 to KillMargincall = 14 with
 * no gaps, so reordering the members keeps their numbers.
 */
namespace SELRABEX.Common.DataStructures
{
    public enum CommandType : sbyte
    {
        Unknown = 0,
        NEW = 1,
        MTS = 2,
        ALG = 3,
        SET = 4,
        EDIT = 5,
        CONF = 6,
        KILL = 7,
        KILLM = 8,
        COM = 9,
        IND = 10,
        NewPhone = 11,
        KillPhone = 12,
        NewMargincall = 13,
        KillMargincall = 14,
    }
}
