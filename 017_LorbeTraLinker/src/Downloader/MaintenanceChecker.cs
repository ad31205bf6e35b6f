/*
 * Asks the server whether maintenance is in effect for the given user and support IDs, and reports
 * a summary and a reason.
 */
using System;

namespace LorbeTraLinker.Downloader
{
    public class MaintenanceChecker : BaseDownloader
    {
        #region ARGS

        public static readonly string ARGS_PARAM_MAINTENANCE = "/maintenance";
        public static readonly string ARGS_PARAM_MAINTENANCE_S = "/m";

        #endregion
        public MaintenanceChecker(CommandLineArgsManager argsmanager) : base(argsmanager)
        {
        }

        public bool Execute(out string summary, out string reason)
        {
            summary = null;
            reason = null;
            // The IDs are copied into locals because SwitchGeneralUSID takes them by ref, which a
            // property can't be. The check and the call then use the possibly replaced values.
            string userId = UserID;
            string supportId = SupportID;
            LorbeTra.Utils.AuthAndGetBuyApps.SwitchGeneralUSID(ref userId, ref supportId);
            if (!IsUserSupportID(userId, supportId, out summary))
            {
                return false;
            }

            try
            {
                LorbeTra.Command.MaintenanceCommand command = new LorbeTra.Command.MaintenanceCommand();
                return command.IsMaintenance(userId, supportId, IsDevmode, out summary, out reason, false);
            }
            catch (Exception ex)
            {
                // An exception becomes false, with its message as the summary.
                summary = ex.Message;
                return false;
            }
        }
    }
}
