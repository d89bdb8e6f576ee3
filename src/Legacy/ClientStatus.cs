namespace NorlaRen.Server.Legacy
{
    /// <summary>
    /// A field of the native EAC_CLIENTUPDATE, so the numbers match the native module's.
    /// </summary>
    public enum ClientStatus
    {
        ClientAuthenticatedLocal,
        ClientAuthenticatedRemote,
        ClientBanned
    }
}
