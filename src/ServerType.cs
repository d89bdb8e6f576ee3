namespace NorlaRen.Server
{
    /// <summary>
    /// The kind of backend server, which ServerTypeExtensions turns into a name.
    /// </summary>
    internal enum ServerType
    {
        Debug
    }

    /// <summary>
    /// The backend service that a server name is chosen for.
    /// </summary>
    internal enum BackendType
    {
        Cerberus,
        Client
    }
}
