/*
 * Checks that legacy Cerberus calls reach the native module with every value intact, by reading
 * the last message that the module writes to the Log.
 */
using NorlaRen.Server.Cerberus;
using NorlaRen.Server.Legacy.Cerberus;
using Xunit;

namespace NorlaRen.Server.Tests
{
    public class CerberusTests : ServerTest
    {
        [Fact]
        public void TakeDamageArrivesWithEachValueInItsPlace()
        {
            Server.Cerberus.LogPlayerTakeDamage("victim-guid", new Vector3(1, 2, 3), new Vector3(4, 5, 6),
                "attacker-guid", new Vector3(7, 8, 9), new Vector3(10, 11, 12), 13, 14, (PlayerTakeDamageFlags)15);

            // Each number from 1 to 15 is used once, so any two swapped arguments would show up in
            // this string.
            Assert.Equal("Test [Debug] LogPlayerTakeDamage: victim 'victim-guid', position (1, 2, 3), " +
                "view angles (4, 5, 6); attacker 'attacker-guid', position (7, 8, 9), view angles (10, 11, 12); " +
                "weapon 13, bone 14, flags 15", Logged[^1]);
        }

        [Fact]
        public void TickCombinesItsFlags()
        {
            Server.Cerberus.LogPlayerTick("player-guid", new Vector3(1.5f, 0, -2), new Vector3(0, 90, 0),
                PlayerTickFlags.PlayerTickCrouched | PlayerTickFlags.PlayerTickAirborne);

            // The OR of the two tick flags arrives as the single number 33.
            Assert.Equal("Test [Debug] LogPlayerTick: player 'player-guid', position (1.5, 0, -2), " +
                "view angles (0, 90, 0), flags 33", Logged[^1]);
        }
    }
}
