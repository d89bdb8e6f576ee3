/*
 * Keeps one process-wide native client-auth handle and routes challenge calls to the eac_server
 * library through it. Initialize creates and initializes the handle only if none exists, and
 * Dispose destroys and clears it. The challenge calls act only while a handle is present. A
 * challenge request made before Initialize or after Dispose does nothing, and a verification made
 * then returns false.
 */
using System;
using System.Runtime.InteropServices;

namespace NorlaRen.Server.ClientAuth
{
    internal static class NativeClientAuth
    {
        private const string DllFileName = "eac_server";

        private static readonly string InterfaceVersion = "ClientAuthInterfaceV001";

        private static IntPtr Instance = IntPtr.Zero;

        public static void Initialize()
        {
            if (Instance == IntPtr.Zero)
            {
                Instance = dotCreateClientAuth(InterfaceVersion);
                // If creation returns a null handle, native initialization is skipped and Instance
                // stays zero, so a later Initialize tries again.
                if (Instance != IntPtr.Zero)
                {
                    dotInitialize(Instance);
                }
            }
        }
        public static void Dispose()
        {
            if (Instance != IntPtr.Zero)
            {
                dotDestroy(Instance);

                // Clearing the handle after destroying it stops later calls from reaching the
                // freed handle and lets Initialize create a new one.
                Instance = IntPtr.Zero;
            }
        }

        public static void GenerateChallenge(byte[] ChallengeBuffer)
        {
            if (Instance != IntPtr.Zero)
            {
                dotGenerateChallenge(Instance, ChallengeBuffer);
            }
        }

        public static bool ServerVerifyChallenge(byte[] ServerChallenge, byte[] ClientResponse)
        {
            // With no handle the result is false, so an uninitialized module rejects every client
            // response.
            return (Instance != IntPtr.Zero) && dotVerifyChallenge(Instance, ServerChallenge, ClientResponse);
        }

        [DllImport(DllFileName, EntryPoint = "CreateClientAuth")]
        private static extern IntPtr dotCreateClientAuth([MarshalAs(UnmanagedType.LPStr)] string InterfaceVersion);

        [DllImport(DllFileName, EntryPoint = "ClientAuth_Initialize")]
        private static extern void dotInitialize(IntPtr Instance);

        [DllImport(DllFileName, EntryPoint = "ClientAuth_Destroy")]
        private static extern void dotDestroy(IntPtr Instance);

        [DllImport(DllFileName, EntryPoint = "ClientAuth_ServerGenerateChallenge")]
        private static extern void dotGenerateChallenge(IntPtr Instance, [MarshalAs(UnmanagedType.LPArray)] byte[] ChallengeBuffer);

        [DllImport(DllFileName, EntryPoint = "ClientAuth_ServerVerifyChallenge")]
        private static extern bool dotVerifyChallenge(IntPtr Instance,
            [MarshalAs(UnmanagedType.LPArray)] byte[] ServerChallenge,
            [MarshalAs(UnmanagedType.LPArray)] byte[] ClientResponse);
    }
}
