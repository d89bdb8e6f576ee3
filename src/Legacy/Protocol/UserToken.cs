namespace NorlaRen.Server.Legacy.Protocol
{
    /// <summary>
    /// The token bytes that a client was registered with.
    /// </summary>
    public struct UserToken
    {
        private readonly byte[] _token;

        private UserToken(byte[] token)
        {
            _token = token;
        }

        public static explicit operator UserToken(byte[] token)
        {
            return new UserToken(token);
        }
    }
}
