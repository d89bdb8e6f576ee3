/*
 * Forwards gameplay events about game-defined client objects to NativeCerberus, turning each
 * TClient into its native pointer through the owning server's MapClientToInternalObject. A player
 * missing from that map makes the call do nothing, without an exception. Events that name two
 * players need both of them mapped. Round and frame calls skip the lookup and go straight through.
 * The native instance is held statically by NativeCerberus, so the constructor and
 * SetNativeInstance retarget every caller of NativeCerberus at once.
 */
using System;
using NorlaRen.Server.Hydra;

namespace NorlaRen.Server.Cerberus
{
    internal sealed class Cerberus<TClient> : ICerberus<TClient> where TClient : IEquatable<TClient>
    {
        /// <summary>
        /// Kept only to reach the server's client map at each call. This class neither adds nor
        /// removes entries.
        /// </summary>
        private readonly NorlaRenServer<TClient> EACServer;

        /// <summary>
        /// SetInstance is static: constructing a second Cerberus replaces the target of the first
        /// one as well.
        /// </summary>
        internal Cerberus(IntPtr NativeInstance, NorlaRenServer<TClient> EACServer)
        {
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
            // An unregistered or already removed player is skipped silently, so a game that logs
            // events for unknown clients gets no error.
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
            // The && short-circuits: when the victim is not found, the attacker is not looked up,
            // and nothing is sent unless both are mapped.
            if (EACServer.MapClientToInternalObject.TryGetValue(PlayerVictim, out IntPtr InternalVictim) 
             && EACServer.MapClientToInternalObject.TryGetValue(PlayerAttacker, out IntPtr InternalAttacker))
            {
                NativeCerberus.LogPlayerKill(InternalVictim, InternalAttacker);
            }
        }

        public void LogPlayerRevive(TClient PlayerRevived, TClient PlayerReviving)
        {
            // Same rule as LogPlayerKill: both players must be mapped, or the revive is dropped.
            if (EACServer.MapClientToInternalObject.TryGetValue(PlayerRevived, out IntPtr InternalRevived)
             && EACServer.MapClientToInternalObject.TryGetValue(PlayerReviving, out IntPtr InternalReviving))
            {
                NativeCerberus.LogPlayerRevive(InternalRevived, InternalReviving);
            }
        }

        /// <summary>
        /// EventParams is passed through unchanged; only the player is translated.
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
            if (EACServer.MapClientToInternalObject.TryGetValue(PlayerVictim, out IntPtr InternalVictim) 
             && EACServer.MapClientToInternalObject.TryGetValue(PlayerAttacker, out IntPtr InternalAttacker))
            {
                // The victim's pointer comes first and the attacker's second, matching the order
                // of the parameters.
                NativeCerberus.LogPlayerTakeDamage(InternalVictim, InternalAttacker, EventParams);
            }
        }

        /// <summary>
        /// Calls the same static setter as the constructor, so it affects every instance that
        /// shares NativeCerberus.
        /// </summary>
        internal void SetNativeInstance(IntPtr NativeInstance)
        {
            NativeCerberus.SetInstance(NativeInstance);
        }
    }
}
