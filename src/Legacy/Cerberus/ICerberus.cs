/*
 * Declares the legacy gameplay-event calls, which identify players by GUID string rather than by
 * client object, so an implementation needs no client lookup.
 */
using NorlaRen.Server.Cerberus;

namespace NorlaRen.Server.Legacy.Cerberus
{
    /// <summary>
    /// Gameplay events for the native Cerberus module, with players named by their GUIDs.
    /// </summary>
    public interface ICerberus
    {
        void LogGameRoundStart(string MapName);

        void LogPlayerDespawn(string PlayerGUID);

        void LogPlayerTick(string PlayerGUID, Vector3 PlayerPosition, Vector3 PlayerViewAngles, PlayerTickFlags Flags);

        void LogPlayerUseWeapon(string PlayerGUID, Vector3 PlayerPosition, Vector3 PlayerViewAngles, int WeaponID);

        /// <summary>
        /// The victim's GUID, position and view angles come first, then the attacker's, then the
        /// weapon, the hit bone and the flags.
        /// </summary>
        void LogPlayerTakeDamage(string VictimPlayerGUID,
            Vector3 VictimPlayerPosition, Vector3 VictimPlayerViewAngles, string AttackerPlayerGUID,
            Vector3 AttackerPlayerPosition, Vector3 AttackerPlayerViewAngles,
            int WeaponID, int HitBoneID, PlayerTakeDamageFlags Flags);
    }
}
