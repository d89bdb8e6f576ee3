namespace NorlaRen.Server.Legacy.Cerberus
{
    /// <summary>
    /// Flags of a damage event. The caller passes the number that it means; it travels to the
    /// native module as uint.
    /// </summary>
    public enum PlayerTakeDamageFlags : uint
    {
    }
}
