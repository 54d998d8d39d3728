/*
 * Reply shape pairing a user name with a session result.
 */
namespace Core.Admin {
    public class PhoneSessionDto : PhoneSessionDynamic {
        public string User { get; set; }

        public PhoneSessionResultDto Result { get; set; }
    }
}
