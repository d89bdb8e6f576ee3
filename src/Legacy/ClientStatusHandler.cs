namespace NorlaRen.Server.Legacy
{
    /// <summary>
    /// Called by HandleUserUpdates with each pending client status update.
    /// </summary>
    public delegate void ClientStatusHandler(ClientStatusUpdate clientStatusUpdate);
}
