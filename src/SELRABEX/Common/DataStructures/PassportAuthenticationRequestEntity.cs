using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Kind of passport token sent to the web front end: Wa - code from the web login, Ti - access
    /// token of the running session, Ri - refresh token.
    /// </summary>
    public enum PassportTokenType : sbyte
    {
        Wa,
        Ti,
        Ri
    }

    /// <summary>
    /// Authentication on the web front end by a passport token, with the same client description
    /// as AuthenticationRequestEntity (login and password aside).
    /// </summary>
    public sealed class PassportAuthenticationRequestEntity : EntityBase
    {
        public override EntityType TypeID
        {
            get { return EntityType.PassportAuthenticationRequest; }
        }

        public string Token { get; set; }
        public PassportTokenType TokenType { get; set; }
        public string ClientIp { get; set; }
        public string ConnectionIp { get; set; }
        public string ClientVersion { get; set; }
        public string DeveloperCode { get; set; }
        public string ProtocolVersion { get; set; }
        public string OsVersion { get; set; }
        public OsType OsType { get; set; }
        public CryptoType CryptoType { get; set; }
        public int RamSize { get; set; }
        public string DeviceModel { get; set; }
        public int ScreenWidth { get; set; }
        public int ScreenHeight { get; set; }
        public int CpuFrequency { get; set; }
        public int CpuCoreNumber { get; set; }
        public string CpuType { get; set; }
        public ClientType ClientType { get; set; }
        public DateTime LocalTime { get; set; }
        public string HomeDir { get; set; }
        public string FilesDir { get; set; }
        public string UserName { get; set; }
    }
}
