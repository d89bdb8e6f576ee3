/*
 * Carries one client's identity as read from a native status record: the token bytes, converted to
 * UserToken, plus the player and owner GUID strings.
 */
using NorlaRen.Server.Legacy.Protocol;

namespace NorlaRen.Server.Legacy
{
    public struct Client
    {
        internal Client(byte[] token, string playerGuid, string ownerGuid) : this()
        {
            Token = (UserToken)token;
            PlayerGuid = playerGuid;
            OwnerGuid = ownerGuid;
        }

        public string OwnerGuid { get; private set; }

        public string PlayerGuid { get; private set; }

        public UserToken Token { get; private set; }
    }
}
