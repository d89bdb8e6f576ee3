/*
 * Shows the library's calls in the order a game server makes them. Log output goes to the console
 * at Debug. Inside one NorlaRenServer's lifetime, two players are registered by token and their
 * queued updates are polled. A generated challenge is checked with an exact copy and with a
 * tampered copy. Three Scout reports are sent, a short round of Cerberus events is logged, and
 * both tokens are unregistered. The using block disposes the server at its end, so every call here
 * has to stay inside it.
 */
using System;
using System.Text;

using NorlaRen.Server.Cerberus;
using NorlaRen.Server.Legacy;
using NorlaRen.Server.Legacy.Cerberus;
using NorlaRen.Server.Scout;

namespace NorlaRen.Server.Example
{
    /// <summary>
    /// A game server's use of the library: start the module, register two players, poll their
    /// status updates, check a client challenge, send reports, log gameplay events, unregister the
    /// players and stop.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // Log is set up before the server is constructed so that messages from starting the
            // module reach the console as well.
            Log.SetOut(Console.Out);
            // Debug is the most verbose level of LogLevel, so no message from the module is
            // filtered out.
            Log.Level = LogLevel.Debug;

            using (var server = new NorlaRenServer("Example server"))
            {
                // The token bytes identify the client later: UnregisterUser below is given these
                // same arrays, and the tests show that matching goes by byte content.
                byte[] alice = Encoding.ASCII.GetBytes("token-alice");
                byte[] bob = Encoding.ASCII.GetBytes("token-bob");
                server.RegisterUser(alice, "player-alice", "owner-alice", "Alice", PlayerRegisterFlags.PlayerRegisterFlagNone);
                server.RegisterUser(bob, "player-bob", "owner-bob", "Bob", PlayerRegisterFlags.PlayerRegisterFlagNone);

                // Runs the handler once for each update queued by the two registrations above. The
                // tests show that a second poll right after returns nothing.
                server.HandleUserUpdates(update => Console.WriteLine(
                    $"Update: status {update.Status}, player {update.Client.PlayerGuid}, " +
                    $"message '{update.Message}', kick needed {update.RequiresKick}"));

                // The caller owns this 32-byte buffer, and GenerateChallenge fills it in place.
                var challenge = new byte[32];
                server.ClientAuth.GenerateChallenge(challenge);
                var wrong = (byte[])challenge.Clone();
                // XOR with 0xFF flips every bit of the first byte, so this response differs from
                // the challenge in exactly one byte. The tests expect VerifyChallenge to return
                // false for such a response.
                wrong[0] ^= 0xFF;
                // The correct response is a Clone, so a passing check rests on equal contents and
                // not on passing the same array twice.
                Console.WriteLine($"Challenge {Convert.ToHexString(challenge)}: echoed response " +
                    $"{server.ClientAuth.VerifyChallenge(challenge, (byte[])challenge.Clone())}, " +
                    $"wrong response {server.ClientAuth.VerifyChallenge(challenge, wrong)}");

                // The report category enums declare no members, so each category is a plain number
                // cast in and passed on as uint.
                server.Scout.SendPlayerReport("player-bob", "player-alice", (PlayerReportCategory)1, "Shoots through walls");
                server.Scout.SendKickReport("player-bob", "Kicked for speed hacking", (KickReasonCategory)2);
                server.Scout.SendInvalidPlayerStateReport("player-bob", (InvalidPlayerStateReportCategory)3, "Health above maximum");

                var position = new Vector3(10, 0, 5);
                var viewAngles = new Vector3(0, 90, 0);
                // These are the legacy ICerberus calls, which name players by GUID string and need
                // no client mapping.
                server.Cerberus.LogGameRoundStart("Harbour");
                server.Cerberus.LogPlayerTick("player-alice", position, viewAngles,
                    PlayerTickFlags.PlayerTickCrouched | PlayerTickFlags.PlayerTickAirborne);
                server.Cerberus.LogPlayerUseWeapon("player-alice", position, viewAngles, 4);
                // The victim's GUID, position and view angles come first, then the attacker's,
                // then weapon 4, hit bone 1 and flags 0.
                server.Cerberus.LogPlayerTakeDamage("player-bob", new Vector3(20, 0, 5), new Vector3(0, 270, 0),
                    "player-alice", position, viewAngles, 4, 1, (PlayerTakeDamageFlags)0);
                server.Cerberus.LogPlayerDespawn("player-bob");

                server.UnregisterUser(alice);
                server.UnregisterUser(bob);
            }
        }
    }
}
