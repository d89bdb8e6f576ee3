/*
 * Owns the process-wide native game server handle. Initialize or InitializeWithGameID creates it
 * and registers the managed log callback, and the handle lasts until Unload. Clients are
 * registered and unregistered by token. Their status changes are read back one at a time into the
 * fixed-layout EAC_CLIENTUPDATE struct. The same handle also yields the Cerberus handle used for
 * event logging.
 */
using System;
using System.Runtime.InteropServices;

namespace NorlaRen.Server.Legacy
{
    internal static class NativeModule
    {
        private const string DllFileName = "eac_server";

        /// <summary>
        /// Sequential layout with fixed-size inline arrays mirrors the native update record, so
        /// each SizeConst must match the native buffer size. CharSet.Ansi makes the Char arrays
        /// marshal as single-byte characters.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct EAC_CLIENTUPDATE
        {
            /// <summary>
            /// This is the number of meaningful bytes at the start of Token. Callers copy only that
            /// many bytes out of the 1024-byte array.
            /// </summary>
            public UInt32 SizeOfToken;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
            public Byte[] Token;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public Char[] PlayerGUID;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public Char[] OwnerGUID;
            public ClientStatus Status;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
            public Char[] Message;
            /// <summary>
            /// Milliseconds since the Unix epoch. NorlaRenServer reads 0 as no expiry.
            /// </summary>
            public Int64 TimeBanExpires;
        };

        public delegate void LogEventHandler(LogLevel LogLevel, [MarshalAs(UnmanagedType.LPStr)] string Message);

        private static readonly string InterfaceVersion = "GameServerInterfaceV005";

        private static IntPtr Instance = IntPtr.Zero;

        /// <summary>
        /// The delegate is held in a static field so it stays reachable while native code may still
        /// call it. A temporary delegate could be collected by the garbage collector in the
        /// meantime.
        /// </summary>
        private static readonly LogEventHandler onLogEvent = OnLogEvent;

        public static bool Initialize(ServerConfiguration config)
        {
            if (Instance == IntPtr.Zero)
            {
                Instance = dotCreateGameServer(InterfaceVersion);
                // The register timeout is fixed at 20 here, and only ServerName is read from
                // config.
                if (!dotInitialize(Instance, 20, config.ServerName))
                {
                    // On failure the new handle is destroyed and cleared, so a later call can try
                    // again.
                    Unload();
                    return false;
                }
                // Native code is told to send messages from Debug level, and OnLogEvent then
                // filters each message against Log.Level.
                dotSetLogCallback(Instance, onLogEvent, LogLevel.Debug);
            }

            return Instance != IntPtr.Zero;
        }

        public static bool InitializeWithGameID(int GameID, ServerConfiguration config)
        {
            // A GameID of zero or less skips creation, so in that case the result is true only if
            // a handle already exists.
            if (GameID > 0)
            {
                if (Instance == IntPtr.Zero)
                {
                    Instance = dotCreateGameServer(InterfaceVersion);
                    if (!dotInitializeWithGameID(Instance, (UInt32)GameID, 20, config.ServerName))
                    {
                        Unload();
                        return false;
                    }
                    dotSetLogCallback(Instance, onLogEvent, LogLevel.Debug);
                }
            }

            return Instance != IntPtr.Zero;
        }

        public static void Unload()
        {
            if (Instance != IntPtr.Zero)
            {
                dotDestroy(Instance);

                Instance = IntPtr.Zero;
            }
        }

        public static void RegisterClient(byte[] Token, string PlayerGUID, string OwnerGUID, string PlayerName, PlayerRegisterFlags Flags)
        {
            // The token length is read from the array itself, so a null token throws before the
            // native call is made.
            dotRegisterClient(Instance, Token, (UInt32)Token.Length, PlayerGUID, OwnerGUID, PlayerName, (UInt32)Flags);
        }

        public static void UnregisterClient(byte[] Token)
        {
            dotUnregisterClient(Instance, Token, (UInt32)Token.Length);
        }

        public static bool GetNextClientUpdate(out EAC_CLIENTUPDATE Msg)
        {
            Msg = new EAC_CLIENTUPDATE();
            // Callers poll this until it returns false. Each call starts from a new zeroed struct,
            // which the native side fills.
            return dotGetNextClientUpdate(Instance, ref Msg);
        }

        public static IntPtr Cerberus()
        {
            return dotCerberus(Instance);
        }

        public static void SetEACServer(string EACServerName)
        {
            dotSetEACServer(Instance, EACServerName);
        }

        public static int GetGameID()
        {
            // Returns 0 when no handle exists. The native unsigned ID is cast to int, so values
            // above int.MaxValue become negative.
            return (Instance != IntPtr.Zero ? (int)dotGetGameID(Instance) : 0);
        }

        private static void OnLogEvent(LogLevel LogLevel, [MarshalAs(UnmanagedType.LPStr)] string Message)
        {
            // This is the same condition Log.WriteLine applies again before it writes.
            if (Log.Level >= LogLevel)
            {
                Log.WriteLine(LogLevel, Message);
            }
        }

        [DllImport(DllFileName, EntryPoint = "CreateGameServer")]
        private static extern IntPtr dotCreateGameServer([MarshalAs(UnmanagedType.LPStr)] string InterfaceVersion);

        [DllImport(DllFileName, EntryPoint = "GameServerLegacy_Initialize")]
        private static extern bool dotInitialize(IntPtr Instance, uint RegisterTimeout,
            [MarshalAs(UnmanagedType.LPStr)] string ServerName);

        [DllImport(DllFileName, EntryPoint = "GameServerLegacy_InitializeWithGameID")]
        private static extern bool dotInitializeWithGameID(IntPtr Instance, uint GameID, uint RegisterTimeout,
            [MarshalAs(UnmanagedType.LPStr)] string ServerName);

        [DllImport(DllFileName, EntryPoint = "GameServerLegacy_Destroy")]
        private static extern void dotDestroy(IntPtr Instance);

        [DllImport(DllFileName, EntryPoint = "GameServerLegacy_RegisterClient")]
        private static extern void dotRegisterClient(IntPtr Instance, byte[] Token, uint SizeOfToken,
            [MarshalAs(UnmanagedType.LPStr)] string PlayerGUID,
            [MarshalAs(UnmanagedType.LPStr)] string OwnerGUID,
            [MarshalAs(UnmanagedType.LPStr)] string PlayerName,
            uint Flags);

        [DllImport(DllFileName, EntryPoint = "GameServerLegacy_UnregisterClient")]
        private static extern void dotUnregisterClient(IntPtr Instance, byte[] Token, uint SizeOfToken);

        [DllImport(DllFileName, EntryPoint = "GameServerLegacy_GetNextClientUpdate")]
        private static extern bool dotGetNextClientUpdate(IntPtr Instance, ref EAC_CLIENTUPDATE Msg);

        [DllImport(DllFileName, EntryPoint = "GameServerLegacy_SetLogCallback")]
        private static extern void dotSetLogCallback(IntPtr Instance, LogEventHandler LogCallback, LogLevel LogLevel);

        [DllImport(DllFileName, EntryPoint = "GameServerLegacy_Cerberus")]
        private static extern IntPtr dotCerberus(IntPtr Instance);

        [DllImport(DllFileName, EntryPoint = "GameServerLegacy_SetEACServer")]
        private static extern void dotSetEACServer(IntPtr Instance,
            [MarshalAs(UnmanagedType.LPStr)] string EACServerName);

        [DllImport(DllFileName, EntryPoint = "GameServerLegacy_GetGameID")]
        private static extern uint dotGetGameID(IntPtr Instance);
    }
}
