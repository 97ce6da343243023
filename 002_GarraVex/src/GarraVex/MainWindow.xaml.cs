using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using UpdaterServiceUtility;
using UpdaterServiceUtility.Models;

namespace GarraVex
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private NativeReceiverUpdaterHelper.IAutoUpdateHelper m_autoUpdateHelper { get; } = new NativeReceiverUpdaterHelper.AutoUpdateHelper();
        private PluginInstallInfo PluginInstallInfo { get; set; }

        private IPluginJsonReader PluginJsonReader { get; set; }

        /// <summary>
        /// With no JSON or no installers, both lists and the action row stay collapsed, and only
        /// the info text shows.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            //Set intance of pluginJsonReader
            PluginJsonReader = new PluginJsonReader();

            //Read JSON file data
            PluginInstallInfo = PluginJsonReader.GetPluginInstallInfoJson();

            // Check that we have plugin information before displaying
            if (PluginInstallInfo != null && PluginInstallInfo.Installers.Count() > 0)
            {
                // Update Window's UI with plugin information
                UpdateWindowWithPluginInfo();
            }

        }

        /// <summary>
        /// Updates the Window UI with the given plugin information.
        /// </summary>
        public void UpdateWindowWithPluginInfo()
        {
            // Statuses other than installed, updated or failed fall into neither list and are not
            // shown.
            var SuccessfulInstallers = PluginInstallInfo.Installers.Where(p => (p.InstallStatus == InstallStatus.PluginInstalled || p.InstallStatus == InstallStatus.PluginUpdated)).ToList();
            var FailedInstallers = PluginInstallInfo.Installers.Where(p => p.InstallStatus == InstallStatus.PluginInstallFailed).ToList();

            int successfulInstallersCount = SuccessfulInstallers.Count();
            int failedInstallersCount = FailedInstallers.Count();

            // Update UI components
            if (failedInstallersCount > 0)
            {
                failed_expander.Visibility = Visibility.Visible;
                // The plural text takes the count; the singular text takes the plugin's name as its row shows it.
                failed_expander_header.Text = failedInstallersCount > 1 ? String.Format(GarraVex.Resources.Resource.FailedInstallsHeader, failedInstallersCount.ToString()) : String.Format(GarraVex.Resources.Resource.FailedInstallHeader, new PluginDataBindingModel(FailedInstallers[0]).PluginNameDetails);
                failed_dtg.DataContext = FailedInstallers.ConvertAll(delegate (Installer x)
                {
                    return new PluginDataBindingModel(x);
                });
            }

            if (successfulInstallersCount > 0)
            {
                success_expander.Visibility = Visibility.Visible;
                success_expander_header.Text = successfulInstallersCount > 1 ? String.Format(GarraVex.Resources.Resource.SuccessInstallsHeader, successfulInstallersCount.ToString()) : String.Format(GarraVex.Resources.Resource.SuccessInstallHeader, new PluginDataBindingModel(SuccessfulInstallers[0]).PluginNameDetails);
                success_dtg.DataContext = SuccessfulInstallers.ConvertAll(delegate (Installer x)
                {
                    return new PluginDataBindingModel(x);
                });
            }

            //Update UI with Action Button
            if(PluginInstallInfo.RebootRequired)
            {
                // A required restart takes precedence over retry even when some installs failed.
                action_btn_text.Text = GarraVex.Resources.Resource.Reboot;
                action_btn_details.Text = GarraVex.Resources.Resource.RebootDetails;
            }
            else
            {
                // The text is set even when there are no failures and no restart is needed, but
                // the row then stays hidden.
                action_btn_text.Text = failedInstallersCount > 1 ? GarraVex.Resources.Resource.RetryFailedUpdates : GarraVex.Resources.Resource.RetryFailedUpdate;
                action_btn_details.Text = GarraVex.Resources.Resource.RetryDetails;
            }

            // Finally, if there are failures or a reboot is requied show the action button grid to the user
            if(PluginInstallInfo.RebootRequired || failedInstallersCount > 0)
            {
                ActionButtonGrid.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Button click event where depending on need a system reboot or session update is initated.
        /// </summary>
        private void Btn_retry_reboot_Click(object sender, RoutedEventArgs e)
        {
            // The restart happens at once with no delay; the window closes after either action.
            if (PluginInstallInfo.RebootRequired)
            {
                Tracer.WriteLine(CdfTrace.Category.Info, "Starting a system reboot");
                System.Diagnostics.Process.Start("shutdown", "/r /t 0");
            }
            else
            {
                Tracer.WriteLine(CdfTrace.Category.Info, "Starting an update check from GarraVex");
                // Runs on the UI thread. On the service path it can block for up to the 5-second
                // connect timeout plus the wait for a reply.
                m_autoUpdateHelper.CheckForUpdatesUtil();
            }
            Close();
        }             
    }
}
