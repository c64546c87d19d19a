/*
 * Declares the engine controller: global and per-provider pause and resume, file imports,
 * verification, polling and reconcile requests, device events, and lookup of message sink
 * controllers by Guid. Its four events use the three delegate types declared just above it, and
 * GetStatus returns a StatusCode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.EvriMex.Providers;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Interop;

namespace DrariFen.EvriMex
{
	public delegate void EngineControllerStatusChangedHandler(object sender, EngineControllerStatusChangedEventArgs args);

	public delegate void MessageSinksChangedHandler(object sender, MessageSinksChangedEventArgs args);

    /// <summary>
    /// The activity is a GDriveActivities value, either OpenLocalFile or OpenRemoteFile.
    /// </summary>
    public delegate void NotifyGDriveActivityHandler(object sender, GDriveActivities activity);

	[CLSCompliant(false)]
	public interface IEngineController
	{
		event EngineControllerStatusChangedHandler	OnStatusChanged;
		event MessageSinksChangedHandler			OnMessageSinkAdded;
		event MessageSinksChangedHandler			OnMessageSinkDeleted;
         event NotifyGDriveActivityHandler OnNotifyGDriveActivity;

		void Pause();
		void Resume();
        /// <summary>
        /// The provider-scoped Pause takes a waitTime that Resume(Guid) has no counterpart for; the
        /// parameterless pair above acts without a provider ID.
        /// </summary>
        void Pause(Guid providerInstanceID, int waitTime);
		void Resume(Guid providerInstanceID);
		StatusCode GetStatus();
		IMessageQueue GetSourceQueue();
        void PerformFileImport(Guid providerInstanceID, string filePath);
        /// <summary>
        /// Imports come in three forms: a single path, a Dictionary of string pairs, or a List of
        /// paths.
        /// </summary>
        void PerformFilesImport(Guid providerInstanceID, Dictionary<string, string> files);
        void PerformFilesImport(Guid providerInstanceID, List<string> files);
		void DeleteMessageSink(Guid messageSinkId);
		void ConfigMessageSink(Guid messageSinkId);
        void VerifyDirectory(string path, bool subFolders);
        void VerifyMessageSink(Guid providerInstanceID, bool bFullVerify);
        void RssPollingRequest(Guid providerInstanceID);
        void DiskReconcileRequest(Guid providerInstanceID);
        void RssPollingEnabled(Guid providerInstanceID, bool enabled);
		void VerifyAllMessageSinks();
		void HandleDeviceEvent(DeviceEventArgs args);
        void EnableWatcher(Guid providerInstanceId, bool bEnable);

		void PostponeVerify();
		void CancelProviderVerify(Guid providerId);


		IMessageSinkController [] EnumMessageSinkControllers();

        IMessageSinkController GetMessageSinkControllerById(Guid messageSinkId);

        //Drag and Drop
        void DragAndDrop(Guid providerInstanceId, ArrayList messages);

        void UpdateIngoreList(bool bAdd, string file);
        void UpdateImportedFile(bool bAdd, string file, string type);

        /// <summary>
        /// StatusCode is a Flags enum, so a status may carry extended bits. For example, Idle |
        /// Warning is 0x102, and masking it with BaseStatus (0x7f) gives 0x2, which is Idle,
        /// whereas a plain equality test against Idle fails.
        /// </summary>
        void ChangeEngineStatus(StatusCode newStatus);
	}
}
