/*
 * Checks NorlaRenServer's client lifecycle against the native module. Registrations come back in
 * order as one poll's worth of authenticated updates. Players banned through Stub_BanPlayer need a
 * kick and carry their expiry. A null player name throws before anything is queued. Unregistering
 * matches by token bytes. Dispose drops pending updates. A rejected server name makes construction
 * throw and still allows a later start.
 */
using System;
using System.Linq;

using NorlaRen.Server.Legacy;
using Xunit;

namespace NorlaRen.Server.Tests
{
    public class NorlaRenServerTests : ServerTest
    {
        [Fact]
        public void RegisteredPlayersComeBackAsAuthenticatedUpdates()
        {
            Server.RegisterUser(Token("token-a"), "player-a", "owner-a", "A", PlayerRegisterFlags.PlayerRegisterFlagNone);
            // The three-argument form leaves the name and flags to their defaults.
            Server.RegisterUser(Token("token-b"), "player-b", "owner-b");

            var updates = Poll();

            Assert.Equal(new[] { "player-a", "player-b" }, updates.Select(u => u.Client.PlayerGuid));
            Assert.Equal(new[] { "owner-a", "owner-b" }, updates.Select(u => u.Client.OwnerGuid));
            Assert.All(updates, u =>
            {
                Assert.Equal(ClientStatus.ClientAuthenticatedLocal, u.Status);
                Assert.False(u.RequiresKick);
                Assert.Equal(string.Empty, u.Message);
            });
            // Polling consumes the updates, so a second poll returns none.
            Assert.Empty(Poll());
        }

        [Fact]
        public void BannedPlayerNeedsKickAndCarriesItsExpiry()
        {
            // The expiry is given in milliseconds. The second call passes 0, which the later
            // assertion shows means no expiry.
            Stub_BanPlayer("banned-until-2026", 1767225600000);
            Stub_BanPlayer("banned-for-good", 0);
            Server.RegisterUser(Token("token-until"), "banned-until-2026");
            Server.RegisterUser(Token("token-for-good"), "banned-for-good");

            var updates = Poll();

            Assert.True(updates[0].RequiresKick);
            Assert.True(updates[0].IsBanned(out var expires));
            // The millisecond count comes back from IsBanned as a UTC DateTime.
            Assert.Equal(new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc), expires);
            Assert.NotEmpty(updates[0].Message);
            Assert.True(updates[1].IsBanned(out var never));
            // An expiry of 0 gives a null DateTime, meaning the ban has no end.
            Assert.Null(never);
        }

        [Fact]
        public void RegisterUserWithoutPlayerNameThrowsAndQueuesNothing()
        {
            Assert.Throws<ArgumentNullException>(() => Server.RegisterUser(
                Token("token-a"), "player-a", "owner-a", null, PlayerRegisterFlags.PlayerRegisterFlagNone));

            Assert.Empty(Poll());
        }

        [Fact]
        public void UnregisterUserForgetsThePlayerWithThoseTokenBytes()
        {
            Server.RegisterUser(Token("token-a"), "player-a");

            // Each call builds a new array with the same bytes, so the match goes by content. The
            // second call finds no client and logs that.
            Server.UnregisterUser(Token("token-a"));
            Server.UnregisterUser(Token("token-a"));

            Assert.Equal("Test [Debug] UnregisterClient: player 'player-a'", Logged[^2]);
            Assert.Equal("Test [Debug] UnregisterClient: no client with that token", Logged[^1]);
        }

        [Fact]
        public void DisposeStopsTheModuleWithItsPendingUpdates()
        {
            Server.RegisterUser(Token("token-a"), "player-a");

            Server.Dispose();

            // A server started after Dispose receives no update from the registration made before
            // it.
            using (var restarted = new NorlaRenServer("Restarted server"))
            {
                Assert.Empty(Poll(restarted));
            }
        }

        [Fact]
        public void StartFailsWhenTheModuleRejectsTheServerName()
        {
            Server.Dispose();

            // xUnit's Assert.Throws requires the exact type, so the rejection must be a plain
            // Exception and not a subclass.
            Assert.Throws<Exception>(() => new NorlaRenServer(""));

            // A failed start must not block the next one, which is shown by its Destroy message.
            new NorlaRenServer("Restarted server").Dispose();
            Assert.Equal("Test [Debug] Destroy: server 'Restarted server'", Logged[^1]);
        }
    }
}
