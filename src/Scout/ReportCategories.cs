namespace NorlaRen.Server.Scout
{
    /// <summary>
    /// The category of a player report. The caller passes the number that it means; it travels
    /// to the native module as uint.
    /// </summary>
    public enum PlayerReportCategory : uint
    {
    }

    /// <summary>
    /// The category of a kick report, passed on as uint.
    /// </summary>
    public enum KickReasonCategory : uint
    {
    }

    /// <summary>
    /// The category of an invalid player state report, passed on as uint.
    /// </summary>
    public enum InvalidPlayerStateReportCategory : uint
    {
    }
}
