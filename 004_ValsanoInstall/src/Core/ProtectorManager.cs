/*
 * Tracks a protection key through a ProtectorStatus value and keeps the last online authentication
 * result in AuthState. SetProtectorConnectedStatus reads the key's user ID and moves to Connected
 * only when an ID comes back. GetIdRecognition then compares that ID with UserSetting.UserID, runs
 * the online validation, and moves to Recognition on success. Status changes only through
 * SetProtectorStatus.
 */
using Valsano.Install.Dss.DLLImport;
using LorbeTra.Common.Library;
using System;

namespace Valsano.Install.Core
{
    public class ProtectorManager
    {
        /// <summary>
        /// Each Is… property tests one exact value, so once Status reaches Recognition,
        /// IsProtectorConnected reports false.
        /// </summary>
        public enum ProtectorStatus
        {
            Init,
            DriverInstalled,
            Connected,
            Recognition
        }

        public string ProtectorUserId { get; set; }

        public ProtectorManager()
        {
            Status = ProtectorStatus.Init;
        }

        public ProtectorStatus Status { get; private set; }

        public bool IsRecognition
        {
            get
            {
                return Status == ProtectorStatus.Recognition;
            }
        }

        public bool IsProtectorConnected
        {
            get
            {
                return Status == ProtectorStatus.Connected;
            }
        }

        public void SetProtectorConnectedStatus()
        {
            // An empty or null ID returns early, leaving Status unchanged at its previous value.
            ProtectorUserId = KsUtils.GetUserID(false);
            if (string.IsNullOrEmpty(ProtectorUserId))
            {
                return;
            }

            SetProtectorStatus(ProtectorStatus.Connected);
        }

        public Valsano.Install.Utils.DssUtils.AuthAndGetBuyApps.AuthState AuthState { get; private set; }

        public bool IsAuthSuccess
        {
            get
            {
                return AuthState == Valsano.Install.Utils.DssUtils.AuthAndGetBuyApps.AuthState.Success;
            }
        }

        public bool GetIdRecognition(bool isoffline)
        {
            // Offline returns true without touching AuthState or Status, so IsAuthSuccess keeps
            // whatever value it had before.
            if (isoffline)
            {
                return true;
            }
            // Set to Fail first so that the early mismatch return below leaves IsAuthSuccess
            // false.
            AuthState = Valsano.Install.Utils.DssUtils.AuthAndGetBuyApps.AuthState.Fail;

            // When a key is connected, its user ID must match the configured one before any online
            // check. Otherwise the result is false with AuthState Fail.
            if (IsProtectorConnected && !UserSetting.UserID.Equals(ProtectorUserId))
            {
                return false;
            }

            AuthState = Utils.DssUtils.AuthAndGetBuyApps.ValidateAndSetUserSupportID(Valsano.Install.Model.ApplicationConsts.ApplicationName, UserSetting.UserID, UserSetting.SupportID, false);
            bool rsl = (AuthState == Utils.DssUtils.AuthAndGetBuyApps.AuthState.Success);
            if (rsl)
            {
                SetProtectorStatus(ProtectorStatus.Recognition);
            }
            return rsl;
        }
        public void SetProtectorStatus(ProtectorStatus status)
        {
            Status = status;
        }
    }
}
