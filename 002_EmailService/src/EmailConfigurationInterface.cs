using System;
using System.Collections;

/*
 * This is the interface that gives access to the event log and the
 * configuration information.
 */

public interface EmailConfigurationInterface
{
    // Adds the specified text to the log.
    void notify(String m_text);

    /// <summary>
    /// Unlike the rest of the interface, this member has no matching getter or setter. It stores no
    /// value that another member here returns.
    /// </summary>
    void notifySendTestMail(String m_testEmailAddress, String m_testText);

    // Adds the specified text to the event log
    void logEvent(String m_eventText, Boolean m_forFile);

    // Gets the stored log
    ArrayList getEventLog();

    // returns the m_LogPath member
    String getLogPath();

    // sets the m_LogPath member 
    void setLogPath(String m_logPath);

    // returns the default email subject from the EmailConfiguration object
    String getDefaultEmailSubject();

    // sets the default email subject in the EmailConfiguration object
    void setDefaultEmailSubject(String m_defaultEmailSubject);

    // returns the m_SourceAddress member from the EmailConfiguration object
    String getSourceAddress();

    // sets the m_SourceAddress member in the EmailConfiguration object
    void setSourceAddress(String m_sourceAddress);

    // returns the m_ServerAddress member from the EmailConfiguration object
    String getServerAddress();

    // sets the m_ServerAddress member in the EmailConfiguration object
    void setServerAddress(String m_serverAddress);

    // returns the port member from the EmailConfiguration object
    Int32 getServerPort();

    // sets the port member in the EmailConfiguration object
    void setServerPort(Int32 m_serverPort);

    // returns the m_Login member from the EmailConfiguration object
    String getLogin();

    // sets the m_Login member in the EmailConfiguration object
    void setLogin(String m_login);

    // returns the m_Password member from the EmailConfiguration object
    String getPassword();

    // sets the m_Password member in the EmailConfiguration object
    void setPassword(String m_password);

    // returns the m_NotificationFolder member from the EmailConfiguration object
    String getNotificationFolder();

    // sets the m_NotificationFolder member in the EmailConfiguration object
    void setNotificationFolder(String m_notificationFolder);

    // returns if the service should be started or not
    Boolean getServiceRunState();

    // sets the service start state
    void setServiceRunState(Boolean m_serviceRunState);

    // returns if SSL should be used
    Boolean getServerSsl();

    // sets the server SSL state
    void setServerSsl(Boolean serverSsl);

    // returns email sent delay
    Int32 getSendDelay();

    // sets email sent delay
    void setSendDelay(Int32 m_sendDelay);

    // returns connection retry delay
    Int32 getConnectionRetryDelay();

    // sets connection retry delay
    void setConnectionRetryDelay(Int32 m_connectionRetryDelay);
}
