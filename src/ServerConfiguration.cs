/*
 * Holds the registration timeout and server name used to set up the native game server. Both named
 * constructors use 60 as the timeout when none is given.
 */
namespace NorlaRen.Server
{
    public struct ServerConfiguration
    {
        public ServerConfiguration(string ServerName)
            : this(60, ServerName)
        {
        }

        public ServerConfiguration(int RegisterTimeout, string ServerName)
            : this()
        {
            this.RegisterTimeout = RegisterTimeout;
            this.ServerName = ServerName;
        }

        public static ServerConfiguration Default
        {
            get
            {
                // Unlike the parameterless struct constructor, which leaves 0 and null, Default
                // fills in both fields.
                return new ServerConfiguration
                {
                    RegisterTimeout = 60,
                    ServerName = "N/A",
                };
            }
        }

        public int RegisterTimeout { get; set; }

        public string ServerName { get; set; }
    }
}
