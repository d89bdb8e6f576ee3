using NorlaRen.Server.Legacy;
using Xunit;

namespace NorlaRen.Server.Tests
{
    public class LogTests : ServerTest
    {
        [Fact]
        public void ModuleMessagesReachTheWriterUpToLogLevel()
        {
            Server.RegisterUser(Token("token-a"), "player-a");

            Assert.Equal("Test [Debug] RegisterClient: player 'player-a', owner '', name '', flags 0, status 0", Logged[^1]);

            Logged.Clear();
            Log.Level = LogLevel.Warning;
            Server.RegisterUser(Token("token-b"), "player-b");

            Assert.Empty(Logged);
        }
    }
}
