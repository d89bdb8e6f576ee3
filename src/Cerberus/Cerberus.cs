using System;
using System.Diagnostics;
using NorlaRen.Server.Hydra;

namespace NorlaRen.Server.Cerberus
{
    [DebuggerDisplay("{X} {Y} {Z}")]
    public struct Vector3
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    /// <summary>
    /// Each value is a separate bit so states can be combined, e.g. crouched and airborne together
    /// is 1 | 32 = 33.
    /// </summary>
    public enum PlayerTickFlags
    {
        PlayerTickNone             = 0,
        PlayerTickCrouched         = 1,
        PlayerTickProned           = 2,
        PlayerTickMounted          = 4,
        PlayerTickDormant          = 8,
        PlayerTickSwimming         = 16,
        PlayerTickAirborne         = 32,
        PlayerTickClimbingLadder   = 64
    }
    
    public struct PlayerTick
    {
        public Vector3 Position;
        public Vector3 ViewAngles;
        public int Health;
        public PlayerTickFlags TickFlags;
    }

    public struct PlayerUseWeapon
    {
        public Vector3 Position;
        public Vector3 ViewAngles;
        public int FieldOfView;
        public int WeaponID;
    }

    public struct PlayerTakeDamage
    {
        public Vector3 VictimPosition;
        public Vector3 VictimViewAngles;
        public Vector3 AttackerPosition;
        public Vector3 AttackerViewAngles;
        public int AttackerFieldOfView;
        public int WeaponID;
        public int HitBoneID;
        public int DamageTaken;
    }

    /// <summary>
    /// TClient must be IEquatable because each client is used as a lookup key to find its native
    /// handle.
    /// </summary>
    public interface ICerberus<TClient> where TClient : IEquatable<TClient>
    {
        void BeginFrame();

        void EndFrame();

        void LogGameRoundStart(string MapName);

        void LogGameRoundEnd(int WinningTeamID);

        void LogPlayerSpawn(TClient Player, int TeamID, int CharacterID);

        void LogPlayerDespawn(TClient Player);

        void LogPlayerKill(TClient ClientVictim, TClient ClientKiller);

        void LogPlayerRevive(TClient PlayerRevived, TClient PlayerReviving);

        void LogPlayerTick(TClient Player, PlayerTick EventParams);

        void LogPlayerUseWeapon(TClient Player, PlayerUseWeapon EventParams);

        void LogPlayerTakeDamage(TClient PlayerVictim, TClient PlayerAttacker, PlayerTakeDamage EventParams);
    }

    internal sealed class Cerberus<TClient> : ICerberus<TClient> where TClient : IEquatable<TClient>
    {
        private readonly NorlaRenServer<TClient> EACServer;

        internal Cerberus(IntPtr NativeInstance, NorlaRenServer<TClient> EACServer)
        {
            // The native instance is set through a static call, so constructing another Cerberus
            // retargets every existing one as well.
            NativeCerberus.SetInstance(NativeInstance);
            this.EACServer = EACServer;
        }

        public void BeginFrame()
        {
            NativeCerberus.BeginFrame();
        }

        public void EndFrame()
        {
            NativeCerberus.EndFrame();
        }

        public void LogGameRoundStart(string MapName)
        {
            NativeCerberus.LogGameRoundStart(MapName);
        }

        public void LogGameRoundEnd(int WinningTeamID)
        {
            NativeCerberus.LogGameRoundEnd(WinningTeamID);
        }

        public void LogPlayerSpawn(TClient Player, int TeamID, int CharacterID)
        {
            // A player absent from the server's client map is skipped without error, so events for
            // unmapped or already removed clients never reach the native side.
            if (EACServer.MapClientToInternalObject.TryGetValue(Player, out IntPtr InternalClient)) 
            {
                NativeCerberus.LogPlayerSpawn(InternalClient, TeamID, CharacterID);
            }
        }

        public void LogPlayerDespawn(TClient Player)
        {
            if (EACServer.MapClientToInternalObject.TryGetValue(Player, out IntPtr InternalClient))
            {
                NativeCerberus.LogPlayerDespawn(InternalClient);
            }
        }

        public void LogPlayerKill(TClient PlayerVictim, TClient PlayerAttacker)
        {
            // Both players must resolve to native handles; if either is missing, the kill is
            // dropped rather than reported with one side unknown.
            if (EACServer.MapClientToInternalObject.TryGetValue(PlayerVictim, out IntPtr InternalVictim) 
             && EACServer.MapClientToInternalObject.TryGetValue(PlayerAttacker, out IntPtr InternalAttacker))
            {
                NativeCerberus.LogPlayerKill(InternalVictim, InternalAttacker);
            }
        }

        public void LogPlayerRevive(TClient PlayerRevived, TClient PlayerReviving)
        {
            if (EACServer.MapClientToInternalObject.TryGetValue(PlayerRevived, out IntPtr InternalRevived)
             && EACServer.MapClientToInternalObject.TryGetValue(PlayerReviving, out IntPtr InternalReviving))
            {
                NativeCerberus.LogPlayerRevive(InternalRevived, InternalReviving);
            }
        }

        /// <summary>
        /// Tick data is copied by value into the call; a dropped lookup means that tick is simply
        /// not recorded.
        /// </summary>
        public void LogPlayerTick(TClient Player, PlayerTick EventParams)
        {
            if (EACServer.MapClientToInternalObject.TryGetValue(Player, out IntPtr InternalClient))
            {
                NativeCerberus.LogPlayerTick(InternalClient, EventParams);
            }
        }

        public void LogPlayerUseWeapon(TClient Player, PlayerUseWeapon EventParams)
        {
            if (EACServer.MapClientToInternalObject.TryGetValue(Player, out IntPtr InternalClient))
            {
                NativeCerberus.LogPlayerUseWeapon(InternalClient, EventParams);
            }
        }

        public void LogPlayerTakeDamage(TClient PlayerVictim, TClient PlayerAttacker, PlayerTakeDamage EventParams)
        {
            // Damage, like kills and revives, needs both victim and attacker mapped before
            // anything is forwarded.
            if (EACServer.MapClientToInternalObject.TryGetValue(PlayerVictim, out IntPtr InternalVictim) 
             && EACServer.MapClientToInternalObject.TryGetValue(PlayerAttacker, out IntPtr InternalAttacker))
            {
                NativeCerberus.LogPlayerTakeDamage(InternalVictim, InternalAttacker, EventParams);
            }
        }

        /// <summary>
        /// Replaces the native instance used by all calls made through NativeCerberus, not only
        /// this object's.
        /// </summary>
        internal void SetNativeInstance(IntPtr NativeInstance)
        {
            NativeCerberus.SetInstance(NativeInstance);
        }
    }
}
