/*
 * Checks that module messages pass through Log only up to Log.Level. It also checks that a bad
 * TimestampFormat surfaces as a FormatException from the constructor and leaves Log working on
 * another thread.
 */
using System;
using System.Threading;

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

            // The two-argument RegisterUser sends an empty owner, an empty name and flags 0.
            Assert.Equal("Test [Debug] RegisterClient: player 'player-a', owner '', name '', flags 0, status 0", Logged[^1]);

            Logged.Clear();
            // Warning is below Debug, so the module's Debug message for the next registration is
            // dropped.
            Log.Level = LogLevel.Warning;
            Server.RegisterUser(Token("token-b"), "player-b");

            Assert.Empty(Logged);
        }

        [Fact]
        public void InvalidTimestampFormatThrowsAndLeavesLogUsableOnOtherThreads()
        {
            // The fixture's server is disposed first, so only the server built below is involved.
            Server.Dispose();
            Log.Level = LogLevel.Error;
            Log.TimestampFormat = "%";

            var failure = Record.Exception(() => new NorlaRenServer(""));
            // Log is reset before the assertions, so a failing assertion cannot leave a broken
            // format for later tests.
            Log.TimestampFormat = null;
            Log.Level = LogLevel.Debug;

            Assert.IsType<FormatException>(failure);
            var other = new Thread(() => new NorlaRenServer("Other thread").Dispose()) { IsBackground = true };
            other.Start();

            // The Join timeout turns a hang on the other thread into a test failure.
            Assert.True(other.Join(TimeSpan.FromSeconds(5)));
            Assert.Equal("Test [Debug] Destroy: server 'Other thread'", Logged[^1]);
        }
    }
}
