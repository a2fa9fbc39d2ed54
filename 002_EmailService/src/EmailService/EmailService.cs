using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.ServiceProcess;
using System.Threading;
using CommLib;

namespace EmailService
{
    /// <summary>
    /// The Windows service. It serves its EmailConfiguration by .NET Remoting and runs the
    /// transmitter, which sends each notification file of the notification folder as an e-mail.
    /// </summary>
    public class EmailService : ServiceBase
    {
        public readonly Int32 CONST_SUCCESS = 0;
        public readonly Int32 CONST_STOP_SERVICE = 1;
        public readonly Int32 CONST_FAIL_EMAIL = 2;
        public readonly Int32 CONST_RETRY_CONNECT = 3;

        private EmailConfiguration configuration;
        private EMailManager eMailManager;
        private FileManager fileManager;
        private TcpChannel tcpChannel;
        private Thread transmitterThread;
        // Set by a change notice and by the stop of the service, so that the transmitter wakes up.
        private AutoResetEvent p_wakeUp = new AutoResetEvent(false);
        private volatile Boolean p_stopping = false;
        private volatile Boolean p_settingsChanged = false;

        public EmailService()
        {
            ServiceName = "EmailService";
            eMailManager = new EMailManager(this);
            fileManager = new FileManager(this);
            configuration = new EmailConfiguration(this, new NotifyCallback(notify));
        }

        public static void Main()
        {
            ServiceBase.Run(new EmailService());
        }

        protected override void OnStart(String[] args)
        {
            tcpChannel = new TcpChannel(9998);
            // Mono cannot secure a TCP channel. The client registers its channel by the same rule.
            ChannelServices.RegisterChannel(tcpChannel, Type.GetType("Mono.Runtime") == null);
            RemotingServices.Marshal(configuration, "EmailServiceConfiguration", typeof(EmailConfigurationInterface));
            log("Service started", true);
            transmitterThread = new Thread(transmit);
            transmitterThread.Start();
        }

        protected override void OnStop()
        {
            p_stopping = true;
            p_wakeUp.Set();
            transmitterThread.Join();
            RemotingServices.Disconnect(configuration);
            ChannelServices.UnregisterChannel(tcpChannel);
            log("Service stopped", true);
        }

        public void log(String m_text, Boolean m_forFile)
        {
            configuration.logEvent(m_text, m_forFile);
        }

        // The exception text goes to the log file only.
        public void log(String m_text, String m_exceptionText, Boolean m_forFile)
        {
            configuration.logEvent(m_text, m_forFile);
            configuration.writeLogFile(m_exceptionText);
        }

        // Bound to the configuration's notify: the change notice, after which the transmitter
        // takes the new settings.
        private void notify(String m_text)
        {
            p_settingsChanged = true;
            p_wakeUp.Set();
        }

        // Sends one mail with the default subject, by the stored SMTP settings.
        public Int32 sendMail(String m_destinationAddress, String m_messageText)
        {
            ServiceSettings settings = ServiceSettings.Default;
            return eMailManager.sendMessage(settings._settingLogin,
                settings._settingPassword,
                settings._settingServerAddress,
                settings._settingPort,
                settings._settingServerSsl,
                settings._settingSourceAddress,
                m_destinationAddress,
                settings._settingDefaultEmailSubject,
                m_messageText);
        }

        private void transmit()
        {
            while (!p_stopping)
            {
                p_wakeUp.WaitOne(transmitFiles());
            }
        }

        /// <summary>
        /// One scan of the notification folder. Returns the time to wait before the next scan:
        /// until the next change notice while the run state is off.
        /// </summary>
        private Int32 transmitFiles()
        {
            ServiceSettings settings = ServiceSettings.Default;
            if (!settings._settingServerRunState)
            {
                return Timeout.Infinite;
            }
            if (p_settingsChanged || !eMailManager.SMTPTested())
            {
                p_settingsChanged = false;
                if (eMailManager.testEmailSettings(settings._settingLogin,
                        settings._settingPassword,
                        settings._settingSourceAddress,
                        settings._settingServerAddress,
                        settings._settingPort,
                        settings._settingServerSsl) == CONST_STOP_SERVICE)
                {
                    return stopTransmitter();
                }
            }
            try
            {
                foreach (String m_filename in fileManager.getFileList(settings._settingNotificationFolder))
                {
                    if (p_stopping || p_settingsChanged)
                    {
                        break;
                    }
                    // [NotificationID, Message, version]: the NotificationID is the recipient.
                    String[] m_notification = fileManager.readXMLfromFile(m_filename);
                    if (m_notification == null)
                    {
                        fileManager.sendToFailed(m_filename);
                        continue;
                    }
                    Int32 m_result = sendMail(m_notification[0], m_notification[1]);
                    if (m_result == CONST_SUCCESS)
                    {
                        fileManager.fileDelete(m_filename);
                    }
                    else if (m_result == CONST_FAIL_EMAIL)
                    {
                        fileManager.sendToFailed(m_filename);
                    }
                    else if (m_result == CONST_RETRY_CONNECT)
                    {
                        return settings._settingConnectionRetryDelay;
                    }
                    else
                    {
                        return stopTransmitter();
                    }
                    p_wakeUp.WaitOne(settings._settingSendDelay);
                }
            }
            catch (Exception m_err)
            {
                log("Error : " + m_err.Message, m_err.ToString(), false);
            }
            return settings._settingSendDelay;
        }

        // The service and its configuration object stay up, so that the settings can be mended.
        private Int32 stopTransmitter()
        {
            configuration.setServiceRunState(false);
            log("Transmitter stopped: run state set off", true);
            return Timeout.Infinite;
        }
    }
}
