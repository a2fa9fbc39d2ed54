/*
 * Provides a Windows Forms window that connects over .NET Remoting TCP to a configuration object
 * on port 9998 of the host in the address box. It reads the service's email settings into text
 * boxes, checks the numeric ones and writes them back, sends a test mail and polls the service's
 * event log. The remote proxy and channel live in two fields. A null proxy means disconnected, and
 * each handler whose remote call fails tears both down and shows the disconnected text. Connecting
 * triggers a settings read, which is the first real network call and decides whether polling
 * starts. The UI language comes from LanguageSection entries in the executable's configuration
 * plus a saved user setting, applied before the controls are built.
 */
using System;
using System.Security;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Tcp;
using System.Configuration;
using System.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace RemotingClient
{
    /// <summary>
    /// Summary description for EmailClientForm.
    /// </summary>
    public class EmailClientForm : Form
    {
        private const string productGUID = "{11B09ADE-770A-4BF9-B2C6-44B9D8F2E239}";
        /// <summary>
        /// Transparent proxy to the service; null whenever no connection is usable, and each
        /// handler tests it before making any remote call.
        /// </summary>
        private EmailConfigurationInterface remoteObject;
        /// <summary>
        /// Channel registered by connectButton_Click, kept so it can be stopped and unregistered
        /// before reconnecting or after a failure.
        /// </summary>
        private TcpChannel tcpChannel;
        /// <summary>
        /// True until the first successful settings read, so the unsaved-changes check in
        /// readSettingsButton_Click is skipped while the boxes hold nothing from the service yet.
        /// Reconnecting does not reset it.
        /// </summary>
        private bool firstDataRead = true;
        /// <summary>
        /// Container that owns the log timer created in InitializeComponent and is released in
        /// Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        public EmailClientForm()
        {

            // Works out the UI culture before InitializeComponent runs, so the designer resources
            // load in the chosen language. selectedLanguageIndex becomes the stored language's
            // position in the list shown.
            int selectedLanguageIndex = 0;
            int selectedIndex = 0;
            int languageSetting = Properties.Settings.Default.languageSettings;
            Dictionary<int, string> langList = new System.Collections.Generic.Dictionary<int, string>();
            List<LanguageSection> sections = new System.Collections.Generic.List<LanguageSection>();
            // Scans every section of the executable's configuration file and keeps only those of
            // type LanguageSection.
            var configuration = System.Configuration.ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            foreach (ConfigurationSection section in configuration.Sections)
            {
                if (section is LanguageSection)
                {
                    sections.Add((LanguageSection)section);
                }
            }

            System.Globalization.CultureInfo ci = null;
            // Sorting by display name fixes the order of the combo box, and selectedIndex counts
            // positions in that same order. Dictionary.Add throws ArgumentException if two
            // sections share a LongID.
            foreach (var section in sections.OrderBy(s => s.DisplayName))
            {           
                langList.Add((int)section.LongID, section.DisplayName);
                // Example: with sections named German and English and the saved setting equal to
                // English's LongID, English sorts first, giving index 0 and English's culture.
                if (section.LongID == languageSetting)
                {
                    ci = new System.Globalization.CultureInfo(section.CultureName);
                    selectedLanguageIndex = selectedIndex;
                }
                ++selectedIndex;
            }
            // Falls back to en-US when no section matches the saved setting, including when no
            // sections exist; selectedLanguageIndex then stays 0.
            if (ci == null)
            {
                ci = new System.Globalization.CultureInfo("en-US");
            }
            // Set on the current thread before the designer code runs, so ComponentResourceManager
            // and getResourceString both resolve localized strings.
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            InitializeComponent();
            // Binding a dictionary yields KeyValuePair<int, string> items, which is why the
            // selection handler casts SelectedItem to that type.
            languageComboBox.DataSource = new System.Windows.Forms.BindingSource(langList, null);
            languageComboBox.DisplayMember = "Value";
            languageComboBox.ValueMember = "Key";

            // Tooltips need the controls created by InitializeComponent and the culture chosen
            // above.
            setToolTipSettings();
            // This assignment can raise SelectedIndexChanged, which saves the setting. Because
            // initialized is still false, the restart notice stays hidden.
            languageComboBox.SelectedIndex = selectedLanguageIndex;
            initialized = true;
            // Replaces the built-in fallback texts with localized ones; getResourceString returns
            // the key itself when there is no entry.
            _DISCONNECTED = getResourceString("Disconnected");
            _CONNECTED = getResourceString("Connected");
        }

        /// <summary>
        /// Parses a text box value. Unparsable text, or text outside the Int32 range, returns
        /// -9999, which lies below every range checked in saveSettingsButton_Click. Example: "abc"
        /// or "99999999999" give -9999, and "587" gives 587.
        /// </summary>
        public int ConvertToInt(string stringVal)
        {
            try
            {
                return Convert.ToInt32(stringVal);
            }
            catch (FormatException)
            {
                return -9999;
            }
            catch (OverflowException)
            {
                return -9999;
            }
        }

        /// <summary>
        /// Pushes each box to the service with one remote call per setting, in order. Numeric boxes
        /// are sent only when in range; otherwise a message is shown and the box is reset from the
        /// service. Without a proxy the method only shows the disconnected text.
        /// </summary>
        private void saveSettingsButton_Click(object sender, System.EventArgs e)
        {


            if (remoteObject != null)
            {
                try
                {
                    remoteObject.setDefaultEmailSubject(guiDefaultSubjectTextBox.Text);
                    remoteObject.setSourceAddress(guiSourceEmailAddressTextBox.Text);
                    remoteObject.setServerAddress(guiAddressTextBox.Text);
                    int portValue = ConvertToInt(guiPortTextBox.Text);
                    // Example: "70000" exceeds 65535 and "0" is not above 0, so neither is sent
                    // and the box reverts to the service's port.
                    if ((portValue > 0) && (portValue <= 65535))
                    {
                        remoteObject.setServerPort(portValue);
                    }
                    else
                    {

                        MessageBox.Show(getResourceString("PortNumberNotValid"));
                        guiPortTextBox.Text = remoteObject.getServerPort().ToString();
                    }
                    remoteObject.setLogin(guiLoginTextBox.Text);
                    remoteObject.setPassword(guiPasswordTextBox.Text);
                    remoteObject.setNotificationFolder(guiNotificationFolderTextBox.Text);
                    // Sends true when the Started radio button is checked and false when Stopped
                    // is.
                    remoteObject.setServiceRunState(guiRadioButtonStarted.Checked);
                    remoteObject.setServerSsl(guiSslEnabledCheckbox.Checked);
                    remoteObject.setLogPath(guiLogFolderTextBox.Text);
                    portValue = ConvertToInt(guiEmailSendDelayTextBox.Text);
                    // Accepted range is 300 to 60000 inclusive, so 299 or "" is rejected.
                    if ((portValue >= 300) && (portValue <= 60000))
                    {
                        remoteObject.setSendDelay(portValue);
                    }
                    else
                    {

                        MessageBox.Show(getResourceString("EmailSendDelayNotValid"));
                        guiEmailSendDelayTextBox.Text = remoteObject.getSendDelay().ToString();
                    }
                    portValue = ConvertToInt(guiReconnectDelayTestBox.Text);
                    // The box holds the service's retry delay divided by 1000. "30" sends 30000,
                    // so accepting 5 to 1800 in the box means 5000 to 1800000 on the service.
                    if ((portValue >= 5) && (portValue <= 1800))
                    {
                        remoteObject.setConnectionRetryDelay(portValue * 1000);
                    }
                    else
                    {
                        MessageBox.Show(getResourceString("ReconnectDelayNotValid"));
                        guiReconnectDelayTestBox.Text =
                            (remoteObject.getConnectionRetryDelay() / 1000).ToString();
                    }

                    // After all setters the service is notified and the boxes are refreshed. When
                    // the service stores values as sent, the refresh finds them equal and does not
                    // prompt.
                    remoteObject.notify("Data have changed event!");
                    readSettingsButton.PerformClick();
                }
                catch (Exception ex)
                {
                    // Shows the inner exception's message when there is one, otherwise the outer
                    // exception's message.
                    if (ex.InnerException != null)
                    {
                        MessageBox.Show(ex.InnerException.Message);
                    }
                    else
                    {
                        MessageBox.Show(ex.Message);
                    }
                    // Tears down the connection: stops the channel, unregisters every registered
                    // channel (not only this one) and clears both fields, so later handlers treat
                    // the form as disconnected. Setters that ran before the failing call are not
                    // undone here.
                    if (tcpChannel != null)
                    {
                        tcpChannel.StopListening(null);
                        foreach (IChannel ich in ChannelServices.RegisteredChannels)
                        {
                            ChannelServices.UnregisterChannel(ich);
                        }
                        tcpChannel = null;
                        remoteObject = null;
                    }
                    connectionState.Text = _DISCONNECTED;
                    
                }

            }
            else
            {
                connectionState.Text = _DISCONNECTED;
            }
        }

        /// <summary>
        /// Loads every setting from the service into the boxes. After the first successful read it
        /// first compares each box with the service and asks before overwriting edits; answering No
        /// leaves the boxes untouched.
        /// </summary>
        private void readSettingsButton_Click(object sender, System.EventArgs e)
        {

            if (remoteObject != null)
            {
                bool serviceRunState = false;
                bool serverSslState = false;
                // The SSL flag starts from the checkbox so the comparison below tests what the
                // user sees; the service value overwrites it later.
                if (guiSslEnabledCheckbox.Checked)
                {
                    serverSslState = true;
                }
                try
                {
                    if (!firstDataRead)
                    {
                        // Any single mismatch triggers the prompt. The run-state radio buttons are
                        // not part of this comparison. Numbers are compared as text, so a box
                        // holding "030" differs from a service value of 30.
                        if (
                            !(guiDefaultSubjectTextBox.Text.Equals(remoteObject.getDefaultEmailSubject())
                            && guiSourceEmailAddressTextBox.Text.Equals(remoteObject.getSourceAddress())
                            && guiAddressTextBox.Text.Equals(remoteObject.getServerAddress())
                            && guiPortTextBox.Text.Equals(remoteObject.getServerPort().ToString())
                            && guiLoginTextBox.Text.Equals(remoteObject.getLogin())
                            && guiPasswordTextBox.Text.Equals(remoteObject.getPassword())
                            && guiNotificationFolderTextBox.Text.Equals(remoteObject.getNotificationFolder())
                            && serverSslState.Equals(remoteObject.getServerSsl())
                            && guiEmailSendDelayTextBox.Text.Equals(remoteObject.getSendDelay().ToString())
                            && guiReconnectDelayTestBox.Text.Equals((remoteObject.getConnectionRetryDelay() / 1000).ToString())
                            && guiLogFolderTextBox.Text.Equals(remoteObject.getLogPath())
                            ))
                        {
                            DialogResult dialogResult = MessageBox.Show(getResourceString("ValuesAreChangedButNotSaved"),
                            getResourceString("ConfirmReadSettings"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                            if (dialogResult == DialogResult.No)
                            {
                                return;
                            }
                        }
                    }
                    // Each getter is a separate remote call, so a failure partway through leaves
                    // the earlier boxes already updated.
                    guiDefaultSubjectTextBox.Text = remoteObject.getDefaultEmailSubject();
                    guiSourceEmailAddressTextBox.Text = remoteObject.getSourceAddress();
                    guiAddressTextBox.Text = remoteObject.getServerAddress();
                    guiPortTextBox.Text = remoteObject.getServerPort().ToString();
                    guiLoginTextBox.Text = remoteObject.getLogin();
                    guiPasswordTextBox.Text = remoteObject.getPassword();
                    guiNotificationFolderTextBox.Text = remoteObject.getNotificationFolder();
                    serviceRunState = remoteObject.getServiceRunState();
                    serverSslState = remoteObject.getServerSsl();
                    guiEmailSendDelayTextBox.Text = remoteObject.getSendDelay().ToString();
                    guiReconnectDelayTestBox.Text =
                        (remoteObject.getConnectionRetryDelay() / 1000).ToString();
                    guiLogFolderTextBox.Text = remoteObject.getLogPath();
                    // Set only after all the reads have succeeded.
                    firstDataRead = false;
                }
                catch (Exception ex)
                {
                    if (ex.InnerException != null)
                    {
                        MessageBox.Show(ex.InnerException.Message);
                    }
                    else
                    {
                        MessageBox.Show(ex.Message);
                    }
                    // Same teardown as in saveSettingsButton_Click. Returning skips the radio and
                    // checkbox updates, and connectButton_Click relies on remoteObject being null
                    // afterwards to detect the failed read.
                    if (tcpChannel != null)
                    {
                        tcpChannel.StopListening(null);
                        foreach (IChannel ich in ChannelServices.RegisteredChannels)
                        {
                            ChannelServices.UnregisterChannel(ich);
                        }
                        tcpChannel = null;
                        remoteObject = null;
                    }
                    connectionState.Text = _DISCONNECTED;
                    return;
                }

                // The radio buttons and checkbox are set after the try block, so they change only
                // when every read succeeded.
                if (serviceRunState)
                {
                    guiRadioButtonStarted.Select();
                }
                else
                {
                    radioButtonStopped.Select();
                }
                if (serverSslState)
                {
                    guiSslEnabledCheckbox.Checked = true;
                }
                else
                {
                    guiSslEnabledCheckbox.Checked = false;
                }
            }
            else
            {
                connectionState.Text = _DISCONNECTED;
            }
        }


        /// <summary>
        /// Connects to the service at the address in the read-only box on port 9998, then reads
        /// settings to confirm that the link works.
        /// </summary>
        private void connectButton_Click(object sender, System.EventArgs e)
        {


            try
            {
                // Removes any previous channel first, since registering a second channel under the
                // same name raises RemotingException.
                if (tcpChannel != null)
                {
                    tcpChannel.StopListening(null);
                    foreach (IChannel ich in ChannelServices.RegisteredChannels)
                    {
                        ChannelServices.UnregisterChannel(ich);
                    }
                    tcpChannel = null;
                    remoteObject = null;
                }
                // The parameterless constructor creates a client-only channel, so this form
                // listens on no port.
                tcpChannel = new TcpChannel();
                // Secured where the runtime can secure it: Mono cannot, as for the service's channel.
                ChannelServices.RegisterChannel(tcpChannel, Type.GetType("Mono.Runtime") == null);
                Type remoteType = typeof(EmailConfigurationInterface);
                remoteObject = (EmailConfigurationInterface)Activator.GetObject(remoteType,
                    "tcp://" + clientAddressTextBox.Text + ":9998/EmailServiceConfiguration");
                // This read is the first real remote call. It handles its own failures by clearing
                // remoteObject, so the null check below tells whether the connection works.
                readSettingsButton.PerformClick();
                if (remoteObject != null)
                {
                    remoteObject.logEvent("Client connected", false);
                    connectionState.Text = _CONNECTED;
                    // Polling of the event log starts only here, every 5000 ms as set in
                    // InitializeComponent.
                    logUpdateTimer.Start();
                }
            }
            catch (RemotingException remEx)
            {
                // Stops log polling and unregisters channels before showing the message, so no
                // tick runs against a half-removed connection.
                logUpdateTimer.Stop();
                if (tcpChannel != null)
                {
                    foreach (IChannel ich in ChannelServices.RegisteredChannels)
                    {
                        ChannelServices.UnregisterChannel(ich);
                    }
                }
                connectionState.Text = _DISCONNECTED;
                if (remEx.InnerException != null)
                {
                    MessageBox.Show(remEx.InnerException.Message);
                }
                else
                {
                    MessageBox.Show(remEx.Message);
                }
                if (tcpChannel != null)
                {
                    tcpChannel.StopListening(null);
                    foreach (IChannel ich in ChannelServices.RegisteredChannels)
                    {
                        ChannelServices.UnregisterChannel(ich);
                    }
                    tcpChannel = null;
                    remoteObject = null;
                }

            }
            catch (Exception ex)
            {
                // Any other exception, such as one from RegisterChannel, gets the same handling as
                // the RemotingException branch.
                logUpdateTimer.Stop();
                if (tcpChannel != null)
                {
                    foreach (IChannel ich in ChannelServices.RegisteredChannels)
                    {
                        ChannelServices.UnregisterChannel(ich);
                    }
                }
                if (ex.InnerException != null)
                {
                    MessageBox.Show(ex.InnerException.Message);
                }
                else
                {
                    MessageBox.Show(ex.Message);
                }
                if (tcpChannel != null)
                {
                    tcpChannel.StopListening(null);
                    foreach (IChannel ich in ChannelServices.RegisteredChannels)
                    {
                        ChannelServices.UnregisterChannel(ich);
                    }
                    tcpChannel = null;
                    remoteObject = null;
                }
                connectionState.Text = _DISCONNECTED;
            }
        }

        /// <summary>
        /// Stores the chosen folder with a trailing backslash. Example: C:\Notify becomes
        /// C:\Notify\, while a drive root such as C:\ already ends in one and is kept as is.
        /// </summary>
        private void browseFolder_Click(object sender, System.EventArgs e)
        {
            
            if (notificationFolderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                if (!notificationFolderBrowserDialog.SelectedPath.EndsWith("\\"))
                {
                    guiNotificationFolderTextBox.Text = notificationFolderBrowserDialog.SelectedPath + "\\";
                }
                else
                {
                    guiNotificationFolderTextBox.Text = notificationFolderBrowserDialog.SelectedPath;
                }
            }
        }


        /// <summary>
        /// Asks the service to send a test mail to the given address with the given body, then
        /// refreshes the settings. Without a proxy nothing is sent, but the refresh still runs and
        /// shows the disconnected text. On failure it tears down and returns without refreshing.
        /// </summary>
        private void sendTestMailButton_Click(object sender, EventArgs e)
        {
            
            try
            {
                if (remoteObject != null)
                {
                    remoteObject.notifySendTestMail(clientEmailTestAddress.Text,
                        clientEmailBodyTestText.Text);
                }
            }
            catch (Exception ex)
            {
                connectionState.Text = _DISCONNECTED;
                if (ex.InnerException != null)
                {
                    MessageBox.Show(ex.InnerException.Message);
                }
                else
                {
                    MessageBox.Show(ex.Message);
                }
                if (tcpChannel != null)
                {
                    tcpChannel.StopListening(null);
                    foreach (IChannel ich in ChannelServices.RegisteredChannels)
                    {
                        ChannelServices.UnregisterChannel(ich);
                    }
                    tcpChannel = null;
                    remoteObject = null;
                }
                return;
            }

            // and now read settings...

            readSettingsButton.PerformClick();
        }

        /// <summary>
        /// Opens the log file named in the log box with the program the shell associates with it.
        /// The box holds a file path chosen in browseLogFolder_Click. An empty box does nothing.
        /// </summary>
        private void eventLogBox_DoubleClick(object sender, EventArgs e)
        {
            if (guiLogFolderTextBox.Text.Length > 0)
            {
                if (System.IO.File.Exists(guiLogFolderTextBox.Text))
                {
                    System.Diagnostics.Process.Start(guiLogFolderTextBox.Text);
                }
                else
                {
                    MessageBox.Show(getResourceString("LogfileNotFound"));
                }
            }
        }

        /// <summary>
        /// Lets the user pick or name the log file through a save dialog. Only the path is stored
        /// in the box; no file is created here. The filter resource must use the
        /// description|pattern form, or setting Filter throws ArgumentException.
        /// </summary>
        private void browseLogFolder_Click(object sender, EventArgs e)
        {

            SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            saveFileDialog.Filter = getResourceString("EmailServiceLogFile");
            saveFileDialog.Title = getResourceString("CreateNewLogfile");
            saveFileDialog.FileName = "EmailServiceLog.txt";
            saveFileDialog.RestoreDirectory = true;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                guiLogFolderTextBox.Text = saveFileDialog.FileName;
            }
        }

        /// <summary>
        /// Runs on the UI thread at each timer tick. It rebuilds the log box from the whole list
        /// the service returns, adding a newline after each line, then moves the caret to the end
        /// so the newest entry is visible.
        /// </summary>
        private void logUpdateTimer_Tick(object sender, EventArgs e)
        {
            if (remoteObject != null)
            {
                try
                {
                    ArrayList eventLogLines = remoteObject.getEventLog();
                    eventLogBox.Text = "";
                    for (int i = 0; i < eventLogLines.Count; i++)
                    {
                        eventLogBox.AppendText(eventLogLines[i] + "\n");
                    }
                    eventLogBox.Select(eventLogBox.Text.Length, 0);
                    eventLogBox.ScrollToCaret();

                }
                catch (Exception ex)
                {
                    // Tears down as the other handlers do. The timer keeps running, but with
                    // remoteObject null the later ticks do nothing.
                    if (tcpChannel != null)
                    {
                        tcpChannel.StopListening(null);
                        foreach (IChannel ich in ChannelServices.RegisteredChannels)
                        {
                            ChannelServices.UnregisterChannel(ich);
                        }
                        tcpChannel = null;
                        remoteObject = null;
                    }
                    connectionState.Text = _DISCONNECTED;

                    if (ex.InnerException != null)
                    {
                        MessageBox.Show(ex.InnerException.Message);
                    }
                    else
                    {
                        MessageBox.Show(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Saves the selected language's key to user settings at once. The culture is applied only
        /// in the constructor, so the change takes effect at the next start, which the restart
        /// notice tells the user.
        /// </summary>
        private void languageComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (languageComboBox.SelectedItem != null)
            {
                Properties.Settings.Default.languageSettings = ((KeyValuePair<int, string>)languageComboBox.SelectedItem).Key;
                Properties.Settings.Default.Save();

            }
            // Events raised while the constructor binds and preselects the list come before
            // initialized is set, so they save the setting without showing the notice.
            if (initialized)
            {
                restartLabel.Visible = true;
            }
        }

        /// <summary>
        /// Gives each input control its own ToolTip, with text looked up in the current UI culture;
        /// a missing resource shows its key as the tooltip.
        /// </summary>
        public void setToolTipSettings()
        {
            new ToolTip().SetToolTip(guiDefaultSubjectTextBox, getResourceString("SpecifyDefaultEmailSubjectToolTip"));
            new ToolTip().SetToolTip(guiSourceEmailAddressTextBox, getResourceString("SpecifyEmailSourceAddressToolTip"));
            new ToolTip().SetToolTip(guiAddressTextBox, getResourceString("SpecifySMTPServerIPOrDNSAddressToolTip"));
            new ToolTip().SetToolTip(guiPortTextBox, getResourceString("SpecifySMTPServerPortToolTip"));
            new ToolTip().SetToolTip(guiLoginTextBox, getResourceString("SpecifySMTPServerLoginToolTip"));
            new ToolTip().SetToolTip(guiPasswordTextBox, getResourceString("SpecifySMTPServerPasswordToolTip"));
            new ToolTip().SetToolTip(guiNotificationFolderTextBox, getResourceString("SpecifyTheITMNotificationFolderToolTip"));
            new ToolTip().SetToolTip(guiRadioButtonStarted, getResourceString("StartTheITMEmailTransmitterToolTip"));
            new ToolTip().SetToolTip(radioButtonStopped, getResourceString("StopTheITMEmailTransmitterToolTip"));
            new ToolTip().SetToolTip(guiSslEnabledCheckbox, getResourceString("EnableSSLForTheSMTPServerLoginToolTip"));
            new ToolTip().SetToolTip(guiLogFolderTextBox, getResourceString("SpecifyWhereLogfileWillBeStoredToolTip"));
            new ToolTip().SetToolTip(guiEmailSendDelayTextBox, getResourceString("SpecifyDelayBetweenSendAttemptsToolTip"));
            new ToolTip().SetToolTip(guiReconnectDelayTestBox, getResourceString("SpecifyDelayBetweenSMTPConnectAttemptsToolTip"));
            new ToolTip().SetToolTip(eventLogBox, getResourceString("OpenLogInEditorToolTip"));
            new ToolTip().SetToolTip(readSettingsButton, getResourceString("ReadSettingsFromServiceToolTip"));
            new ToolTip().SetToolTip(saveSettingsButton, getResourceString("SendSettingsToServiceToolTip"));
            new ToolTip().SetToolTip(connectButton, getResourceString("ConnectToServiceIfStartedToolTip"));
            new ToolTip().SetToolTip(sendTestMailButton, getResourceString("SendTestMailToolTip"));
            new ToolTip().SetToolTip(clientEmailBodyTestText, getResourceString("SpecifyEmailBodyToolTip"));
            new ToolTip().SetToolTip(clientEmailTestAddress, getResourceString("SpecifyEmailAddressToolTip"));
        }

        // hardcoded resources needed as base fallback if resourcefile not found
        private static string _DISCONNECTED = "Disconnected";
        /// <summary>
        /// Static, so shared by all instances; each constructor overwrites both with the localized
        /// text.
        /// </summary>
        private static string _CONNECTED = "Connected";

        /// <summary>
        /// False during construction and set true at the end of the constructor.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Initialized before the constructor body runs, so getResourceString already works there.
        /// Looks up RemotingClient.Resource embedded in this assembly, using CurrentUICulture.
        /// </summary>
        ResourceManager resManager = new ResourceManager("RemotingClient.Resource", typeof(EmailClientForm).Assembly);
        /**
        * Method to retrieve string from base or selected language
        */
        public string getResourceString(string theString)
        {

            // GetString returns null for an unknown key, and the key itself is then returned.
            // Example: with no entry for "LogfileNotFound" the user sees LogfileNotFound.
            string retVal = resManager.GetString(theString);
            if (retVal == null)
            {
                return theString;
            }
            else
            {
                return retVal;
            }


        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components includes logUpdateTimer, so disposing it also disposes the polling timer.
            if (disposing)
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EmailClientForm));
            this.readSettingsButton = new System.Windows.Forms.Button();
            this.guiAddressTextBox = new System.Windows.Forms.TextBox();
            this.guiPortTextBox = new System.Windows.Forms.TextBox();
            this.guiLoginTextBox = new System.Windows.Forms.TextBox();
            this.guiPasswordTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.saveSettingsButton = new System.Windows.Forms.Button();
            this.eventLogBox = new System.Windows.Forms.RichTextBox();
            this.clientAddressTextBox = new System.Windows.Forms.TextBox();
            this.connectButton = new System.Windows.Forms.Button();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.connectionState = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.guiLogFolderTextBox = new System.Windows.Forms.TextBox();
            this.browseLogFolder = new System.Windows.Forms.Button();
            this.label15 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.label11 = new System.Windows.Forms.Label();
            this.clientEmailBodyTestText = new System.Windows.Forms.TextBox();
            this.clientEmailTestAddress = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.sendTestMailButton = new System.Windows.Forms.Button();
            this.guiSslEnabledCheckbox = new System.Windows.Forms.CheckBox();
            this.label14 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.guiDefaultSubjectTextBox = new System.Windows.Forms.TextBox();
            this.guiReconnectDelayTestBox = new System.Windows.Forms.TextBox();
            this.guiSourceEmailAddressTextBox = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.guiEmailSendDelayTextBox = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.radioButtonStopped = new System.Windows.Forms.RadioButton();
            this.guiRadioButtonStarted = new System.Windows.Forms.RadioButton();
            this.guiNotificationFolderTextBox = new System.Windows.Forms.TextBox();
            this.browseNotificationFolder = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.notificationFolderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.logfileBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.logUpdateTimer = new System.Windows.Forms.Timer(this.components);
            this.languageGroupBox = new System.Windows.Forms.GroupBox();
            this.restartLabel = new System.Windows.Forms.Label();
            this.languageComboBox = new System.Windows.Forms.ComboBox();
            this.languageLabel = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.languageGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // readSettingsButton
            // 
            resources.ApplyResources(this.readSettingsButton, "readSettingsButton");
            this.readSettingsButton.Name = "readSettingsButton";
            this.readSettingsButton.UseVisualStyleBackColor = true;
            this.readSettingsButton.Click += new System.EventHandler(this.readSettingsButton_Click);
            // 
            // guiAddressTextBox
            // 
            resources.ApplyResources(this.guiAddressTextBox, "guiAddressTextBox");
            this.guiAddressTextBox.Name = "guiAddressTextBox";
            // 
            // guiPortTextBox
            // 
            resources.ApplyResources(this.guiPortTextBox, "guiPortTextBox");
            this.guiPortTextBox.Name = "guiPortTextBox";
            // 
            // guiLoginTextBox
            // 
            resources.ApplyResources(this.guiLoginTextBox, "guiLoginTextBox");
            this.guiLoginTextBox.Name = "guiLoginTextBox";
            // 
            // guiPasswordTextBox
            // 
            resources.ApplyResources(this.guiPasswordTextBox, "guiPasswordTextBox");
            this.guiPasswordTextBox.Name = "guiPasswordTextBox";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // saveSettingsButton
            // 
            resources.ApplyResources(this.saveSettingsButton, "saveSettingsButton");
            this.saveSettingsButton.Name = "saveSettingsButton";
            this.saveSettingsButton.UseVisualStyleBackColor = true;
            this.saveSettingsButton.Click += new System.EventHandler(this.saveSettingsButton_Click);
            // 
            // eventLogBox
            // 
            resources.ApplyResources(this.eventLogBox, "eventLogBox");
            this.eventLogBox.Name = "eventLogBox";
            this.eventLogBox.ReadOnly = true;
            this.eventLogBox.DoubleClick += new System.EventHandler(this.eventLogBox_DoubleClick);
            // 
            // clientAddressTextBox
            // 
            resources.ApplyResources(this.clientAddressTextBox, "clientAddressTextBox");
            this.clientAddressTextBox.Name = "clientAddressTextBox";
            this.clientAddressTextBox.ReadOnly = true;
            // 
            // connectButton
            // 
            resources.ApplyResources(this.connectButton, "connectButton");
            this.connectButton.Name = "connectButton";
            this.connectButton.UseVisualStyleBackColor = true;
            this.connectButton.Click += new System.EventHandler(this.connectButton_Click);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.connectionState);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.label6);
            this.groupBox1.Controls.Add(this.clientAddressTextBox);
            this.groupBox1.Controls.Add(this.connectButton);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // connectionState
            // 
            resources.ApplyResources(this.connectionState, "connectionState");
            this.connectionState.Name = "connectionState";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.guiLogFolderTextBox);
            this.groupBox2.Controls.Add(this.browseLogFolder);
            this.groupBox2.Controls.Add(this.label15);
            this.groupBox2.Controls.Add(this.groupBox4);
            this.groupBox2.Controls.Add(this.guiSslEnabledCheckbox);
            this.groupBox2.Controls.Add(this.label14);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.guiDefaultSubjectTextBox);
            this.groupBox2.Controls.Add(this.guiReconnectDelayTestBox);
            this.groupBox2.Controls.Add(this.guiSourceEmailAddressTextBox);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.guiEmailSendDelayTextBox);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label12);
            this.groupBox2.Controls.Add(this.label13);
            this.groupBox2.Controls.Add(this.radioButtonStopped);
            this.groupBox2.Controls.Add(this.guiRadioButtonStarted);
            this.groupBox2.Controls.Add(this.guiNotificationFolderTextBox);
            this.groupBox2.Controls.Add(this.browseNotificationFolder);
            this.groupBox2.Controls.Add(this.readSettingsButton);
            this.groupBox2.Controls.Add(this.guiAddressTextBox);
            this.groupBox2.Controls.Add(this.guiPortTextBox);
            this.groupBox2.Controls.Add(this.saveSettingsButton);
            this.groupBox2.Controls.Add(this.guiLoginTextBox);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.guiPasswordTextBox);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // guiLogFolderTextBox
            // 
            resources.ApplyResources(this.guiLogFolderTextBox, "guiLogFolderTextBox");
            this.guiLogFolderTextBox.Name = "guiLogFolderTextBox";
            this.guiLogFolderTextBox.ReadOnly = true;
            // 
            // browseLogFolder
            // 
            resources.ApplyResources(this.browseLogFolder, "browseLogFolder");
            this.browseLogFolder.Name = "browseLogFolder";
            this.browseLogFolder.UseVisualStyleBackColor = true;
            this.browseLogFolder.Click += new System.EventHandler(this.browseLogFolder_Click);
            // 
            // label15
            // 
            resources.ApplyResources(this.label15, "label15");
            this.label15.Name = "label15";
            // 
            // groupBox4
            // 
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Controls.Add(this.label11);
            this.groupBox4.Controls.Add(this.clientEmailBodyTestText);
            this.groupBox4.Controls.Add(this.clientEmailTestAddress);
            this.groupBox4.Controls.Add(this.label10);
            this.groupBox4.Controls.Add(this.sendTestMailButton);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // clientEmailBodyTestText
            // 
            resources.ApplyResources(this.clientEmailBodyTestText, "clientEmailBodyTestText");
            this.clientEmailBodyTestText.Name = "clientEmailBodyTestText";
            // 
            // clientEmailTestAddress
            // 
            resources.ApplyResources(this.clientEmailTestAddress, "clientEmailTestAddress");
            this.clientEmailTestAddress.Name = "clientEmailTestAddress";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // sendTestMailButton
            // 
            resources.ApplyResources(this.sendTestMailButton, "sendTestMailButton");
            this.sendTestMailButton.Name = "sendTestMailButton";
            this.sendTestMailButton.UseVisualStyleBackColor = true;
            this.sendTestMailButton.Click += new System.EventHandler(this.sendTestMailButton_Click);
            // 
            // guiSslEnabledCheckbox
            // 
            resources.ApplyResources(this.guiSslEnabledCheckbox, "guiSslEnabledCheckbox");
            this.guiSslEnabledCheckbox.Name = "guiSslEnabledCheckbox";
            this.guiSslEnabledCheckbox.UseVisualStyleBackColor = true;
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // guiDefaultSubjectTextBox
            // 
            resources.ApplyResources(this.guiDefaultSubjectTextBox, "guiDefaultSubjectTextBox");
            this.guiDefaultSubjectTextBox.Name = "guiDefaultSubjectTextBox";
            // 
            // guiReconnectDelayTestBox
            // 
            resources.ApplyResources(this.guiReconnectDelayTestBox, "guiReconnectDelayTestBox");
            this.guiReconnectDelayTestBox.Name = "guiReconnectDelayTestBox";
            // 
            // guiSourceEmailAddressTextBox
            // 
            resources.ApplyResources(this.guiSourceEmailAddressTextBox, "guiSourceEmailAddressTextBox");
            this.guiSourceEmailAddressTextBox.Name = "guiSourceEmailAddressTextBox";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // guiEmailSendDelayTextBox
            // 
            resources.ApplyResources(this.guiEmailSendDelayTextBox, "guiEmailSendDelayTextBox");
            this.guiEmailSendDelayTextBox.Name = "guiEmailSendDelayTextBox";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label12
            // 
            resources.ApplyResources(this.label12, "label12");
            this.label12.Name = "label12";
            // 
            // label13
            // 
            resources.ApplyResources(this.label13, "label13");
            this.label13.Name = "label13";
            // 
            // radioButtonStopped
            // 
            resources.ApplyResources(this.radioButtonStopped, "radioButtonStopped");
            this.radioButtonStopped.Name = "radioButtonStopped";
            this.radioButtonStopped.TabStop = true;
            this.radioButtonStopped.UseVisualStyleBackColor = true;
            // 
            // guiRadioButtonStarted
            // 
            resources.ApplyResources(this.guiRadioButtonStarted, "guiRadioButtonStarted");
            this.guiRadioButtonStarted.Name = "guiRadioButtonStarted";
            this.guiRadioButtonStarted.TabStop = true;
            this.guiRadioButtonStarted.UseVisualStyleBackColor = true;
            // 
            // guiNotificationFolderTextBox
            // 
            resources.ApplyResources(this.guiNotificationFolderTextBox, "guiNotificationFolderTextBox");
            this.guiNotificationFolderTextBox.Name = "guiNotificationFolderTextBox";
            this.guiNotificationFolderTextBox.ReadOnly = true;
            // 
            // browseNotificationFolder
            // 
            resources.ApplyResources(this.browseNotificationFolder, "browseNotificationFolder");
            this.browseNotificationFolder.Name = "browseNotificationFolder";
            this.browseNotificationFolder.UseVisualStyleBackColor = true;
            this.browseNotificationFolder.Click += new System.EventHandler(this.browseFolder_Click);
            // 
            // groupBox3
            // 
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Controls.Add(this.eventLogBox);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // notificationFolderBrowserDialog
            // 
            resources.ApplyResources(this.notificationFolderBrowserDialog, "notificationFolderBrowserDialog");
            // 
            // logfileBrowserDialog
            // 
            resources.ApplyResources(this.logfileBrowserDialog, "logfileBrowserDialog");
            // 
            // logUpdateTimer
            // 
            this.logUpdateTimer.Interval = 5000;
            this.logUpdateTimer.Tick += new System.EventHandler(this.logUpdateTimer_Tick);
            // 
            // languageGroupBox
            // 
            resources.ApplyResources(this.languageGroupBox, "languageGroupBox");
            this.languageGroupBox.Controls.Add(this.restartLabel);
            this.languageGroupBox.Controls.Add(this.languageComboBox);
            this.languageGroupBox.Controls.Add(this.languageLabel);
            this.languageGroupBox.Name = "languageGroupBox";
            this.languageGroupBox.TabStop = false;
            // 
            // restartLabel
            // 
            resources.ApplyResources(this.restartLabel, "restartLabel");
            this.restartLabel.ForeColor = System.Drawing.Color.Red;
            this.restartLabel.Name = "restartLabel";
            // 
            // languageComboBox
            // 
            resources.ApplyResources(this.languageComboBox, "languageComboBox");
            this.languageComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.languageComboBox.FormattingEnabled = true;
            this.languageComboBox.Name = "languageComboBox";
            this.languageComboBox.SelectedIndexChanged += new System.EventHandler(this.languageComboBox_SelectedIndexChanged);
            // 
            // languageLabel
            // 
            resources.ApplyResources(this.languageLabel, "languageLabel");
            this.languageLabel.Name = "languageLabel";
            // 
            // EmailClientForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.languageGroupBox);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EmailClientForm";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.languageGroupBox.ResumeLayout(false);
            this.languageGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private Button readSettingsButton;
        private TextBox guiAddressTextBox;
        private TextBox guiPortTextBox;
        private TextBox guiLoginTextBox;
        private TextBox guiPasswordTextBox;
        private Label label2;
        private Label label3;
        private Label label4;
        private Label label5;
        private Button saveSettingsButton;
        /// <summary>
        /// Read-only. Each timer tick refills it, and double-clicking it opens the log file.
        /// </summary>
        private RichTextBox eventLogBox;
        /// <summary>
        /// Read-only at runtime; its text supplies the host that connectButton_Click connects to.
        /// </summary>
        private TextBox clientAddressTextBox;
        private Button connectButton;
        private Label label6;
        private GroupBox groupBox1;
        /// <summary>
        /// Shows the localized connected or disconnected text.
        /// </summary>
        private Label connectionState;
        private Label label7;
        private GroupBox groupBox2;
        private GroupBox groupBox3;
        private Button browseNotificationFolder;
        private TextBox guiNotificationFolderTextBox;
        private FolderBrowserDialog notificationFolderBrowserDialog;
        private RadioButton radioButtonStopped;
        /// <summary>
        /// Its checked state is what saveSettingsButton_Click sends as the service run state.
        /// </summary>
        private RadioButton guiRadioButtonStarted;
        private Label label9;
        private TextBox guiSourceEmailAddressTextBox;
        private Label label1;
        private Label label8;
        private TextBox guiDefaultSubjectTextBox;
        private CheckBox guiSslEnabledCheckbox;
        private GroupBox groupBox4;
        private Label label11;
        private TextBox clientEmailBodyTestText;
        private TextBox clientEmailTestAddress;
        private Label label10;
        private Button sendTestMailButton;
        /// <summary>
        /// Shows the service's retry delay divided by 1000, using integer division, so 2500
        /// displays as 2.
        /// </summary>
        private TextBox guiReconnectDelayTestBox;
        private TextBox guiEmailSendDelayTextBox;
        private Label label13;
        private Label label12;
        private Label label15;
        private Label label14;
        /// <summary>
        /// Holds the log file path picked by browseLogFolder_Click and opened by
        /// eventLogBox_DoubleClick.
        /// </summary>
        private TextBox guiLogFolderTextBox;
        private Button browseLogFolder;
        private FolderBrowserDialog logfileBrowserDialog;
        /// <summary>
        /// Fully qualified because System.Threading, also imported, has its own Timer. Started only
        /// after a successful connect.
        /// </summary>
        private System.Windows.Forms.Timer logUpdateTimer;
        private GroupBox languageGroupBox;
        private Label languageLabel;
        private ComboBox languageComboBox;
        /// <summary>
        /// Made visible by languageComboBox_SelectedIndexChanged when the language changes after
        /// startup.
        /// </summary>
        private System.Windows.Forms.Label restartLabel;

    }
}
