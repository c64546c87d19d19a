/*
 * Carries one sync notification: whether the sync is full or single, which stage it reports
 * (start, process or finish), and an untyped attached object that receivers must cast themselves.
 * The string constants name the folders and the left and right section keys.
 */
using System;
using System.Security.Permissions;

namespace DrariFen.EvriMex
{
    [Serializable]
    [PermissionSetAttribute(SecurityAction.LinkDemand, Name = "FullTrust")]
    [PermissionSet(SecurityAction.InheritanceDemand, Name = "FullTrust")]
    public class FileCopySyncInfo
    {
        public const string ROOT_FOLDER = "_Gartelix";
        public const string RECYCLE_BIN = "RecycleBin";
        public const string PRODUCT_FOLDER = "AutoSync";

        public const string LEFT_SECTION = "LeftSection";
        public const string RIGHT_SECTION = "RightSection";
        public const string LEFT_FOLDER = "LeftFolder";
        public const string RIGHT_FOLDER = "RightFolder";
        public const string LEFT_DRIVE_TYPE = "LeftDriveType";
        public const string RIGHT_DRIVE_TYPE = "RightDriveType";

        public enum FCS_SyncTypes { Full, Single }
        public enum FCS_EventTypes { Start, Process, Finish }

        private FCS_SyncTypes mSyncType;
        public FCS_SyncTypes SyncType
        {
            get { return mSyncType; }
        }

        private FCS_EventTypes mEventType;
        public FCS_EventTypes EventType
        {
            get { return mEventType; }
        }

        private object mObject;
        /// <summary>
        /// Returns the object exactly as passed to the constructor, with no type check, so it may
        /// be null.
        /// </summary>
        public  object GetAttachObject()
        {
            return mObject;
        }

        /// <summary>
        /// The fields are set only here and have no setters, so an event's type and stage cannot
        /// change after it is created.
        /// </summary>
        public FileCopySyncInfo(FCS_SyncTypes syncType, FCS_EventTypes eventType, object obj)
        {
            mSyncType = syncType;
            mEventType = eventType;
            mObject = obj;
        }
    }
}
