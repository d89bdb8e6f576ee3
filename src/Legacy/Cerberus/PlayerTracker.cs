/*
 * Passes each legacy ICerberus event straight to NativeCerberus with the GUID strings and values
 * unchanged, doing no lookup or validation of its own.
 */
using System;

using NorlaRen.Server.Cerberus;

namespace NorlaRen.Server.Legacy.Cerberus
{
    /// <summary>
    /// Forwards each event to NativeCerberus. The native instance is set through a static call, so
    /// constructing another PlayerTracker retargets every existing one as well.
    /// </summary>
    internal sealed class PlayerTracker : ICerberus
    {
        /// <summary>
        /// The pointer is not stored in this object; only NativeCerberus keeps it.
        /// </summary>
        internal PlayerTracker(IntPtr NativeInstance)
        {
            NativeCerberus.SetInstance(NativeInstance);
        }

        public void LogGameRoundStart(string MapName)
        {
            NativeCerberus.LogGameRoundStart(MapName);
        }

        public void LogPlayerDespawn(string PlayerGUID)
        {
            // Nothing here checks that the GUID was ever registered, so events for unknown players
            // still reach the native module.
            NativeCerberus.LogPlayerDespawn(PlayerGUID);
        }

        public void LogPlayerTick(string PlayerGUID, Vector3 PlayerPosition, Vector3 PlayerViewAngles, PlayerTickFlags Flags)
        {
            NativeCerberus.LogPlayerTick(PlayerGUID, PlayerPosition, PlayerViewAngles, Flags);
        }

        public void LogPlayerUseWeapon(string PlayerGUID, Vector3 PlayerPosition, Vector3 PlayerViewAngles, int WeaponID)
        {
            NativeCerberus.LogPlayerUseWeapon(PlayerGUID, PlayerPosition, PlayerViewAngles, WeaponID);
        }

        public void LogPlayerTakeDamage(string VictimPlayerGUID,
            Vector3 VictimPlayerPosition, Vector3 VictimPlayerViewAngles, string AttackerPlayerGUID,
            Vector3 AttackerPlayerPosition, Vector3 AttackerPlayerViewAngles,
            int WeaponID, int HitBoneID, PlayerTakeDamageFlags Flags)
        {
            // The arguments keep the interface's order. CerberusTests checks that each value
            // arrives in its place by giving every argument a distinct number.
            NativeCerberus.LogPlayerTakeDamage(VictimPlayerGUID, VictimPlayerPosition, VictimPlayerViewAngles,
                AttackerPlayerGUID, AttackerPlayerPosition, AttackerPlayerViewAngles, WeaponID, HitBoneID, Flags);
        }
    }
}
