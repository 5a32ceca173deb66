/*
 * Gives each thread its own lazily created database session, configured from the Oracle connection
 * string in GeneralConfiguration. DatabaseObject exposes that session as a static Session
 * property, so every data class deriving from it uses the calling thread's session. Initialize
 * drops the calling thread's session so that the next access builds a new one.
 */
using DataObjects;
using ExternalChannelsCommon;

namespace ExternalChannel.Data
{
    public class SessionFactory
    {
        /// <summary>
        /// Database Session used
        /// </summary>
        [System.ThreadStatic]
        private static CNewSession _currentSession = null;
        /// <summary>
        /// On the first access in each thread it builds the session and parses the connection
        /// string for three keys. Keys must match exactly, including case and spacing, and any
        /// other pairs are ignored.
        /// </summary>
        public static CNewSession CurrentSession
        {
            get
            {
                if (_currentSession == null)
                {
                    // Stored before loading, so if parsing or LoadDirect throws, later reads on
                    // this thread return this same session without retrying.
                    _currentSession = new CNewSession();

                    #region Fill WNH Connection authentication data (Server, User and Password)
                    //The Connction string paramenters are used like this: (If you want to submit more the they should be passed at the end string separated by a ; )

                    string wnhConnectionParameters = GeneralConfiguration.WNHOracleConnectionString;
                    string[] wnhConnectionParamentsList = wnhConnectionParameters.Split(';');

                    if (wnhConnectionParamentsList != null && wnhConnectionParamentsList.Length > 0)
                    {
                        string dataSource = string.Empty;
                        string dbUser = string.Empty;
                        string dbPassword = string.Empty;

                        foreach (string wnhConnectionParament in wnhConnectionParamentsList)
                        {
                            // Splits on every '=', so a value that itself contains '=' keeps only
                            // the text before it; a matching key with no '=' throws when index 1
                            // is read.
                            string[] paramentKeyvalue = wnhConnectionParament.Split('=');

                            if (paramentKeyvalue[0] == "Data Source")
                                dataSource = paramentKeyvalue[1];
                            else if (paramentKeyvalue[0] == "User ID")
                                dbUser = paramentKeyvalue[1];
                            else if (paramentKeyvalue[0] == "Password")
                                dbPassword = paramentKeyvalue[1];
                        }

                        // Any key not found is passed as an empty string.
                        _currentSession.LoadDirect(dataSource, dbUser, dbPassword, false);
                    }

                    #endregion
                }

                return _currentSession;
            }
        }

        /// <summary>
        /// Affects only the calling thread's field; the old session is dropped here without being
        /// disposed.
        /// </summary>
        public static void Initialize()
        {
            _currentSession = null;
        }
    }

    /// <summary>
    /// Base class that gives derived data classes static access to the current thread's session.
    /// </summary>
    public class DatabaseObject
    {
        /// <summary>
        /// Database Session used
        /// </summary>
        public static CNewSession Session
        {
            get { return SessionFactory.CurrentSession; }
        }
    }
}
