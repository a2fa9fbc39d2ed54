/*
 * Serves the service's settings and event log to remote callers. Each getter reads the shared
 * ServiceSettings.Default that the transmitter also reads. Each setter stores one value and saves
 * it at once. Setting values does not wake the transmitter, so a caller ends a batch of changes
 * with notify: it logs the text and calls back into the service, which then re-tests the SMTP
 * settings before sending. Event lines collect in memory for getEventLog and, when asked, also go
 * to the log file.
 */
using System;
using System.Collections;
using System.IO;
using CommLib;

namespace EmailService
{
    /// <summary>
    /// The configuration object that the service serves by .NET Remoting. Each getter/setter pair
    /// reads and stores one ServiceSettings value; every setter saves, so the values survive a
    /// restart of the service.
    /// </summary>
    public class EmailConfiguration : MarshalByRefObject, EmailConfigurationInterface
    {
        private EmailService parentService;
        // Called by notify, so that the service takes the new settings.
        private NotifyCallback p_notifyCallback;
        /// <summary>
        /// Holds every line logged since the service started, in order. It is also the lock held
        /// around both list changes and file appends.
        /// </summary>
        private ArrayList p_eventLog = new ArrayList();

        public EmailConfiguration(EmailService parent, NotifyCallback m_notifyCallback)
        {
            // Set the parent service
            parentService = parent;
            p_notifyCallback = m_notifyCallback;
        }

        // The served object lives as long as the service, not only for a lease.
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// This is the same instance that EmailService reads on each scan, so a saved value such as
        /// the send delay applies from the transmitter's next scan without a restart.
        /// </summary>
        private ServiceSettings settings
        {
            get { return ServiceSettings.Default; }
        }

        // The transmitter saves too: two saves at once would corrupt the stored file.
        private void save()
        {
            lock (settings)
            {
                settings.Save();
            }
        }

        public void notify(String m_text)
        {
            logEvent(m_text, true);
            // In EmailService the callback ignores the text: it only sets the change flag and
            // wakes the transmitter.
            p_notifyCallback(m_text);
        }

        public void notifySendTestMail(String m_testEmailAddress, String m_testText)
        {
            // Runs synchronously on the remote caller's thread. Any result other than
            // CONST_SUCCESS, including the retry and stop codes, is logged as not sent.
            if (parentService.sendMail(m_testEmailAddress, m_testText) == parentService.CONST_SUCCESS)
            {
                logEvent("Test mail sent to " + m_testEmailAddress, true);
            }
            else
            {
                logEvent("Test mail to " + m_testEmailAddress + " not sent", true);
            }
        }

        public void logEvent(String m_eventText, Boolean m_forFile)
        {
            lock (p_eventLog)
            {
                p_eventLog.Add(m_eventText);
            }
            // Passing false keeps the line in memory only, which writeLogFile's own error path
            // depends on.
            if (m_forFile)
            {
                writeLogFile(m_eventText);
            }
        }

        // Appends the text to the log file when a log path is set.
        public void writeLogFile(String m_text)
        {
            String logPath = settings._settingLogPath;
            if ((logPath == null) || (logPath.Length == 0))
            {
                return;
            }
            try
            {
                lock (p_eventLog)
                {
                    // Runs under the same lock as the list, so two threads never append to the
                    // file at the same time.
                    File.AppendAllText(logPath, m_text + Environment.NewLine);
                }
            }
            catch (Exception m_err)
            {
                // This is logged with forFile false, because writing the failure to the failing
                // file would call writeLogFile again.
                logEvent("Error writing log file: " + m_err.Message, false);
            }
        }

        public ArrayList getEventLog()
        {
            lock (p_eventLog)
            {
                // Returns a copy taken under the lock, so the caller gets a snapshot that later
                // lines do not change.
                return new ArrayList(p_eventLog);
            }
        }

        public String getLogPath()
        {
            return settings._settingLogPath;
        }

        /// <summary>
        /// A null or empty path turns file logging off, because writeLogFile returns early on it.
        /// </summary>
        public void setLogPath(String m_logPath)
        {
            settings._settingLogPath = m_logPath;
            save();
        }

        public String getDefaultEmailSubject()
        {
            return settings._settingDefaultEmailSubject;
        }

        public void setDefaultEmailSubject(String m_defaultEmailSubject)
        {
            settings._settingDefaultEmailSubject = m_defaultEmailSubject;
            save();
        }

        public String getSourceAddress()
        {
            return settings._settingSourceAddress;
        }

        public void setSourceAddress(String m_sourceAddress)
        {
            settings._settingSourceAddress = m_sourceAddress;
            save();
        }

        public String getServerAddress()
        {
            return settings._settingServerAddress;
        }

        public void setServerAddress(String m_serverAddress)
        {
            settings._settingServerAddress = m_serverAddress;
            // The next sendMail uses the new address. The SMTP test in transmitFiles runs again
            // only after notify.
            save();
        }

        public Int32 getServerPort()
        {
            return settings._settingPort;
        }

        public void setServerPort(Int32 m_serverPort)
        {
            settings._settingPort = m_serverPort;
            save();
        }

        public String getLogin()
        {
            return settings._settingLogin;
        }

        public void setLogin(String m_login)
        {
            settings._settingLogin = m_login;
            save();
        }

        public String getPassword()
        {
            return settings._settingPassword;
        }

        public void setPassword(String m_password)
        {
            settings._settingPassword = m_password;
            save();
        }

        public String getNotificationFolder()
        {
            return settings._settingNotificationFolder;
        }

        public void setNotificationFolder(String m_notificationFolder)
        {
            settings._settingNotificationFolder = m_notificationFolder;
            save();
        }

        public Boolean getServiceRunState()
        {
            return settings._settingServerRunState;
        }

        public void setServiceRunState(Boolean m_serviceRunState)
        {
            // The service itself also sets this to false when the SMTP test or a send asks to
            // stop. It then waits with no timeout and resumes only when notify wakes it after this
            // is set back to true.
            settings._settingServerRunState = m_serviceRunState;
            save();
        }

        public Boolean getServerSsl()
        {
            return settings._settingServerSsl;
        }

        public void setServerSsl(Boolean serverSsl)
        {
            settings._settingServerSsl = serverSsl;
            save();
        }

        public Int32 getSendDelay()
        {
            return settings._settingSendDelay;
        }

        public void setSendDelay(Int32 m_sendDelay)
        {
            // Milliseconds. The transmitter waits this long after each mail and between scans; for
            // example, 300 gives a pause of 0.3 s.
            settings._settingSendDelay = m_sendDelay;
            save();
        }

        public Int32 getConnectionRetryDelay()
        {
            return settings._settingConnectionRetryDelay;
        }

        public void setConnectionRetryDelay(Int32 m_connectionRetryDelay)
        {
            // Milliseconds that a scan returns after a send reports CONST_RETRY_CONNECT. The "5"
            // seconds the client shows arrives here as 5000, as the tests check.
            settings._settingConnectionRetryDelay = m_connectionRetryDelay;
            save();
        }
    }
}
