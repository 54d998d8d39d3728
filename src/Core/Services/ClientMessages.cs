using SELRABEX.Common.DataStructures;

namespace Core.Services
{
    /// <summary>
    /// The server message codes the usage tracking tells apart: a failed login and the range of
    /// order rejections (trades region up to the certificate codes).
    /// </summary>
    public static class ClientMessages
    {
        public const Messages WrongCredential = Messages.AuthenticationLoginFailed;
        public const Messages Order_Min = Messages.OrderRejected_TimedOut;
        public const Messages Order_Max = Messages.OrderRejected_RegionEnd;
    }
}
