/*
 * Starts two processes once for the whole test collection: an aiosmtpd server on a free loopback
 * port, then the service under mono-service. It then gives tests remoting proxies, the mail
 * server's output and wait helpers. The order matters. The SMTP server is up before the service
 * starts, and the client channel is registered before any Remote call. Dispose undoes this in
 * reverse: it stops the service, kills the mail server and deletes the work directory.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The service as the README starts it (mono-service), and aiosmtpd on 127.0.0.1 as its mail
    /// server, shared by all tests.
    /// </summary>
    public class ServiceFixture : IDisposable
    {
        public static readonly String BinDir = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// Unique per run, so that the lock file, logs, notification folders and the client's
        /// stored language never mix with another run.
        /// </summary>
        public readonly String WorkDir = Path.Combine(Path.GetTempPath(), "mailtests-" + Guid.NewGuid().ToString("N"));
        public readonly Int32 SmtpPort;
        private readonly StringBuilder smtpOutput = new StringBuilder();
        private Process smtpServer;

        public ServiceFixture()
        {
            Directory.CreateDirectory(WorkDir);
            // The client stores its language under Mono's local application data.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", WorkDir);
            // Deletes folders that match the service exe's name and were left by earlier runs, so
            // that their state cannot carry over.
            foreach (String old in Directory.GetDirectories(BinDir, "EmailService.exe_Url_*"))
            {
                Directory.Delete(old, true);
            }
            // Port 0 makes the system choose a free port. The listener stops at once so that
            // aiosmtpd can bind the same number.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            SmtpPort = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // -u keeps Python from buffering its output, so each received mail reaches Mails as
            // soon as it arrives.
            smtpServer = Run("/usr/bin/python3", "-u -m aiosmtpd -n -l 127.0.0.1:" + SmtpPort, true);
            // Output lines arrive on another thread, so appends and the Mails getter share the
            // lock.
            smtpServer.OutputDataReceived += (s, e) => { lock (smtpOutput) smtpOutput.AppendLine(e.Data); };
            smtpServer.BeginOutputReadLine();
            WaitFor(() => Connects(SmtpPort), "SMTP server up");
            // Registers a client channel with no listening port, for the proxies that Remote
            // returns. It is unsecured, as the service's own channel is under Mono.
            ChannelServices.RegisterChannel(new TcpChannel(), false);
            StartService();
        }

        public String Mails
        {
            get { lock (smtpOutput) return smtpOutput.ToString(); }
        }

        public EmailConfigurationInterface Remote
        {
            get
            {
                // Each call builds a new proxy. No connection is made until one of its methods is
                // called.
                return (EmailConfigurationInterface)Activator.GetObject(typeof(EmailConfigurationInterface),
                    "tcp://localhost:9998/EmailServiceConfiguration");
            }
        }

        public String Log
        {
            // getEventLog returns a copy of the service's whole log, and ToArray with the type
            // turns it into a String array.
            get { return String.Join("\n", (String[])Remote.getEventLog().ToArray(typeof(String))); }
        }

        public void StartService()
        {
            // mono-service starts the service in the background and exits. The -l lock file holds
            // the process id that StopService reads, and port 9998 answering means OnStart has
            // registered the channel.
            Run("mono-service", "-l:" + Path.Combine(WorkDir, "service.lock") + " -n:EmailService "
                + Path.Combine(BinDir, "EmailService.exe"), false).WaitForExit();
            WaitFor(() => Connects(9998), "service up");
        }

        public void StopService()
        {
            // kill sends SIGTERM. The service counts as down only once port 9998 refuses
            // connections and the lock file is gone.
            Run("kill", File.ReadAllText(Path.Combine(WorkDir, "service.lock")).Trim(), false).WaitForExit();
            WaitFor(() => !Connects(9998) && !File.Exists(Path.Combine(WorkDir, "service.lock")), "service down");
        }

        // The settings of a working transmitter, with a new notification folder.
        public String Configure()
        {
            // Each call makes a new folder, so files from earlier tests never reach this test's
            // transmitter.
            String folder = Path.Combine(WorkDir, Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(folder);
            EmailConfigurationInterface remote = Remote;
            remote.setServerAddress("127.0.0.1");
            remote.setServerPort(SmtpPort);
            remote.setServerSsl(false);
            remote.setLogin("");
            remote.setPassword("");
            remote.setSourceAddress("service@example.com");
            remote.setDefaultEmailSubject("Notification");
            remote.setNotificationFolder(folder);
            remote.setSendDelay(300);
            remote.setConnectionRetryDelay(5000);
            remote.setLogPath(Path.Combine(WorkDir, "service.log"));
            // The run state is set last and notify follows, because the setters do not wake the
            // transmitter. notify makes it re-test the new SMTP settings before it sends.
            remote.setServiceRunState(true);
            remote.notify("Data have changed event!");
            return folder;
        }

        public static void WriteNotification(String path, String version, String id, String message)
        {
            // The values go into the XML unescaped, so test texts must not contain markup
            // characters. The transmitter sends the Message to the NotificationID.
            File.WriteAllText(path, "<?xml version=\"1.0\"?><Notification><NotificationMessageIID>" + version
                + "</NotificationMessageIID><NotificationID>" + id + "</NotificationID><Message>" + message
                + "</Message></Notification>");
        }

        public static void WaitFor(Func<Boolean> condition, String what, Int32 seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                // Fails the test by assertion once the time is up. Otherwise it checks again every
                // 100 ms.
                Assert.True(DateTime.Now < end, "Timed out waiting for: " + what);
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// True when something accepts a TCP connection on that loopback port. It tells whether a
        /// server is up or down.
        /// </summary>
        private static Boolean Connects(Int32 port)
        {
            try
            {
                using (TcpClient client = new TcpClient("127.0.0.1", port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static Process Run(String file, String arguments, Boolean readOutput)
        {
            ProcessStartInfo info = new ProcessStartInfo(file, arguments);
            info.UseShellExecute = false;
            // Only aiosmtpd's output is redirected. mono-service and kill write to the test run's
            // own console.
            info.RedirectStandardOutput = readOutput;
            return Process.Start(info);
        }

        public void Dispose()
        {
            // The service stops first, while its port and lock file still show its state. Then the
            // mail server is killed and the work directory with logs and settings is deleted.
            StopService();
            smtpServer.Kill();
            Directory.Delete(WorkDir, true);
        }
    }

    /// <summary>
    /// Binds ServiceFixture to the "service" collection that ClientTests joins, so all of its tests
    /// share one instance.
    /// </summary>
    [CollectionDefinition("service")]
    public class ServiceCollection : ICollectionFixture<ServiceFixture>
    {
    }
}
