/*
 * Reply shape for a password request: a result code and message, the password, and a count of
 * issued passwords.
 */
namespace Core.Admin {
    public class PhonePasswordDto : PhoneSessionDynamic {
        public int Code { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Количество выданных паролей
        /// </summary>
        public int RowNumber { get; set; }

        public string Password { get; set; }
    }
}
