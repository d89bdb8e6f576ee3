/*
 * Brings up the native game server first, then the report, challenge and event-tracking services
 * built on it, and exposes them to the game. HandleUserUpdates drains pending client status
 * records and turns each fixed-size native record into a ClientStatusUpdate for the caller's
 * handler. The registration calls pass straight to the native module, keyed by token.
 */
using System;

using NorlaRen.Server.Legacy.Cerberus;
using NorlaRen.Server.Protocol;

namespace NorlaRen.Server.Legacy
{
    public sealed class NorlaRenServer : IDisposable
    {
        private readonly Scout.Scout _Scout;
        private readonly ClientAuth.ClientAuth _ClientAuth;
        private readonly PlayerTracker _Cerberus;

        /// <summary>
        /// Enables access to all Dedicated Server features.
        /// </summary>
        public NorlaRenServer(string serverName) : this(new ServerConfiguration(60, serverName), default)
        {
        }

        internal NorlaRenServer(ServerConfiguration serverConfiguration, int? gameID)
        {
            try
            {
                bool result;
                // The public constructor passes default for gameID, which is null, so it takes the
                // plain Initialize path.
                if (gameID == null)
                {
                    result = NativeModule.Initialize(serverConfiguration);
                }
                else
                {
                    result = NativeModule.InitializeWithGameID((int)gameID, serverConfiguration);
                }

                if (!result)
                {
                    throw new Exception("Failed to initialize the native module!");
                }

                // The tracker created below receives the Cerberus handle, which exists only once
                // the module has initialized.
                _Scout = new Scout.Scout();
                _ClientAuth = new ClientAuth.ClientAuth();
                _Cerberus = new PlayerTracker(NativeModule.Cerberus());
            }
            catch (Exception e)
            {
                Log.WriteLine(LogLevel.Error, e.ToString());
                // The error is logged and then rethrown unchanged, so the caller still sees the
                // failure.
                throw;
            }
        }

        /// <summary>
        /// Sends player, kick and invalid player state reports.
        /// </summary>
        public Scout.Scout Scout
        {
            get { return _Scout; }
        }

        /// <summary>
        /// Generates or verifies challenges
        /// </summary>
        public ClientAuth.ClientAuth ClientAuth
        {
            get { return _ClientAuth; }
        }

        /// <summary>
        /// Provides specialized event tracking and reporting to be used in games
        /// </summary>
        public ICerberus Cerberus
        {
            get { return _Cerberus; }
        }

        public void Dispose()
        {
            // Destroys the shared game server handle, so every NorlaRenServer instance loses it.
            NativeModule.Unload();
        }

        /// <summary>
        /// Used to poll for any pending client registration changes.
        /// </summary>
        public void HandleUserUpdates(ClientStatusHandler handleStatus)
        {
            // Loops until the native side reports no more updates, so one call handles every
            // pending record.
            while (NativeModule.GetNextClientUpdate(out var msg))
            {
                // Only the first SizeOfToken bytes of the 1024-byte buffer are copied. For
                // example, a SizeOfToken of 16 yields a 16-byte token.
                var token = new byte[msg.SizeOfToken];
                Array.Copy(msg.Token, token, token.Length);
                // The handler may be null, in which case records are still drained and then
                // dropped. The fixed char arrays are padded with NUL characters, which are trimmed
                // to recover the text. An expiry of zero becomes null; any other value is read as
                // milliseconds since the Unix epoch and converted to DateTime implicitly.
                handleStatus?.Invoke(new ClientStatusUpdate(
                    new Client(token,
                        playerGuid: new string(msg.PlayerGUID).TrimEnd('\0'),
                        ownerGuid: new string(msg.OwnerGUID).TrimEnd('\0')),
                    msg.Status,
                    msg.TimeBanExpires == 0 ? (DateTime?)null : new EpochTime(msg.TimeBanExpires),
                    new string(msg.Message).TrimEnd('\0')));
            }
        }

        public void RegisterUser(byte[] token, string playerGuid)
        {
            // default for a string is null, so this overload registers the user without an owner
            // GUID.
            RegisterUser(token, playerGuid, default);
        }

        public void RegisterUser(byte[] token, string playerGuid, string ownerGuid)
        {
            // Supplies an empty player name, which passes the null check below, and no flags.
            RegisterUser(token, playerGuid, ownerGuid, string.Empty, PlayerRegisterFlags.PlayerRegisterFlagNone);
        }

        public void RegisterUser(byte[] token, string playerGuid, string ownerGuid, string playerName,
            PlayerRegisterFlags flags)
        {
            if (playerName == null)
            {
                throw new ArgumentNullException(nameof(playerName), $"{nameof(playerName)} cannot be null.");
            }

            NativeModule.RegisterClient(token, playerGuid, ownerGuid, playerName, flags);
        }

        public void UnregisterUser(byte[] token)
        {
            NativeModule.UnregisterClient(token);
        }

        internal void SetServer(ServerType serverType)
        {
            // The name comes from the Client backend, or is the debug name for Debug servers, and
            // is sent to the game server handle.
            NativeModule.SetEACServer(ServerTypeExtensions.GetName(BackendType.Client, serverType));
        }
    }
}
