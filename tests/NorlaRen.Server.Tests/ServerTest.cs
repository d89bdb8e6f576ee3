using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

using NorlaRen.Server.Legacy;
using Xunit;

// The native handles and Log are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace NorlaRen.Server.Tests
{
    /// <summary>
    /// Starts a NorlaRenServer against the stand-in module for each test, with Log collecting every
    /// message at Debug, prefixed "Test" and without a timestamp.
    /// </summary>
    public abstract class ServerTest : IDisposable
    {
        protected readonly List<string> Logged = new List<string>();
        protected readonly NorlaRenServer Server;

        protected ServerTest()
        {
            Log.SetOut(message => Logged.Add(message));
            Log.Level = LogLevel.Debug;
            Log.Prefix = "Test";
            Log.TimestampFormat = null;
            Server = new NorlaRenServer("Test server");
        }

        public void Dispose()
        {
            Server.Dispose();
            Log.SetOut((LogWriterDelegate)null);
        }

        /// <summary>
        /// The stand-in's test-only entry point: bans a player GUID from its next registration on.
        /// </summary>
        [DllImport("eac_server")]
        protected static extern void Stub_BanPlayer([MarshalAs(UnmanagedType.LPStr)] string PlayerGUID, long ExpiresMillis);

        protected static byte[] Token(string text)
        {
            return Encoding.ASCII.GetBytes(text);
        }

        protected List<ClientStatusUpdate> Poll(NorlaRenServer server = null)
        {
            var updates = new List<ClientStatusUpdate>();
            (server ?? Server).HandleUserUpdates(updates.Add);
            return updates;
        }
    }
}
