/*
 * Checks that challenges are generated and verified correctly. After ClientAuth is disposed,
 * verification must fail and generation must leave the buffer untouched.
 */
using System.Linq;

using Xunit;

namespace NorlaRen.Server.Tests
{
    public class ClientAuthTests : ServerTest
    {
        [Fact]
        public void ChallengePassesOnlyWhenEchoedAndNotAfterDispose()
        {
            var challenge = new byte[32];
            var next = new byte[32];
            Server.ClientAuth.GenerateChallenge(challenge);
            Server.ClientAuth.GenerateChallenge(next);

            Assert.Contains(challenge, b => b != 0);
            // Two challenges in a row must differ, so a fixed or repeated challenge fails here.
            Assert.NotEqual(challenge, next);
            Assert.True(Server.ClientAuth.VerifyChallenge(challenge, challenge.ToArray()));
            var changed = challenge.ToArray();
            // Flipping only the lowest bit of the last byte is enough to fail verification.
            changed[31] ^= 1;
            Assert.False(Server.ClientAuth.VerifyChallenge(challenge, changed));

            Server.ClientAuth.Dispose();

            Assert.False(Server.ClientAuth.VerifyChallenge(challenge, challenge.ToArray()));
            var untouched = new byte[32];
            Server.ClientAuth.GenerateChallenge(untouched);
            // After Dispose the buffer must still equal a fresh 32-byte array.
            Assert.Equal(new byte[32], untouched);
        }
    }
}
