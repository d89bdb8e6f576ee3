/*
 * Wraps one client status change from the native module, with an optional ban expiry and a
 * message. Callers read the status, whether the client must be kicked, and the ban details.
 */
using System;

namespace NorlaRen.Server.Legacy
{
    public sealed class ClientStatusUpdate
    {
        private DateTime? timeBanExpires;

        public Client Client { get; private set; }

        public string Message { get; private set; }

        public bool RequiresKick
        {
            get
            {
                // Any status other than the two authenticated ones asks for a kick, and that
                // includes ClientBanned.
                return (Status != ClientStatus.ClientAuthenticatedLocal)
                       && (Status != ClientStatus.ClientAuthenticatedRemote);
            }
        }

        public ClientStatus Status { get; private set; }

        internal ClientStatusUpdate(Client client, ClientStatus clientStatus, DateTime? timeBanExpires,
            string message = null)
        {
            Client = client;
            Status = clientStatus;
            this.timeBanExpires = timeBanExpires;
            Message = message ?? string.Empty;
        }

        public bool IsBanned(out DateTime? timeBanExpires)
        {
            // The stored expiry is handed out whatever the status, but the method returns true
            // only for ClientBanned.
            timeBanExpires = this.timeBanExpires;
            return Status == ClientStatus.ClientBanned;
        }

        public override string ToString()
        {
            return $"{Status}: {Client.PlayerGuid}";
        }
    }
}
