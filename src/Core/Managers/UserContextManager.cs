/*
 * Lazily creates one shared holder for the latest user credentials and replaces them each time
 * ConnectionManager raises OnUserCredentials; Credentials stays null until the first ones arrive.
 */
using SELRABEX.Common.DataStructures;

namespace Core.Managers
{
    public class UserContextManager
    {
        private static UserContextManager _instance;
        public static UserContextManager Instance
        {
            get
            {
                return _instance ?? (_instance = new UserContextManager());
            }
        }

        private UserContextManager()
        {
            ConnectionManager.Instance.OnUserCredentials += cred => Credentials = cred;
        }

        public UserCredentialsEntity Credentials { get; private set; }

        public void Initialize()
        {
        }
    }
}
