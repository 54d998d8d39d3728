/*
 * Sender kind names kept as string constants, upper case unlike the feed element type values.
 */
namespace LordaRex.Infrastructure.Dto
{
    public static class SenderType
    {
        public const string CLIENT = "CLIENT";
        public const string SUPPORT = "SUPPORT";
        public const string TORLAFEN_BANK = "TORLAFEN_BANK";
        public const string TORLAFEN_BOT = "TORLAFEN_BOT";
    }
}
