/*
 * Runs verification passes for backup and sync jobs and routes the files they report into per-job
 * handling. DoVerify starts a VerifyJobCommand or a SyncCommand for each provider instance that
 * still needs verification and records it in mVerifyCommands by instance id. DoVerifyDirectory
 * starts VerifyFolderCommands, which are kept in mDirectoryVerifyCommands. The commands report
 * back through the three Notify handlers. These handlers feed file events into ProcessMatches or
 * RestoreMatches, forward progress to the job's sink, clear NeedsVerification when a command
 * completes, and drop finished commands from their map. Stop, Dispose and CancelProviderVerify
 * cancel commands that are still running.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections;
using System.Runtime.Remoting;
using System.Security.Principal;
using System.Security.Permissions ;
using DrariFen.EvriMex;
using DrariFen.EvriMex.MessageQueue;
using DrariFen.EvriMex.Providers;
using DrariFen.EvriMex.DataAccess;
using DrariFen.Utility;

using DrariFen.BMU.BusinessLogic;

namespace DrariFen.BMU
{
	/// <summary>
	/// Summary description for BMUEngineController.
	/// </summary>
	[PermissionSet( SecurityAction.LinkDemand, Name="FullTrust")]
	[PermissionSet( SecurityAction.InheritanceDemand, Name="FullTrust")]	
	public class BMUEngineController : DrariFen.EvriMex.EngineController
	{
		
		/// <summary>
		/// Holds the running verification command for each provider instance id, either a
		/// VerifyJobCommand or a SyncCommand depending on the job type. DoProviderVerify adds an
		/// entry only when none exists, so each provider has at most one. Entries leave when the
		/// command finishes or is cancelled. The synchronized wrapper covers single calls, but
		/// loops over Values lock SyncRoot because enumeration is not covered by it.
		/// </summary>
		private Hashtable mVerifyCommands		= Hashtable.Synchronized( new Hashtable() );
		/// <summary>
		/// Folder verification commands are keyed by the command's own GetHashCode, since they
		/// carry no job id; cmd_DirectoryNotify removes them with the same key.
		/// </summary>
		private Hashtable mDirectoryVerifyCommands	= Hashtable.Synchronized( new Hashtable() );
		
		/// <summary>
		/// Set only by Dispose(true); after that, the verify entry points throw
		/// ObjectDisposedException.
		/// </summary>
		private bool IsDisposed = false;
		
		public BMUEngineController() {}
		public BMUEngineController(string pathToConfig) : base(pathToConfig) {}

		public override void VerifyMessageSink( Guid providerInstanceId, bool bFullVerify )
		{
			if ( IsDisposed )
				throw new ObjectDisposedException( "BMUEngineController" );

			// Cancel any existing verify processes for the provider
			CancelProviderVerify( providerInstanceId );
			
			// Cancelling first removes the provider's entry from mVerifyCommands, which
			// DoProviderVerify would otherwise take as a verify already running and skip.
			base.VerifyMessageSink( providerInstanceId, bFullVerify );
		}
		
		public override void Start()
		{
			base.Start();
		}

		public override void Stop()
		{
			base.Stop();

			// Commands are cancelled but left in the maps; the Notify handlers remove a command
			// once it reports Done or Cancelled.
			lock ( mVerifyCommands.SyncRoot )
			{
				foreach( AsyncCommand cmd in mVerifyCommands.Values )
				{
					try
					{
						// Finished commands are skipped, and a failing Cancel is logged while the
						// loop goes on to the rest.
						if ( cmd != null && !cmd.Done )
						{
							DBG.INFO("BMUEngineController::Stop() - Cancelling Verify");
							cmd.Cancel();
						}
					}
					catch
					{ 
                        DBG.WARNING("BMUEngineController::Stop() - Got exception trying to cancel verify command: ");
					}
				}
			}

			lock ( mDirectoryVerifyCommands.SyncRoot )
			{
				foreach( AsyncCommand cmd in mDirectoryVerifyCommands.Values )
				{
					try
					{
						if ( cmd != null && !cmd.Done )
						{
							DBG.INFO("BMUEngineController::Stop() - Cancelling DirectoryVerify");
							cmd.Cancel();
						}
					}
					catch( Exception ex )
					{
						DBG.WARNING("BMUEngineController::Stop() - Got exception trying to cancel directory verify command: " + cmd.GetHashCode() + ": " + ex.ToString());
					}
				}
			}
		}
		
		protected override void ProcessMatches( RuleMatch[] matches, Message msg )
		{
			// With no matches the message is only logged. Otherwise each match goes to the
			// provider instance named by its JobId, and matches for instances that are not loaded
			// are logged and skipped.
			if ( matches.GetLength( 0 ) > 0 )
			{
				ProviderInstance instance = null;
				foreach( RuleMatch ruleMatch in matches )
				{
					instance = null;
					if ( ProviderInstances.ContainsKey( ruleMatch.JobId ) )
					{
						instance = (ProviderInstance) ProviderInstances[ruleMatch.JobId];
						
						// While a Sync job still needs verification, single-file events for it are
						// dropped; its SyncCommand's notifications queue a whole-job sync message
						// instead (see cmdSync_Notify).
						if ( instance.ProviderInfo.Type == "Sync" &&
							instance.NeedsVerification )
						{
							DBG.INFO("ProcessMatch0 - Skipping: " + msg.Path);
							continue;
						}
						
						this.HandleFile( instance, ruleMatch, msg );
					}
					else
					{
						DBG.INFO("BMUEngineController::ProcessMatches() - Requested instance was not loaded: " + ruleMatch.JobId);
					}
				}
			}
			else
			{
					DBG.INFO( "BMUEngineController::ProcessMatches() - " + msg.Path + " will not be backed up. It did not match any backup job rules or it was blacklisted." );
			}
		}
		
		protected override void RestoreMatches( RuleMatch[] matches, Message msg )
		{
			if ( matches.GetLength( 0 ) > 0 )
			{
				ProviderInstance instance = null;
				foreach( RuleMatch ruleMatch in matches )
				{
					instance = null;
					if ( ProviderInstances.ContainsKey( ruleMatch.JobId ) )
					{
						instance = (ProviderInstance) ProviderInstances[ruleMatch.JobId];
						
						if ( instance != null )
						{
							// Restore requests go straight to the provider's RestoreFileToManifest
							// rather than through HandleFile, with the provider passed as its own
							// first argument.
							DrariFen.EvriMex.Providers.IProvider provider = instance.Provider as DrariFen.EvriMex.Providers.IProvider;
							provider.RestoreFileToManifest( provider, msg );
						}
					}
					else
					{
						DBG.VERBOSE("BMUEngineController::ProcessMatches() - Requested instance was not loaded: " + ruleMatch.JobId);
					}
				}
			}
			else
			{
					DBG.VERBOSE( "BMUEngineController::ProcessMatches() - " + msg.Path + " will not be backed up. It did not match any backup job rules or it was blacklisted." );
			}
		}
		
		protected void DoProviderVerify( Guid providerId )
		{
			if ( IsDisposed )
				throw new ObjectDisposedException( "BMUEngineController" );
			
			// Only one verify runs per provider: while a command is recorded, this call does
			// nothing.
			if ( mVerifyCommands.ContainsKey( providerId ) )
				return;
			
			lock( this )
			{
				try
				{
					ProcessingRules rules = ProcessingRulesHelper.FilterByProviderID( ProcessingRulesManager.Instance.Rules, providerId.ToString(), true );
					ProviderInstance instance = (ProviderInstance)this.ProviderInstances[providerId];
					AsyncCommand cmd = null;
					// The job type picks the command and its handler. These four types get a
					// VerifyJobCommand that reports to cmd_Notify, and Sync gets a SyncCommand
					// built over the provider's rules that reports to cmdSync_Notify. Any other
					// type throws, and the catch below logs it, so nothing is stored or run.
					if ( instance.ProviderInfo.Type == "Backup" || instance.ProviderInfo.Type == "Photo Share" || instance.ProviderInfo.Type == "AutoShare" || instance.ProviderInfo.Type == "Connect")
					{
						cmd = new VerifyJobCommand( providerId );
						cmd.Notify += new ProgressEventHandler( cmd_Notify );
					}
					else if ( instance.ProviderInfo.Type == "Sync" )
					{
						cmd = new SyncCommand( instance, rules );
						((SyncCommand)cmd).ProviderId = providerId;
						cmd.Notify += new ProgressEventHandler( cmdSync_Notify );
					}
					else
					{
						throw new ApplicationException( );
					}
					
					// The command is recorded before Run so that notifications raised while it
					// runs find it; the handlers compare against this entry before removing it.
					mVerifyCommands[providerId] = cmd;
					
					DBG.INFO("BMUEngineController::DoProviderVerify() - Starting verify on " + instance.Name + ", ID = " + providerId);
					// Errors from an earlier pass are cleared, so the error list holds only what
					// this run reports, such as missing rule paths.
					instance.ClearErrorDB();
					cmd.Run();
				}
				catch( Exception ex )
				{
					DBG.ERROR("BMUEngineController::DoProviderVerify() - " + ex.ToString() );
				}
			}
		}
		
		public override void CancelProviderVerify( Guid providerId )
		{
			if ( IsDisposed )
				throw new ObjectDisposedException( "BMUEngineController" );
			
			//Cancel the his syncronization command
			base.CancelProviderVerify( providerId );
			
			// Cancel his verification command
			lock ( mVerifyCommands.SyncRoot )
			{
				
				if ( mVerifyCommands.ContainsKey( providerId ) )
				{
					AsyncCommand cmd = (AsyncCommand)mVerifyCommands[providerId];
					mVerifyCommands.Remove( providerId );
					DBG.INFO("BMUEngineController::CancelProviderVerify() - Cancelling Verify for " + providerId);
					cmd.Cancel();
				}
			}
		}
		
		protected override void DoVerify()
		{
			if ( IsDisposed )
				throw new ObjectDisposedException( "BMUEngineController" );
			
			base.DoVerify();
			// After the base pass, every loaded instance flagged NeedsVerification gets its own
			// provider verify. The flag is cleared only when that command completes without being
			// cancelled.
			foreach ( Guid providerInstanceId in ProviderInstances.Keys )
			{
				ProviderInstance instance = (ProviderInstance)ProviderInstances[providerInstanceId];
				if ( instance.NeedsVerification )
				{
					DoProviderVerify( providerInstanceId );
				}
			}
		}

		protected override void DoVerifyDirectory( string path, bool subFolders )
		{
			if ( IsDisposed )
				throw new ObjectDisposedException( "BMUEngineController" );

			// Always recursive
			Trace.Assert( subFolders );
			
			VerifyFolderCommand cmd = new VerifyFolderCommand( path );
			cmd.Notify += new ProgressEventHandler( cmd_DirectoryNotify );
			
			//Claim the id for the cmd and store it in our hashmap
			mDirectoryVerifyCommands[cmd.GetHashCode()] = cmd;
			
			DBG.VERBOSE("BMUEngineController::DoVerifyDirectory() - Starting verify on " + path );

			cmd.Run();
		}
		
		private void cmd_Notify( object sender, ProgressEventArgs args )
		{
			try
			{
				// The whole handler sits inside try/catch, so a failure while handling one event
				// is logged instead of reaching the command that raised it.
				VerifyJobCommand cmd = (VerifyJobCommand)sender;
				
				Trace.Assert( cmd != null );
				
				ProviderInstance instance = null;
				
				switch ( args.Type )
				{
						case ( (int)ProgressEventArgs.ProgressType.RulePathMissing ):
						{
							instance = null;
							if ( ProviderInstances.ContainsKey( cmd.JobId ) )
							{
								instance = (ProviderInstance) ProviderInstances[cmd.JobId];
								// Records the missing path against the job with error code 11 and
								// a DirectoryNotFoundException; a later RulePathRestored event
								// removes the entry by the same path string.
								instance.ErrorDBAdd( args.Message, 11, new System.IO.DirectoryNotFoundException() );
								DBG.WARNING("BMUEngineController::cmd_Notify() - Verify event = Rule Path Missing - Path does not exist or is not accessible - " + args.Message );
							}
							break;
						}

						case ( (int)ProgressEventArgs.ProgressType.RulePathRestored ):
						{
							instance = null;
							if ( ProviderInstances.ContainsKey( cmd.JobId ) )
							{
								instance = (ProviderInstance) ProviderInstances[cmd.JobId];
								instance.ErrorDBRemove( args.Message );
							}
							break;
						}
						
						case ( (int)ProgressEventArgs.ProgressType.File ):
						{
							Message msg = new Message( args );
							// args.Context carries the rule matches for this file, and the event
							// becomes a Message routed like any other matched file.
							ProcessMatches( (RuleMatch[]) args.Context, msg );
							break;
						}
						
						case ( (int)ProgressEventArgs.ProgressType.RestoreFile ):
						{
							Message msg = new Message( args );
							RestoreMatches( (RuleMatch[]) args.Context, msg );
							break;
						}
				}
				
				lock ( this )
				{
					// Every event, whatever its type, is forwarded to the job's sink. Hashtable's
					// indexer yields null for a missing key, so an id no longer in
					// ProviderInstances only skips forwarding.
					ProviderInstance backupProvider = (ProviderInstance) ProviderInstances[cmd.JobId];
					
					if ( backupProvider != null )
						backupProvider.Sink.NotifyProgress( args );
					
					if ( cmd.Done || cmd.Cancelled )
					{
						if ( cmd.Cancelled )
						{
							DBG.VERBOSE("BMUEngineController::cmd_Notify() - Verify Command cancelled: " + cmd.JobId );
						}
						else
						{
							DBG.INFO("BMUEngineController::cmd_Notify() - Verify Command completed: " + ( backupProvider != null ? backupProvider.Name : null ) + ", ID = " + cmd.JobId );
							
							if ( backupProvider != null )
								backupProvider.NeedsVerification = false;
							else
								DBG.ERROR("BMUEngineController::cmd_Notify() - Unable to find provider instance for " + cmd.JobId );
						}

						lock ( mVerifyCommands.SyncRoot )
						{
							if ( mVerifyCommands.ContainsKey( cmd.JobId ) )
							{
								VerifyJobCommand compareCmd = (VerifyJobCommand)mVerifyCommands[cmd.JobId];
								// The entry is removed only if it is still this command:
								// CancelProviderVerify removes an entry before cancelling, and a
								// newer command for the same provider may have taken its place.
								if ( compareCmd == cmd )
									mVerifyCommands.Remove( cmd.JobId );
							}
						}
					}
				}
			}
			catch( Exception ex )
			{
				DBG.ERROR("cmd_Notify: " + ex.ToString() );
			}
		}
		
		private void cmdSync_Notify( object sender, ProgressEventArgs args )
		{
			SyncCommand cmd = (SyncCommand)sender;
			
			Trace.Assert( cmd != null );
			
			lock ( this )
			{
				ProviderInstance instance = (ProviderInstance) ProviderInstances[cmd.ProviderId];
				
				if ( instance != null )
				{
					// Each notification, of any type, queues one synthetic message for the whole
					// job. It has no rule, size 0, a fresh MessageID, and a path built from the
					// scheme Sync and the path Sync/FullFile.
					Message msg = new Message();
					msg.Provider	= cmd.ProviderId;
					msg.Rule		= Guid.Empty;
					UriBuilder uri	= new UriBuilder();
					{
						uri.Scheme	= "Sync";
						uri.Host	= null;
						uri.Path	= "Sync/FullFile";
					}
					msg.Path		= uri.ToString();
					msg.MessageID	= Guid.NewGuid();
					msg.Name		= "Sync File";
					msg.AdditionalInfo = "updated";
					msg.Size		= 0;
					msg.Type		= Message.MessageTypes.Sync;
					
					instance.AddToPreInput_UploadQueue( msg, msg.Name );
				}
				
				if ( cmd.Done || cmd.Cancelled )
				{
					if ( cmd.Cancelled )
					{
						DBG.INFO("Verify Command cancelled: " + cmd.ProviderId );
					}
					else
					{
						DBG.INFO("Verify Command completed: " + cmd.ProviderId );
						
						if ( instance != null )
							instance.NeedsVerification = false;
						else
							DBG.ERROR("Unable to find provider instance for " + cmd.ProviderId );
					}
					
					if ( mVerifyCommands.ContainsKey( cmd.ProviderId ) )
					{
						SyncCommand compareCmd = (SyncCommand)mVerifyCommands[cmd.ProviderId];
						if ( compareCmd == cmd )
						{
							// The command's rules are disposed only together with its removal, so
							// they are released when this command is the one recorded.
							cmd.Rules.Dispose();
							mVerifyCommands.Remove( cmd.ProviderId );
						}
					}
				}
			}
		}
		
		private void cmd_DirectoryNotify( object sender, ProgressEventArgs args )
		{
			AsyncCommand cmd = (AsyncCommand)sender;
			
			Trace.Assert( cmd != null );
			
			// Only File events are acted on, building a message with just the path and the File
			// type; other events go straight to the completion check.
			if ( args.Type == (int)ProgressEventArgs.ProgressType.File )
			{
				Message msg = new Message();
				msg.Path = args.Message;
				msg.Type = Message.MessageTypes.File;
				ProcessMatches( (RuleMatch[]) args.Context, msg );
			}
			
			if ( cmd.Done || cmd.Cancelled )
			{
				if ( cmd.Cancelled )
				{
					DBG.INFO("BMUEngineController::cmd_DirectoryNotify() - Verify Directory Command cancelled: " + cmd.GetHashCode() );
				}
				else
				{
					DBG.VERBOSE("BMUEngineController::cmd_DirectoryNotify() - Verify Directory Command completed: " + cmd.GetHashCode() );
				}

				// Uses the same hash-code key that DoVerifyDirectory stored it under.
				if ( mDirectoryVerifyCommands.ContainsKey( cmd.GetHashCode() ) )
				{
					mDirectoryVerifyCommands.Remove( cmd.GetHashCode() );
				}
			}
		}
		
		protected override void Dispose( bool disposing )
		{
			// Runs once: after Dispose(true), the flag makes later calls do nothing. With
			// disposing false, this override does nothing at all, including not calling
			// base.Dispose.
			if ( !IsDisposed )
			{
				if ( disposing )
				{
					try
					{
						lock ( mVerifyCommands.SyncRoot )
						{
							foreach( AsyncCommand cmd in mVerifyCommands.Values )
							{
								try
								{
									if ( cmd != null && !cmd.Done )
									{
										DBG.INFO( "Cancelling VerifyJob" );
										cmd.Cancel();
									}
								}
								catch( Exception ex )
								{
									DBG.WARNING("BMUEngineController::Dispose() - Got exception trying to cancel verify command: " + cmd.GetHashCode() + ": " + ex.ToString( ) );
								}
							}
						}
						
						lock ( mDirectoryVerifyCommands.SyncRoot )
						{
							foreach( AsyncCommand cmd in mDirectoryVerifyCommands.Values )
							{
								try
								{
									if ( cmd != null && !cmd.Done )
									{
										DBG.INFO("BMUEngineController::Dispose() - Cancelling VerifyFolder");
										cmd.Cancel();
									}
								}
								catch( Exception ex )
								{
									DBG.WARNING("Got exception trying to cancel directory verify command: " + cmd.GetHashCode() + ": " + ex.ToString() );
								}
							}
						}

						// The flag is set before base.Dispose. base.Dispose runs in the finally
						// whether or not cancelling threw, and any failure there is logged rather
						// than rethrown.
						IsDisposed = true;
					}
					finally
					{
						try
						{
							base.Dispose( disposing );
						}
						catch ( Exception ex )
						{ DBG.ERROR( ex.ToString() ); }
					}
				}
			}
		}
	}
}
