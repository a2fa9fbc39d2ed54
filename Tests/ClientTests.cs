/*
 * Drive a real RemotingClient window against the one running service that the "service" collection
 * shares. Most tests first call Configure, which gives the service working settings and a new
 * folder. They then click Connect and compare the window's fields with the remote getters, or with
 * the mails the SMTP server received. Click returns while a modal dialog is open, so each expected
 * dialog is waited for by its text and then answered.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The collection gives every test the same ServiceFixture and, with parallelization off, runs
    /// the tests one after another, because they all change the same service settings.
    /// </summary>
    [Collection("service")]
    public class ClientTests
    {
        private readonly ServiceFixture service;

        public ClientTests(ServiceFixture m_service)
        {
            service = m_service;
        }

        /// <summary>
        /// Polls because a dialog can open a moment after Click returns. It matches a substring of
        /// the title and string fields that Dialog joins, and treats no dialog as "" so the wait
        /// continues.
        /// </summary>
        private static void WaitForDialog(FormDriver window, String text)
        {
            ServiceFixture.WaitFor(() => (window.Dialog() ?? "").Contains(text), "dialog: " + text);
        }

        [Fact]
        public void StartsInEnglishWithTheLanguagesOfItsConfig()
        {
            using (ClientProgram client = new ClientProgram())
            {
                // The two items are the languages of RemotingClient.exe.config. English is
                // expected because the tests share the fixture's XDG_DATA_HOME, which holds either
                // the default 1033 or English as set at the end of the language test.
                Assert.Equal(2, client.Window.Get("languageComboBox", "Items.Count"));
                Assert.Equal("English", client.Window.Get("languageComboBox", "Text"));
                Assert.Equal("Connect", client.Window.Get("connectButton", "Text"));
                Assert.Equal("localhost", client.Window.Get("clientAddressTextBox", "Text"));
                // restartLabel shows only once the language is changed, as the language test
                // checks.
                Assert.Equal(false, client.Window.Get("restartLabel", "Visible"));
            }
        }

        [Fact]
        public void ConnectReadsTheServiceSettings()
        {
            service.Configure();
            using (ClientProgram client = new ClientProgram())
            {
                client.Window.Click("connectButton");
                Assert.Equal("Connected", client.Window.Get("connectionState", "Text"));
                Assert.Equal("127.0.0.1", client.Window.Get("guiAddressTextBox", "Text"));
                Assert.Equal(service.SmtpPort.ToString(), client.Window.Get("guiPortTextBox", "Text"));
                Assert.Equal("5", client.Window.Get("guiReconnectDelayTestBox", "Text"));
                Assert.Equal(true, client.Window.Get("guiRadioButtonStarted", "Checked"));
                // Connecting enables this timer. The event log test relies on it to bring new
                // service lines into the window.
                Assert.Equal(true, client.Window.Get("logUpdateTimer", "Enabled"));
            }
        }

        [Fact]
        public void ReadAsksFirstWhenEditsAreUnsaved()
        {
            service.Configure();
            using (ClientProgram client = new ClientProgram())
            {
                client.Window.Click("connectButton");
                client.Window.Set("guiLoginTextBox", "Text", "edited");
                client.Window.Click("readSettingsButton");
                // Edits that are not saved make a read ask first. No keeps the edit, and Yes
                // reloads the values from the service.
                WaitForDialog(client.Window, "Values are changed but not saved");
                client.Window.Answer(DialogResult.No);
                Assert.Equal("edited", client.Window.Get("guiLoginTextBox", "Text"));

                client.Window.Click("readSettingsButton");
                WaitForDialog(client.Window, "Values are changed but not saved");
                client.Window.Answer(DialogResult.Yes);
                // Configure set the login to "", so an empty box shows that the reread replaced
                // the edit.
                Assert.Equal("", client.Window.Get("guiLoginTextBox", "Text"));
            }
        }

        [Fact]
        public void SaveStoresTheSettingsAndTheServiceSendsByThem()
        {
            service.Configure();
            EmailConfigurationInterface remote = service.Remote;
            // Setting the run state off and port 25, then calling notify, gives the window values
            // that the save must overwrite. While the run state is off the transmitter waits, so
            // the mail at the end shows that the save both stored the settings and woke it.
            remote.setServiceRunState(false);
            remote.setServerPort(25);
            remote.notify("Data have changed event!");
            // Ends in "/" as Configure's folders do, because the test joins file names to it by
            // plain concatenation.
            String folder = Path.Combine(service.WorkDir, "saved") + "/";
            Directory.CreateDirectory(folder);
            using (ClientProgram client = new ClientProgram())
            {
                client.Window.Click("connectButton");
                client.Window.Set("guiPortTextBox", "Text", service.SmtpPort.ToString());
                client.Window.Set("guiNotificationFolderTextBox", "Text", folder);
                client.Window.Set("guiDefaultSubjectTextBox", "Text", "Saved subject");
                // 300 and 5 are the lowest values that a save accepts, as the ranges in the next
                // test show.
                client.Window.Set("guiEmailSendDelayTextBox", "Text", "300");
                client.Window.Set("guiReconnectDelayTestBox", "Text", "5");
                client.Window.Set("guiRadioButtonStarted", "Checked", true);
                client.Window.Click("saveSettingsButton");

                // No dialog means every field passed the client's checks.
                Assert.Null(client.Window.Dialog());
                Assert.Equal(service.SmtpPort, remote.getServerPort());
                Assert.Equal(folder, remote.getNotificationFolder());
                Assert.Equal("Saved subject", remote.getDefaultEmailSubject());
                Assert.Equal(5000, remote.getConnectionRetryDelay());
                Assert.True(remote.getServiceRunState());
                ServiceFixture.WriteNotification(folder + "saved.xml", "1.2.0", "saved@example.com", "Sent by saved settings");
                ServiceFixture.WaitFor(() => service.Mails.Contains("Sent by saved settings"), "mail by saved settings");
            }
        }

        [Fact]
        public void SaveRefusesBadNumbersAndStillSavesTheOtherFields()
        {
            service.Configure();
            EmailConfigurationInterface remote = service.Remote;
            using (ClientProgram client = new ClientProgram())
            {
                client.Window.Click("connectButton");
                // Each bad field lies just outside its range: "abc" is not a number, 299 is one
                // below 300 ms, and 1801 is one above 1800 s.
                client.Window.Set("guiPortTextBox", "Text", "abc");
                client.Window.Set("guiEmailSendDelayTextBox", "Text", "299");
                client.Window.Set("guiReconnectDelayTestBox", "Text", "1801");
                client.Window.Set("guiLoginTextBox", "Text", "saved login");
                client.Window.Click("saveSettingsButton");
                // One message box appears for each bad field, in this order: port, send delay,
                // reconnect delay. Each must be answered before the next one shows.
                WaitForDialog(client.Window, "The port must lie between 1 and 65535.");
                client.Window.Answer(DialogResult.OK);
                WaitForDialog(client.Window, "The send delay must lie between 300 and 60000 ms.");
                client.Window.Answer(DialogResult.OK);
                WaitForDialog(client.Window, "The reconnect delay must lie between 5 and 1800 s.");
                client.Window.Answer(DialogResult.OK);

                Assert.Null(client.Window.Dialog());
                Assert.Equal("saved login", remote.getLogin());
                // Bad fields keep the values Configure stored (the SMTP port, 300 and 5000), while
                // the valid login is still saved.
                Assert.Equal(service.SmtpPort, remote.getServerPort());
                Assert.Equal(300, remote.getSendDelay());
                Assert.Equal(5000, remote.getConnectionRetryDelay());
                // The bad boxes are reset to the stored values, so 5000 ms shows again as "5".
                Assert.Equal(service.SmtpPort.ToString(), client.Window.Get("guiPortTextBox", "Text"));
                Assert.Equal("5", client.Window.Get("guiReconnectDelayTestBox", "Text"));
            }
        }

        [Fact]
        public void SendTestMailDeliversAMail()
        {
            service.Configure();
            using (ClientProgram client = new ClientProgram())
            {
                client.Window.Click("connectButton");
                client.Window.Set("clientEmailTestAddress", "Text", "client@example.com");
                client.Window.Set("clientEmailBodyTestText", "Text", "Test mail from the client");
                client.Window.Click("sendTestMailButton");
                ServiceFixture.WaitFor(() => service.Mails.Contains("Test mail from the client"), "test mail");
                // Mails is aiosmtpd's output, which includes the headers of each received mail.
                Assert.Contains("To: client@example.com", service.Mails);
            }
        }

        [Fact]
        public void EventLogShowsTheServiceLinesAndTellsOfAMissingLogFile()
        {
            service.Configure();
            using (ClientProgram client = new ClientProgram())
            {
                client.Window.Click("connectButton");
                service.Remote.logEvent("A line for the client", false);
                // The line reaches the box only when the client next reads the service log, so
                // this polls with a 7 s limit.
                ServiceFixture.WaitFor(() => ((String)client.Window.Get("eventLogBox", "Text")).Contains("A line for the client"), "log line shown", 7);

                client.Window.Set("guiLogFolderTextBox", "Text", Path.Combine(service.WorkDir, "missing.txt"));
                // OnDoubleClick is protected, so Click finds it by reflection and passes
                // EventArgs.Empty. A log path to a file that does not exist makes the client warn.
                client.Window.Click("eventLogBox", "OnDoubleClick");
                WaitForDialog(client.Window, "The log file was not found.");
                client.Window.Answer(DialogResult.OK);
            }
        }

        [Fact]
        public void BrowseChoosesTheNotificationFolderAndTheLogFile()
        {
            using (ClientProgram client = new ClientProgram())
            {
                // The path is preset so that OK returns it. The assert below shows that the client
                // adds a trailing backslash to the chosen folder.
                client.Window.Set("notificationFolderBrowserDialog", "SelectedPath", service.WorkDir);
                client.Window.Click("browseNotificationFolder");
                // The folder browser is modal, so Click returns while it is still open.
                Assert.NotNull(client.Window.Dialog());
                client.Window.Answer(DialogResult.OK);
                Assert.Equal(service.WorkDir + "\\", client.Window.Get("guiNotificationFolderTextBox", "Text"));

                client.Window.Click("browseLogFolder");
                // The log file chooser is found by its title. OK takes the name it offers, which
                // ends in EmailServiceLog.txt.
                WaitForDialog(client.Window, "Choose or create the log file");
                client.Window.Answer(DialogResult.OK);
                Assert.EndsWith("EmailServiceLog.txt", (String)client.Window.Get("guiLogFolderTextBox", "Text"));
            }
        }

        [Fact]
        public void ChosenLanguageIsStoredAndAppliedAtTheNextStart()
        {
            using (ClientProgram client = new ClientProgram())
            {
                client.Window.Set("languageComboBox", "Text", "Deutsch");
                // The new language is stored at once but applies only at the next start: the label
                // shows and the button text stays English.
                Assert.Equal(true, client.Window.Get("restartLabel", "Visible"));
                Assert.Equal("Connect", client.Window.Get("connectButton", "Text"));
            }
            // A new client domain reads the stored language from the fixture's XDG_DATA_HOME.
            using (ClientProgram client = new ClientProgram())
            {
                Assert.Equal("Deutsch", client.Window.Get("languageComboBox", "Text"));
                Assert.Equal("Verbinden", client.Window.Get("connectButton", "Text"));
                Assert.Equal("Getrennt", client.Window.Get("connectionState", "Text"));
                // Set back to English because later tests share the stored language and expect
                // English.
                client.Window.Set("languageComboBox", "Text", "English");
            }
        }
    }
}
