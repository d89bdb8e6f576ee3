using System;
using System.Text;

using NorlaRen.Server.Legacy;

namespace NorlaRen.Server.Example
{
    /// <summary>
    /// A game server's use of the library: start the module, register two players, poll their
    /// status updates, unregister them and stop.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            Log.SetOut(Console.Out);
            Log.Level = LogLevel.Debug;

            using (var server = new NorlaRenServer("Example server"))
            {
                byte[] alice = Encoding.ASCII.GetBytes("token-alice");
                byte[] bob = Encoding.ASCII.GetBytes("token-bob");
                server.RegisterUser(alice, "player-alice", "owner-alice", "Alice", PlayerRegisterFlags.PlayerRegisterFlagNone);
                server.RegisterUser(bob, "player-bob", "owner-bob", "Bob", PlayerRegisterFlags.PlayerRegisterFlagNone);

                server.HandleUserUpdates(update => Console.WriteLine(
                    $"Update: status {update.Status}, player {update.Client.PlayerGuid}, " +
                    $"message '{update.Message}', kick needed {update.RequiresKick}"));

                server.UnregisterUser(alice);
                server.UnregisterUser(bob);
            }
        }
    }
}
