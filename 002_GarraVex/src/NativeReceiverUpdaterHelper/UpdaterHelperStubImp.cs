/*
 * Drives an update check from the plugin info window by one of two routes, chosen in
 * CheckForUpdatesUtil. For a previous admin install, CheckForUpdates sends a TriggerUpdate JSON
 * line over a named pipe to the updater service and reads one reply line, yielding the reply's
 * exit code or int.MaxValue. Otherwise the updater binaries are copied to a temporary folder and
 * the updater executable is started from there. Failures inside the update methods are written
 * with WriteUILog rather than thrown. NativeUpdaterHelperStub only forwards its calls, while
 * AutoUpdateHelper calls the native declarations directly.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using System.Xaml;
using System.Linq;
using System.IO;
using System.IO.Pipes;
using UpdaterServiceUtility;
using UpdaterServiceUtility.Models;

/// <summary>
/// Defines an implementation class of INativeUpdaterHelperStub.
/// </summary>
namespace NativeReceiverUpdaterHelper
{
    /// <summary>
    /// Defines an implementation class of INativeUpdaterHelperStub.
    /// </summary>
    public class NativeUpdaterHelperStub : INativeUpdaterHelperStub
    {
        /// <summary>
        /// Get Autoupdate policy owner
        /// </summary>
        public AUTOUPADTE_POLICY_OWNER GetAutoUpdatePolicyOwner()
        {
            return NativeUpdaterHelper.GetAutoUpdatePolicyOwner();
        }

        /// <summary>
        /// Check if previous admin installation or normal installation
        /// </summary>
        public bool IsPreviousAdminInstall()
        {
            return NativeUpdaterHelper.IsPreviousAdminInstall();
        }

        /// <summary>
        /// Copy native plugin's Auto update binaries to temp
        /// </summary>
        public int CopyAUBinariesToTempLoc(StringBuilder tempLocPath)
        {
            return NativeUpdaterHelper.CopyAUBinariesToTempLoc(tempLocPath);
        }
    }
    public class AutoUpdateHelper : IAutoUpdateHelper
    {
        /// <summary>
        /// Method to be called from utility for AU
        /// </summary>
        public void CheckForUpdatesUtil()
        {
            // First, determine whether previous installation was admin or non-admin.
            if (NativeUpdaterHelper.IsPreviousAdminInstall())
            {
                // The status this returns is not used here; its outcome shows only in the UI log.
                CheckForUpdates();
            }
            else
            {
                // copy Auto update related files to temp location for non-admin 
                StringBuilder tempLocPath = new StringBuilder("", 260);
                // The native call writes the folder it copied the updater files to into
                // tempLocPath, up to the builder's capacity, and returns 0 on success. After a
                // failed copy the updater is not started.
                int copyResult = NativeUpdaterHelper.CopyAUBinariesToTempLoc(tempLocPath);
                if (copyResult == 0)
                {
                    // tempLocPath.ToString() holds the folder the native call wrote, which becomes
                    // the directory of the started executable.
                    AdminCheckForUpdates(tempLocPath.ToString());
                }
                else
                {
                    NativeUpdaterHelper.WriteUILog($"Error occured while copying updater binaries to temp location {copyResult}");
                }
            }
        }
        /// <summary>
        /// Method to be called from plugin for triggering AU from Updater Exe.
        /// </summary>
        public uint CheckForUpdates()
        {
            try
            {
                var triggerUpdateMessage = new UpdateMessage() { MessageType = MessageType.TriggerUpdate };
                
                //Serialize trigger update message
                string serializedUpdateMessage = JsonConvert.SerializeObject(triggerUpdateMessage);

                // Connect to the CWA Updater service and send trigger update message.
                return CommunicateWithUpdaterService(serializedUpdateMessage);
            }
            catch (Exception ex)
            {
                NativeUpdaterHelper.WriteUILog($"Error occurred while triggering update validation and installation {ex}");
                // The int constant converts implicitly to uint, giving 2147483647 as the failure
                // status.
                return int.MaxValue;
            }
        }

        public void AdminCheckForUpdates(string tempLocPath)
        {
            try
            {
                System.Diagnostics.Process process = new System.Diagnostics.Process();
                process.StartInfo.FileName = Path.Combine(tempLocPath, "ObrotroReceiverUpdater.exe");
                process.StartInfo.Arguments = " fromsystray";
                process.StartInfo.UseShellExecute = true;

                NativeUpdaterHelper.WriteUILog("Starting Updater with cmdLineArgs:  fromsystray");
                // Start returns without waiting for the updater, and its exit code is not tracked
                // here.
                process.Start();
            }
            catch (Exception ex)
            {
                NativeUpdaterHelper.WriteUILog($"Error occured while starting updater process {ex}");
            }
        }

        private uint CommunicateWithUpdaterService(string serializedUpdateMessage)
        {
            NamedPipeClientStream client = null;
            try
            {
                // "." is the local machine, and the name must match the pipe the updater service
                // listens on. InOut lets the request and the reply travel on one connection.
                client = new NamedPipeClientStream(".", "UpdaterServicePipe-800fad42-1d0f-4f66-8e18-8a0938cdc721", PipeDirection.InOut);
                // Waits up to 5000 ms for the service. If none answers, a TimeoutException reaches
                // the catch below and yields int.MaxValue.
                client.Connect(5000);
                // Set after Connect, because changing ReadMode on an unconnected pipe throws
                // InvalidOperationException.
                client.ReadMode = PipeTransmissionMode.Message;

                NativeUpdaterHelper.WriteUILog("connecting to pipe: UpdaterServicePipe-800fad42-1d0f-4f66-8e18-8a0938cdc721");
                // Both wrappers share the pipe and are not disposed on their own; disposing client
                // in the finally closes the underlying handle.
                StreamWriter writer = new StreamWriter(client);
                StreamReader reader = new StreamReader(client);

                // The exchange is line based, with one JSON message per line in each direction.
                writer.WriteLine(serializedUpdateMessage);
                // Without this flush the message could stay in the writer's buffer, and the
                // ReadLine that follows would wait for a reply to a request never sent.
                writer.Flush();
                NativeUpdaterHelper.WriteUILog("Message sent to pipe - UpdaterServicePipe-800fad42-1d0f-4f66-8e18-8a0938cdc721: " + serializedUpdateMessage);
                return IsUpdateInstallationTriggered(reader, writer);
            }
            catch (Exception ex)
            {
                NativeUpdaterHelper.WriteUILog($"Communication with updater service failed: {ex}");
                NativeUpdaterHelper.WriteUILog($"Make sure CWA Updater Service is up and running.");
                return int.MaxValue;
            }
            finally
            {
                // client is still null if its constructor threw, hence the null-conditional call.
                client?.Dispose();
                NativeUpdaterHelper.WriteUILog("Named pipe client resources disposed off successfully.");
            }
        }

        private uint IsUpdateInstallationTriggered(StreamReader reader, StreamWriter writer)
        {
            // Stays at int.MaxValue for an empty reply, an unparsable reply or any message type
            // other than InstallationStatus.
            uint triggerStatus = int.MaxValue;
            // Blocks until the service sends a line, and returns null when the service closes the
            // pipe.
            var messageFromUpdater = reader.ReadLine();
            if (String.IsNullOrWhiteSpace(messageFromUpdater))
            {
                NativeUpdaterHelper.WriteUILog("Updater Service got disconnected or crashed.");
                return triggerStatus;
            }
            NativeUpdaterHelper.WriteUILog("Message received from updater service as response of trigger update installation: " + messageFromUpdater);
            try
            {
                // The reply is parsed once as the base NamedPipeMessage only to read MessageType,
                // then again as InstallationMessage to get ExitCode. For example, an
                // InstallationStatus reply with ExitCode 0 makes the method return 0 and send a
                // disconnect message. If the line deserializes to null, the MessageType access
                // throws and the catch gives int.MaxValue.
                var parsedMessage = JsonConvert.DeserializeObject<NamedPipeMessage>(messageFromUpdater);
                if (parsedMessage.MessageType.Equals(MessageType.InstallationStatus))
                {
                    InstallationMessage installationmessage = JsonConvert.DeserializeObject<InstallationMessage>(messageFromUpdater);
                    triggerStatus = installationmessage.ExitCode;
                    // The disconnect is sent only after an installation status. Other replies end
                    // when the finally in CommunicateWithUpdaterService disposes the pipe.
                    SendDisconnectMessage(writer);
                }
                else if (parsedMessage.MessageType.Equals(MessageType.UpdateUnavailable))
                {
                    // No update available yields the same status as a failure, so the caller
                    // cannot tell them apart by the return value.
                    triggerStatus = int.MaxValue;
                }
            }
            catch (Exception ex)
            {
                NativeUpdaterHelper.WriteUILog($"Response of trigger update message parsing failed: {ex}");
                triggerStatus = int.MaxValue;
            }
            
            NativeUpdaterHelper.WriteUILog($"Update installation triggered by updater service: {triggerStatus}");
            return triggerStatus;
        }

        /// <summary>
        /// Sends disconnect message to updater.
        /// </summary>
        /// <param name="writer">Stream writer object</param>
        private void SendDisconnectMessage(StreamWriter writer)
        {
            // A failed disconnect is only logged, so the exit code already read is still returned.
            try
            {
                var disconnectMessage = new NamedPipeMessage() { MessageType = MessageType.Disconnect };
                var serializedDisconnectMessage = JsonConvert.SerializeObject(disconnectMessage);

                writer.WriteLine(serializedDisconnectMessage);
                writer.Flush();
                NativeUpdaterHelper.WriteUILog("Disconnect message sent to updater service: " + serializedDisconnectMessage);
            }
            catch (Exception ex)
            {
                NativeUpdaterHelper.WriteUILog($"Disconnect message sending to updater service failed: {ex}");
            }
        }
    }
}
