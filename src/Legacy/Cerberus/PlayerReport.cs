namespace NorlaRen.Server.Legacy.Cerberus
{
    /// <summary>
    /// Describes the structure of a report filed by a player
    /// against another player on the game server.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Reported = {ReportedPlayerGUID}, Reporting = {ReportingPlayerGUID}, Category = {ReportCategoryID}, Description = {ReportDescription}")]
    public struct PlayerReport
    {
        /// <summary>
        /// A default report leaves all three strings null and the category zero; assigning one
        /// copies every field.
        /// </summary>
        public string ReportedPlayerGUID;
        public string ReportingPlayerGUID;
        public int    ReportCategoryID;
        public string ReportDescription;
    }
}
