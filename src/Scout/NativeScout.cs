/*
 * Keeps one process-wide native Scout handle and sends player, kick and invalid-state reports
 * through it. Initialize creates and initializes the handle if none exists, and Unload destroys
 * and clears it. While no handle is present, every send is skipped without an error. Category
 * enums are cast to uint to match the native parameters.
 */
using System;
using System.Runtime.InteropServices;

namespace NorlaRen.Server.Scout
{
    internal static class NativeScout
    {
        private const string DllFileName = "eac_server";

        private static readonly string InterfaceVersion = "ScoutInterfaceV002";

        /// <summary>
        /// This handle is shared by every Scout object, since all of them call into this static
        /// class.
        /// </summary>
        private static IntPtr Instance = IntPtr.Zero;

        public static void Initialize()
        {
            if (Instance == IntPtr.Zero)
            {
                Instance = dotCreateScout(InterfaceVersion);
                // A null handle from creation leaves Instance at zero, so sends stay disabled and
                // a later Initialize can try again.
                if (Instance != IntPtr.Zero)
                {
                    dotInitialize(Instance);
                }
            }
        }

        public static void Unload()
        {
            if (Instance != IntPtr.Zero)
            {
                dotDestroy(Instance);

                // The handle is cleared after it is destroyed, so later sends are skipped instead
                // of reaching a freed handle.
                Instance = IntPtr.Zero;
            }
        }

        public static void SendPlayerReport(string ReportedPlayerGUID, string ReportingPlayerGUID, PlayerReportCategory ReportCategory, string ReportDescription)
        {
            // Without a handle the report is dropped, and the caller gets no sign that it was not
            // sent.
            if (Instance != IntPtr.Zero)
            {
                // The reported player comes before the reporting player. Swapping these two
                // strings would still compile, because both are strings.
                dotSendPlayerReport(Instance, ReportedPlayerGUID, ReportingPlayerGUID, (uint)ReportCategory, ReportDescription);
            }
        }

        public static void SendKickReport(string KickPlayerGUID, string KickDescription, KickReasonCategory KickCategoryID)
        {
            if (Instance != IntPtr.Zero)
            {
                // Here the description comes before the category, unlike the order in the player
                // report.
                dotSendKickReport(Instance, KickPlayerGUID, KickDescription, (uint)KickCategoryID);
            }
        }

        public static void SendInvalidPlayerStateReport(string PlayerGUID, InvalidPlayerStateReportCategory ReportCategory, string Report)
        {
            if (Instance != IntPtr.Zero)
            {
                dotSendInvalidPlayerStateReport(Instance, PlayerGUID, (uint)ReportCategory, Report);
            }
        }

        [DllImport(DllFileName, EntryPoint = "CreateScout")]
        private static extern IntPtr dotCreateScout([MarshalAs(UnmanagedType.LPStr)] string InterfaceVersion);

        [DllImport(DllFileName, EntryPoint = "Scout_Initialize")]
        private static extern void dotInitialize(IntPtr Instance);

        [DllImport(DllFileName, EntryPoint = "Scout_Destroy")]
        private static extern void dotDestroy(IntPtr Instance);

        [DllImport(DllFileName, EntryPoint = "Scout_SendPlayerReport")]
        private static extern void dotSendPlayerReport(
            IntPtr Instance,
            [MarshalAs(UnmanagedType.LPStr)] string ReportedPlayerGUID,
            [MarshalAs(UnmanagedType.LPStr)] string ReportingPlayerGUID,
            uint ReportCategoryID,
            [MarshalAs(UnmanagedType.LPStr)] string ReportDescription);

        [DllImport(DllFileName, EntryPoint = "Scout_SendKickReport")]
        private static extern void dotSendKickReport(
            IntPtr Instance,
            [MarshalAs(UnmanagedType.LPStr)] string KickPlayerGUID,
            [MarshalAs(UnmanagedType.LPStr)] string KickDescription,
            uint KickCategoryID);
        
        [DllImport(DllFileName, EntryPoint = "Scout_SendInvalidPlayerStateReport")]
        private static extern void dotSendInvalidPlayerStateReport(
            IntPtr Instance, 
            [MarshalAs(UnmanagedType.LPStr)] string PlayerGUID, 
            uint InvalidPlayerStateCategory,
            [MarshalAs(UnmanagedType.LPStr)] string Report);
    }
}
