namespace NorlaRen.Server.Legacy
{
    /// <summary>
    /// Passed to the native module as a number when a client is registered.
    /// </summary>
    public enum PlayerRegisterFlags
    {
        PlayerRegisterFlagNone = 0
    }
}
