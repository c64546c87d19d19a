using System;
using System.Configuration;
using Microsoft.Win32;

namespace DrariFen.Utility
{
    /// <summary>
    /// Per-plan values kept in the user's registry, under
    /// HKCU\&lt;Gartelix.RegistryBase&gt;\&lt;PrimaryEmail&gt;\Plans\&lt;plan id&gt;: how many new files the last
    /// poll found (FilesDownloaded) and whether the plan is paused (PauseStatus, 0 = running).
    /// </summary>
    public sealed class SharePlanRegistryInfo
    {
        public static readonly SharePlanRegistryInfo Instance = new SharePlanRegistryInfo();

        private string mPlanRegistryBase;

        private SharePlanRegistryInfo()
        {
            UpdatePlanRegistryBase();
        }

        /// <summary>
        /// Follows the signed-in user: call it again once PrimaryEmail changes.
        /// </summary>
        public void UpdatePlanRegistryBase()
        {
            mPlanRegistryBase = string.Format("{0}\\{1}\\Plans", ConfigurationManager.AppSettings["Gartelix.RegistryBase"], ConfigManager.Instance.PrimaryEmail);
        }

        public int GetFilesDownloaded(string planId)
        {
            return Convert.ToInt32(GetValue(planId, "FilesDownloaded", 0));
        }

        public void SetFilesDownloaded(int count, string planId)
        {
            SetValue(planId, "FilesDownloaded", count);
        }

        /// <summary>
        /// "True" when the plan is paused, else "False".
        /// </summary>
        public string GetPlanPauseStatus(string planId)
        {
            return (Convert.ToInt32(GetValue(planId, "PauseStatus", 0)) != 0).ToString();
        }

        public void SetPlanPauseStatus(int pauseStatus, string planId)
        {
            SetValue(planId, "PauseStatus", pauseStatus);
        }

        /// <summary>
        /// Forgets the plan's values (the plan was deleted).
        /// </summary>
        public void DeletePlanRegistryInfo(string planId)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(mPlanRegistryBase, true))
            {
                if (key != null)
                    key.DeleteSubKeyTree(planId, false);
            }
        }

        private object GetValue(string planId, string name, object defaultValue)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(mPlanRegistryBase + "\\" + planId))
            {
                return key == null ? defaultValue : key.GetValue(name, defaultValue);
            }
        }

        private void SetValue(string planId, string name, int value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(mPlanRegistryBase + "\\" + planId))
            {
                key.SetValue(name, value, RegistryValueKind.DWord);
            }
        }
    }
}
