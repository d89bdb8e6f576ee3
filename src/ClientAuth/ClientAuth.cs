/*
 * Wraps the static native challenge-response module in a disposable object. Constructing it
 * creates the shared native handle if none exists, and the two challenge calls forward to that
 * handle. Dispose destroys the handle for every holder at once.
 */
namespace NorlaRen.Server.ClientAuth
{
    public sealed class ClientAuth : System.IDisposable
    {
        public ClientAuth()
        {
            NativeClientAuth.Initialize();
        }

        public void Dispose()
        {
            NativeClientAuth.Dispose();
        }

        public void GenerateChallenge(byte[] ChallengeBuffer)
        {
            NativeClientAuth.GenerateChallenge(ChallengeBuffer);
        }

        public bool VerifyChallenge(byte[] ServerChallenge, byte[] ClientResponse)
        {
            return NativeClientAuth.ServerVerifyChallenge(ServerChallenge, ClientResponse);
        }
    }
}
