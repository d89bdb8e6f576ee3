/*
 * Presents report sending as an object over the static NativeScout handle. Constructing a Scout
 * creates the shared handle if it is missing, and each send is forwarded unchanged. Dispose
 * destroys the handle for every Scout at once.
 */
namespace NorlaRen.Server.Scout
{
    public sealed class Scout : System.IDisposable
    {
        public Scout()
        {
            NativeScout.Initialize();
        }

        /// <summary>
        /// After Dispose, sends from any Scout are skipped until a new Scout is constructed.
        /// </summary>
        public void Dispose()
        {
            NativeScout.Unload();
        }

        public void SendPlayerReport(string ReportedPlayerGUID, string ReportingPlayerGUID, PlayerReportCategory ReportCategory, string ReportDescription)
        {
            NativeScout.SendPlayerReport(ReportedPlayerGUID, ReportingPlayerGUID, ReportCategory, ReportDescription);
        }

        public void SendKickReport(string KickPlayerGUID, string KickDescription, KickReasonCategory KickCategoryID)
        {
            NativeScout.SendKickReport(KickPlayerGUID, KickDescription, KickCategoryID);
        }

        public void SendInvalidPlayerStateReport(string PlayerGUID, InvalidPlayerStateReportCategory ReportCategory, string Report)
        {
            NativeScout.SendInvalidPlayerStateReport(PlayerGUID, ReportCategory, Report);
        }
    }
}
