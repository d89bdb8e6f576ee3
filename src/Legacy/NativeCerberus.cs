/*
 * Forwards gameplay events to the eac_server library through a handle that is supplied from
 * outside rather than created here. Each method splits Vector3 values into separate X, Y and Z
 * floats and casts IDs and flag enums to unsigned 32-bit values to match the native signatures.
 * SetInstance has to run before any logging call, because none of these methods checks the handle.
 */
using System;
using System.Runtime.InteropServices;

using NorlaRen.Server.Cerberus;
using NorlaRen.Server.Legacy.Cerberus;

namespace NorlaRen.Server.Legacy
{
    internal static class NativeCerberus
    {
        private const string DllFileName = "eac_server";

        /// <summary>
        /// Starts as a zero handle. No method in this class creates or destroys it, so its lifetime
        /// belongs to whoever supplies it.
        /// </summary>
        private static IntPtr Instance = IntPtr.Zero;

        /// <summary>
        /// Replaces the stored handle without releasing the previous one.
        /// </summary>
        public static void SetInstance(IntPtr CerberusInstance)
        {
            Instance = CerberusInstance;
        }

        public static void LogPlayerDespawn(string PlayerGUID)
        {
            dotLogPlayerDespawn(Instance, PlayerGUID);
        }

        public static void LogPlayerTakeDamage(string VictimPlayerGUID,
            Vector3 VictimPlayerPosition, Vector3 VictimPlayerViewAngles, string AttackerPlayerGUID,
            Vector3 AttackerPlayerPosition, Vector3 AttackerPlayerViewAngles,
            int WeaponID, int HitBoneID, PlayerTakeDamageFlags Flags)
        {
            // The arguments go in this order: victim GUID, victim position and victim view angles,
            // then the same three for the attacker, then weapon, bone and flags. The extern
            // declaration must keep exactly this order. In an unchecked context the int casts turn
            // negative values into large unsigned ones, so -1 becomes 4294967295.
            dotLogPlayerTakeDamage(Instance, VictimPlayerGUID,
                VictimPlayerPosition.X, VictimPlayerPosition.Y, VictimPlayerPosition.Z,
                VictimPlayerViewAngles.X, VictimPlayerViewAngles.Y, VictimPlayerViewAngles.Z,
                AttackerPlayerGUID, AttackerPlayerPosition.X, AttackerPlayerPosition.Y,
                AttackerPlayerPosition.Z, AttackerPlayerViewAngles.X, AttackerPlayerViewAngles.Y,
                AttackerPlayerViewAngles.Z, (UInt32)WeaponID, (UInt32)HitBoneID, (UInt32)Flags);
        }

        public static void LogPlayerUseWeapon(string PlayerGUID,
            Vector3 PlayerPosition, Vector3 PlayerViewAngles, int WeaponID)
        {
            dotLogPlayerUseWeapon(Instance, PlayerGUID, PlayerPosition.X, PlayerPosition.Y,
                PlayerPosition.Z, PlayerViewAngles.X, PlayerViewAngles.Y, PlayerViewAngles.Z,
                (UInt32)WeaponID);
        }

        public static void LogPlayerTick(string PlayerGUID,
            Vector3 PlayerPosition, Vector3 PlayerViewAngles, PlayerTickFlags Flags)
        {
            // Flags are passed as their raw enum value, so combined flag bits reach the native
            // side unchanged.
            dotLogPlayerTick(Instance, PlayerGUID, PlayerPosition.X, PlayerPosition.Y,
                PlayerPosition.Z, PlayerViewAngles.X, PlayerViewAngles.Y,
                PlayerViewAngles.Z, (UInt32)Flags);
        }

        public static void LogGameRoundStart(string MapName)
        {
            dotLogGameRoundStart(Instance, MapName);
        }

        /// <summary>
        /// This call targets the Cerberus handle. It is separate from the game server call of the
        /// same name in NativeModule.
        /// </summary>
        public static void SetEACServer(string EACServerName)
        {
            dotSetEACServer(Instance, EACServerName);
        }

        /// <summary>
        /// All imports below marshal GUIDs and names as ANSI strings, so text is converted to the
        /// system code page on the way out.
        /// </summary>
        [DllImport(DllFileName, EntryPoint = "CerberusLegacy_LogPlayerDespawn")]
        private static extern void dotLogPlayerDespawn(IntPtr Instance,
            [MarshalAs(UnmanagedType.LPStr)] string PlayerGUID);

        [DllImport(DllFileName, EntryPoint = "CerberusLegacy_LogPlayerTakeDamage")]
        private static extern void dotLogPlayerTakeDamage(IntPtr Instance,
            [MarshalAs(UnmanagedType.LPStr)] string VictimPlayerGUID,
            float VictimPositionX, float VictimPositionY, float VictimPositionZ,
            float VictimViewAnglesX, float VictimViewAnglesY, float VictimViewAnglesZ,
            [MarshalAs(UnmanagedType.LPStr)] string AttackerPlayerGUID,
            float AttackerPlayerPositionX, float AttackerPlayerPositionY, float AttackerPlayerPositionZ,
            float AttackerPlayerViewAnglesX, float AttackerPlayerViewAnglesY, float AttackerPlayerViewAnglesZ,
            uint WeaponID, uint HitBoneID, uint Flags);

        [DllImport(DllFileName, EntryPoint = "CerberusLegacy_LogPlayerUseWeapon")]
        private static extern void dotLogPlayerUseWeapon(IntPtr Instance,
            [MarshalAs(UnmanagedType.LPStr)] string PlayerGUID,
            float PlayerPositionX, float PlayerPositionY, float PlayerPositionZ,
            float PlayerViewAnglesX, float PlayerViewAnglesY, float PlayerViewAnglesZ,
            uint WeaponID);

        [DllImport(DllFileName, EntryPoint = "CerberusLegacy_LogPlayerTick")]
        private static extern void dotLogPlayerTick(IntPtr Instance,
            [MarshalAs(UnmanagedType.LPStr)] string PlayerGUID,
            float PlayerPositionX, float PlayerPositionY, float PlayerPositionZ,
            float PlayerViewAnglesX, float PlayerViewAnglesY, float PlayerViewAnglesZ,
            uint Flags);

        [DllImport(DllFileName, EntryPoint = "CerberusLegacy_LogGameRoundStart")]
        private static extern void dotLogGameRoundStart(IntPtr Instance,
            [MarshalAs(UnmanagedType.LPStr)] string MapName);

        [DllImport(DllFileName, EntryPoint = "CerberusLegacy_SetEACServer")]
        private static extern void dotSetEACServer(IntPtr Instance,
            [MarshalAs(UnmanagedType.LPStr)] string EACServerName);
    }
}
