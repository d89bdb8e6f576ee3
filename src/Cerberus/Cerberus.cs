/*
 * Declares plain value types describing player state, weapon use and damage, plus a generic
 * interface whose methods take a client handle of type TClient and, where needed, one of these
 * structs. Callers fill a struct and pass it by value alongside the client it concerns.
 */
using System;
using System.Diagnostics;

namespace NorlaRen.Server.Cerberus
{
    /// <summary>
    /// The debugger shows the three components separated by spaces, for example "1 2 3".
    /// </summary>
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
    /// Values are distinct powers of two, so states can be OR-ed together, e.g. Crouched | Airborne
    /// = 33; without a Flags attribute, ToString prints such a combination as "33".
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
    
    /// <summary>
    /// Being a struct, each argument passed to LogPlayerTick is a copy.
    /// </summary>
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
    /// The constraint lets implementations compare client handles through
    /// IEquatable&lt;TClient&gt;.Equals.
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
}
