/*
 * Drives a running mail notification service end to end through the fixture's Remote configuration
 * interface, its notification folder, its captured mails and its event log. Each test writes
 * settings or notification XML files, then polls with WaitFor until the service has sent, deleted
 * or renamed them, and checks Mails and Log for the result. Settings, retries, transmitter stop
 * and restart, folder loss, log routing and test mails are each covered by one test.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit runs tests in the same collection one after another, so these tests do not act on the
    /// service at the same time.
    /// </summary>
    [Collection("service")]
    public class ServiceTests
    {
        private readonly ServiceFixture service;

        /// <summary>
        /// xUnit supplies the fixture instance, and every test reaches the service only through it.
        /// </summary>
        public ServiceTests(ServiceFixture m_service)
        {
            service = m_service;
        }

        [Fact]
        public void ServesEachSettingAndKeepsItOverARestart()
        {
            // Every setting is given a value that can be told apart from the others, so the
            // asserts after the restart show that each one was saved on its own.
            EmailConfigurationInterface remote = service.Remote;
            remote.setServerAddress("mail.example.com");
            remote.setServerPort(2626);
            remote.setLogin("user");
            remote.setPassword("secret");
            remote.setSourceAddress("from@example.com");
            remote.setDefaultEmailSubject("Subject");
            remote.setNotificationFolder("/tmp/notifications/");
            remote.setLogPath("/tmp/service.log");
            remote.setServiceRunState(false);
            remote.setServerSsl(true);
            remote.setSendDelay(700);
            remote.setConnectionRetryDelay(9000);

            // Stopping and starting the service checks that the values outlast the process rather
            // than only being held in memory.
            service.StopService();
            service.StartService();

            // Remote is read again after the restart, so the getters go through the fixture's
            // current Remote.
            remote = service.Remote;
            Assert.Equal("mail.example.com", remote.getServerAddress());
            Assert.Equal(2626, remote.getServerPort());
            Assert.Equal("user", remote.getLogin());
            Assert.Equal("secret", remote.getPassword());
            Assert.Equal("from@example.com", remote.getSourceAddress());
            Assert.Equal("Subject", remote.getDefaultEmailSubject());
            Assert.Equal("/tmp/notifications/", remote.getNotificationFolder());
            Assert.Equal("/tmp/service.log", remote.getLogPath());
            Assert.False(remote.getServiceRunState());
            Assert.True(remote.getServerSsl());
            Assert.Equal(700, remote.getSendDelay());
            Assert.Equal(9000, remote.getConnectionRetryDelay());
            // The log must also show the restart itself.
            Assert.Contains("Service started", service.Log);
        }

        [Fact]
        public void SendsEachNotificationAndDeletesIt()
        {
            String folder = service.Configure();
            ServiceFixture.WriteNotification(folder + "a.xml", "1.2.0", "first@example.com", "First message");
            ServiceFixture.WriteNotification(folder + "b.xml", "1.2.0", "second@example.com", "Second message");

            // An empty folder shows that both files were handled, but not that the second mail has
            // reached Mails yet, so there is a second wait.
            ServiceFixture.WaitFor(() => Directory.GetFiles(folder).Length == 0, "both files sent");
            ServiceFixture.WaitFor(() => service.Mails.Contains("Second message"), "second mail");
            Assert.Contains("To: first@example.com", service.Mails);
            Assert.Contains("First message", service.Mails);
            Assert.Contains("To: second@example.com", service.Mails);
        }

        [Fact]
        public void RenamesNotificationsThatCannotBeSentToFailed()
        {
            String folder = service.Configure();
            // Version 1.1.0 fails the version check, while the other two files use 1.2.0 and fail
            // for other reasons.
            ServiceFixture.WriteNotification(folder + "version.xml", "1.1.0", "x@example.com", "Old version");
            // This XML has a version and message but no recipient element, which the service
            // reports as a missing NotificationID.
            File.WriteAllText(folder + "noid.xml", "<Notification><NotificationMessageIID>1.2.0</NotificationMessageIID><Message>m</Message></Notification>");
            ServiceFixture.WriteNotification(folder + "address.xml", "1.2.0", "not an address", "Bad recipient");

            // Failed files keep their name with .Failed appended, so none of the three still
            // matches *.xml.
            ServiceFixture.WaitFor(() => Directory.GetFiles(folder, "*.Failed").Length == 3, "three failed files");
            Assert.Empty(Directory.GetFiles(folder, "*.xml"));
            Assert.Contains("XML file does not contain the correct version number", service.Log);
            Assert.Contains("NotificationID not found in XML", service.Log);
            Assert.DoesNotContain("Bad recipient", service.Mails);
        }

        [Fact]
        public void RetriesTheConnectionUntilTheServerAnswers()
        {
            String folder = service.Configure();
            EmailConfigurationInterface remote = service.Remote;
            remote.setConnectionRetryDelay(1000);
            // A one second retry delay keeps the wait short, and port 1 makes each connection
            // attempt fail.
            remote.setServerPort(1);
            ServiceFixture.WriteNotification(folder + "retry.xml", "1.2.0", "retry@example.com", "Sent after retry");

            ServiceFixture.WaitFor(() => service.Log.Contains("Error: (9)"), "failed connection");
            // While the connection keeps failing, the notification file stays in the folder.
            Assert.True(File.Exists(folder + "retry.xml"));
            // Putting the real SMTP port back lets the next retry succeed without any change
            // notice.
            remote.setServerPort(service.SmtpPort);
            ServiceFixture.WaitFor(() => service.Mails.Contains("Sent after retry"), "mail after retry");
            ServiceFixture.WaitFor(() => !File.Exists(folder + "retry.xml"), "file deleted");
        }

        [Fact]
        public void StopsTheTransmitterOnBadSettingsUntilAChangeNoticeStartsIt()
        {
            String folder = service.Configure();
            EmailConfigurationInterface remote = service.Remote;
            // Port 0 is rejected when the change notice is handled, which logs error 15 and turns
            // the run state off.
            remote.setServerPort(0);
            remote.notify("Data have changed event!");
            ServiceFixture.WaitFor(() => !remote.getServiceRunState(), "transmitter stopped");
            Assert.Contains("Error: (15)", service.Log);

            ServiceFixture.WriteNotification(folder + "later.xml", "1.2.0", "later@example.com", "Sent after the notice");
            remote.setServerPort(service.SmtpPort);
            // Setting the run state alone does not send anything: the file must still be there
            // until the notice below is given.
            remote.setServiceRunState(true);
            Assert.True(File.Exists(folder + "later.xml"));
            remote.notify("Data have changed event!");
            ServiceFixture.WaitFor(() => service.Mails.Contains("Sent after the notice"), "mail after the notice");
        }

        [Fact]
        public void ScansAgainAfterAMissingFolder()
        {
            String folder = service.Configure();
            // The folder is empty after Configure, so Delete succeeds and the next scan logs that
            // the folder cannot be found.
            Directory.Delete(folder);
            ServiceFixture.WaitFor(() => service.Log.Contains("Could not find"), "folder error logged");
            Directory.CreateDirectory(folder);
            ServiceFixture.WriteNotification(folder + "c.xml", "1.2.0", "third@example.com", "After the folder came back");
            ServiceFixture.WaitFor(() => service.Mails.Contains("After the folder came back"), "mail from the new folder");
        }

        [Fact]
        public void LogsEventsAndWritesFileBoundOnesAndExceptionsToTheLogFile()
        {
            String folder = service.Configure();
            EmailConfigurationInterface remote = service.Remote;
            // The second argument decides whether the event is also written to the log file, and
            // both entries appear in Log either way.
            remote.logEvent("Only in the list", false);
            remote.logEvent("Also in the file", true);
            // Unclosed XML makes parsing throw, which should rename the file to .Failed.
            File.WriteAllText(folder + "broken.xml", "<Notification>");

            ServiceFixture.WaitFor(() => File.Exists(folder + "broken.xml.Failed"), "broken file failed");
            String file = File.ReadAllText(remote.getLogPath());
            Assert.Contains("Only in the list", service.Log);
            Assert.Contains("Also in the file", service.Log);
            Assert.Contains("Error reading XML file content", service.Log);
            Assert.DoesNotContain("Only in the list", file);
            Assert.Contains("Also in the file", file);
            // The exception type goes only to the file, while Log holds just the short error text.
            Assert.Contains("System.Xml.XmlException", file);
            Assert.DoesNotContain("System.Xml.XmlException", service.Log);
        }

        [Fact]
        public void SendsATestMailAndLogsTheOutcome()
        {
            service.Configure();
            service.Remote.notifySendTestMail("tester@example.com", "Test mail text");
            ServiceFixture.WaitFor(() => service.Mails.Contains("Test mail text"), "test mail");
            Assert.Contains("To: tester@example.com", service.Mails);
            Assert.Contains("Test mail sent to tester@example.com", service.Log);

            // An invalid address is checked at once, without WaitFor, so its log entry must
            // already be there when the call returns.
            service.Remote.notifySendTestMail("not an address", "Never sent");
            Assert.Contains("Test mail to not an address not sent", service.Log);
        }
    }
}
