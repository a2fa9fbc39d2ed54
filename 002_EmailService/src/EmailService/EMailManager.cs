/*
 * Applies SMTP settings to an SmtpClient, either only to check that the values are accepted
 * (testEmailSettings) or to build and send one plain message (sendMessage). Both methods report
 * each failure through the parent service's log with a numbered tag, so each catch site can be
 * told apart. Neither throws; both answer with one of the parent's CONST_ status codes.
 * sendMessage picks that code by cause, telling the caller to stop the service, fail just this
 * email or retry the connection. The p_settingsTested flag is shared by both methods and read
 * through SMTPTested.
 */
using System;
using System.Net;
using System.Net.Mail;

namespace EmailService
{
    public class EMailManager
    {
        /// <summary>
        /// Owner that supplies the log method and every status code constant returned here.
        /// </summary>
        private EmailService parentService;

        /// <summary>
        /// Set true once a client has been configured without an exception. testEmailSettings
        /// clears it first, so a failed test leaves it false, while a configuration failure in
        /// sendMessage leaves the previous value.
        /// </summary>
        private Boolean p_settingsTested = false;

        public EMailManager(EmailService parent)
        {
            // Set the parent service
            parentService = parent;
        }

        /// <summary>
        /// Applies the settings to a throwaway SmtpClient and reports whether that raised an
        /// exception. Nothing is sent here, so CONST_SUCCESS does not mean the server is reachable
        /// or the login is accepted.
        /// </summary>
        public int testEmailSettings(String m_username,
                String m_password,
                String m_sourceAddress,
                String m_serverAddress,
                Int32 m_port,
                Boolean m_ssl)
        {
            String strError = "Error: ";
            p_settingsTested = false;
            try
            {
                using SmtpClient m_SmtpClient = new SmtpClient();

                // Turned off so the identity of the account the process runs as is not offered to
                // the server.
                m_SmtpClient.UseDefaultCredentials = false;

                // Credentials are attached only when both login and password are non-empty;
                // otherwise the client talks to the server unauthenticated. A null login or
                // password throws here and is reported as tag (15).
                if ((m_username.Length != 0) && (m_password.Length != 0))
                {
                    NetworkCredential m_NetworkCredential =
                                    new NetworkCredential(m_username,
                                                          m_password);

                    m_SmtpClient.Credentials = m_NetworkCredential;
                }
                m_SmtpClient.EnableSsl = m_ssl;
                m_SmtpClient.Host = m_serverAddress;
                // A port of 0 or less is rejected by the Port setter and reaches the general
                // handler as tag (15).
                m_SmtpClient.Port = m_port;
                p_settingsTested = true;
                return parentService.CONST_SUCCESS;
            }
            catch (InvalidOperationException m_err)
            {
                // Logs the inner exception's message when present, otherwise the exception's own,
                // followed by the full exception text; the last argument is true in this method
                // and false in sendMessage.
                parentService.log(strError + "(11)" + (m_err.InnerException != null ? m_err.InnerException.Message : m_err.Message), m_err.ToString() ,true);
                return parentService.CONST_STOP_SERVICE;
            }
            catch (SmtpFailedRecipientException m_err)
            {
                // SmtpFailedRecipientException derives from SmtpException, so its handler has to
                // stay above the SmtpException one; C# rejects the reverse order.
                parentService.log(strError + "(12)" + (m_err.InnerException != null ? m_err.InnerException.Message : m_err.Message), m_err.ToString(), true);
                return parentService.CONST_STOP_SERVICE;
            }
            catch (FormatException m_err)
            {
                parentService.log(strError + "(13)" + (m_err.InnerException != null ? m_err.InnerException.Message : m_err.Message), m_err.ToString(), true);
                return parentService.CONST_STOP_SERVICE;
            }
            catch (SmtpException m_err)
            {
                parentService.log(strError + "(14)" + (m_err.InnerException != null ? m_err.InnerException.Message : m_err.Message), m_err.ToString(), true);
                return parentService.CONST_STOP_SERVICE;
            }
            catch (Exception m_err)
            {
                parentService.log(strError + "(15)" + (m_err.InnerException != null ? m_err.InnerException.Message : m_err.Message), m_err.ToString(), true);
                // Every failure in this method stops the service, whatever its type.
                return parentService.CONST_STOP_SERVICE;
            }
        }

        /// <summary>
        /// True only after a configuration step in either method finished without throwing.
        /// </summary>
        public Boolean SMTPTested()
        {
            return p_settingsTested;
        }

        /// <summary>
        /// Works in two phases: configuring the client (tags 1 to 5, all stopping the service) and
        /// building and sending the message (tags 6 to 10, mapped by cause). Returns CONST_SUCCESS
        /// only after Send returns without an exception.
        /// </summary>
        public Int32 sendMessage(String        m_username,
                         String        m_password,
                         String        m_serverAddress,
                         Int32         m_port,
                         Boolean       m_ssl,
                         String        m_sourceAddress,
                         String        m_destinationAddress,
                         String        m_subjectText,
                         String        m_messageText)
        {
            // The client and message below are using declarations, so both are disposed on every
            // return path, including the early error returns.
            String strError = "Error: ";
            /* Create an SMTP Client*/
            using SmtpClient m_SmtpClient = new SmtpClient();

            /* Create a Mail Message*/
            using MailMessage m_MailMessage = new MailMessage();

            /* Set any logon credentials */
            try
            {
                m_SmtpClient.UseDefaultCredentials = false;

                // Same rule as in testEmailSettings: no credentials unless both values are
                // non-empty, and a null value lands in the general handler as tag (5).
                if ((m_username.Length != 0) && ( m_password.Length != 0))
                {
                    NetworkCredential m_NetworkCredential =
                                    new NetworkCredential(m_username,
                                                          m_password);

                    m_SmtpClient.Credentials = m_NetworkCredential;
                }
                m_SmtpClient.EnableSsl = m_ssl;
                m_SmtpClient.Host = m_serverAddress;
                // A port of 0 or less is rejected by this setter and ends as tag (5), stopping the
                // service.
                m_SmtpClient.Port = m_port;
                // Marked tested before anything is sent, so SMTPTested can be true even when the
                // send below fails.
                p_settingsTested = true;
            }
            catch (InvalidOperationException m_err)
            {
                if (m_err.InnerException != null)
                {
                    parentService.log(strError + "(1)" + m_err.InnerException.Message, m_err.ToString() ,false);
                }
                else
                {
                    parentService.log(strError + "(1)" + m_err.Message, m_err.ToString(), false);
                }
                // Any failure while configuring the client stops the service, regardless of its
                // type.
                return parentService.CONST_STOP_SERVICE;
            }
            catch (SmtpFailedRecipientException m_err)
            {
                if (m_err.InnerException != null)
                {
                    parentService.log(strError + "(2)" + m_err.InnerException.Message, m_err.ToString(), false);
                }
                else
                {
                    parentService.log(strError + "(2)" + m_err.Message, m_err.ToString(), false);
                }
                return parentService.CONST_STOP_SERVICE;
            }
            catch (FormatException m_err)
            {
                if (m_err.InnerException != null)
                {
                    parentService.log(strError + "(3)" + m_err.InnerException.Message, m_err.ToString(), false);
                }
                else
                {
                    parentService.log(strError + "(3)" + m_err.Message, m_err.ToString(), false);
                }
                return parentService.CONST_STOP_SERVICE;
            }
            catch (SmtpException m_err)
            {
                if (m_err.InnerException != null)
                {
                    parentService.log(strError + "(4)" + m_err.InnerException.Message, m_err.ToString(), false);
                }
                else
                {
                    parentService.log(strError + "(4)" + m_err.Message, m_err.ToString(), false);
                }
                return parentService.CONST_STOP_SERVICE;
            }
            catch (Exception m_err)
            {
                if (m_err.InnerException != null)
                {
                    parentService.log( strError + "(5)" + m_err.InnerException.Message, m_err.ToString(), false);
                }
                else
                {
                    parentService.log(strError + "(5)" + m_err.Message, m_err.ToString(), false);
                }
                return parentService.CONST_STOP_SERVICE;
            }

            // To.Add parses the destination, which may hold several comma-separated addresses. A
            // malformed address here or in the MailAddress constructor raises FormatException and
            // fails only this email (8). A null or empty address raises an argument exception
            // instead, which falls to the general handler (10) and stops the service.
            try
            {
                /* Add recipients into MailMessage object */
                m_MailMessage.To.Add(m_destinationAddress);

                /* Add sender into MailMessage object*/
                MailAddress m_MailAddress = new MailAddress(m_sourceAddress);
                m_MailMessage.From = m_MailAddress;

                /* Clearly we need to give our mail some text */
                m_MailMessage.Subject = m_subjectText;
                m_MailMessage.Body = m_messageText;

                /* Ask for a delivery notification on failure */
                m_MailMessage.DeliveryNotificationOptions =
                       DeliveryNotificationOptions.OnFailure;

                /* Send the SMTP Message to the server */
                m_SmtpClient.Send(m_MailMessage);
                // Success means only that the server accepted the message; OnFailure asks the
                // server to mail a notice back to the sender if delivery fails later.
                return parentService.CONST_SUCCESS;
            }
            catch (InvalidOperationException m_err)
            {
                if (m_err.InnerException != null)
                {
                    parentService.log(strError + "(6)" + m_err.InnerException.Message, m_err.ToString(), false);
                }
                else
                {
                    parentService.log(strError + "(6)" + m_err.Message, m_err.ToString(), false);
                }
                return parentService.CONST_STOP_SERVICE;
            }
            catch (SmtpFailedRecipientException m_err)
            {
                if (m_err.InnerException != null)
                {
                    parentService.log(strError + "(7)" + m_err.InnerException.Message, m_err.ToString(), false);
                }
                else
                {
                    parentService.log(strError + "(7)" + m_err.Message, m_err.ToString(), false);
                }
                // A rejected recipient is treated as a problem with this email alone, not with the
                // server.
                return parentService.CONST_FAIL_EMAIL;
            }
            catch (FormatException m_err)
            {
                if (m_err.InnerException != null)
                {
                    parentService.log(strError + "(8)" + m_err.InnerException.Message, m_err.ToString(), false);
                }
                else
                {
                    parentService.log(strError + "(8)" + m_err.Message, m_err.ToString(), false);
                }
                return parentService.CONST_FAIL_EMAIL;
            }
            catch (SmtpException m_err)
            {
                if (m_err.InnerException != null)
                {
                    parentService.log(strError + "(9)" + m_err.InnerException.Message, m_err.ToString(), false);
                }
                else
                {
                    parentService.log(strError + "(9)" + m_err.Message, m_err.ToString(), false);
                }
                // Any other SMTP error, such as the server being unreachable or refusing the
                // session, asks the caller to retry the connection.
                return parentService.CONST_RETRY_CONNECT;
            }
            catch (Exception m_err)
            {
                if (m_err.InnerException != null)
                {
                    parentService.log(strError + "(10)" + m_err.InnerException.Message, m_err.ToString(), false);
                }
                else
                {
                    parentService.log(strError + "(10)" + m_err.Message, m_err.ToString(), false);
                }
                // Anything unexpected, including the argument exceptions noted above, stops the
                // service.
                return parentService.CONST_STOP_SERVICE;
            }
        }
    }
}
