/*
 * Handles the notification files on disk for the parent service: listing the *.xml files in a
 * folder and reading a notification ID, message text and format version out of one file. It then
 * deletes a file or renames it with a .Failed suffix. Problems are written to the parent service's
 * log. The integer-returning methods give 0 on success and 1 on failure, and readXMLfromFile gives
 * null for any file it cannot use. A file renamed by sendToFailed no longer ends in .xml, so
 * getFileList does not return it again.
 */
using System;
using System.IO;
using System.Xml;

namespace EmailService
{
    /*
     * All FileManager methods returning an Integer return
     * 0 if no errors occurred, or 1 if a problem occurred
     */
    public class FileManager
    {
        private EmailService parentService;

        public FileManager(EmailService parent)
        {
            // Set the parent service
            parentService = parent;
        }

        /// <summary>
        /// Moves the file only when the source exists and the destination does not, so an existing
        /// target is never overwritten. A null or empty path skips to the final return 1 without
        /// logging anything.
        /// </summary>
        private Int32 fileRename(String m_oldFilepath,
                           String m_newFilePath)
        {
            try
            {
                if ((m_oldFilepath != null) && (m_oldFilepath.Length > 0) &&
                               (m_newFilePath != null) && (m_newFilePath.Length > 0))
                {
                    FileInfo m_oldFile = new FileInfo(m_oldFilepath);
                    FileInfo m_newFile = new FileInfo(m_newFilePath);
                    if (m_oldFile.Exists && !m_newFile.Exists)
                    {
                        m_oldFile.MoveTo(m_newFilePath);
                        return 0;
                    }
                    else
                    {
                        parentService.log("Source (" + m_oldFilepath + ") does not exist or destination (" + m_newFilePath + ") already exists.",false);
                        return 1;
                    }
                }
            }
            catch (IOException m_err)
            {
                parentService.log("Error: ", m_err.ToString(),false);
                return 1;
            }
            catch (Exception m_err)
            {
                parentService.log("Error : " + m_err.Message, m_err.ToString(), false);
                return 1;
            }
            return 1;
        }

        /// <summary>
        /// Returns 0 even when the file is already gone, logging that case instead of failing. Only
        /// a null or empty path or an exception gives 1, and the null or empty case is not logged.
        /// </summary>
        public Int32 fileDelete(String m_filePath)
        {
            try
            {
                if ((m_filePath != null) && (m_filePath.Length > 0))
                {
                    parentService.log("Deleting: " + m_filePath,false);
                    FileInfo m_deleteFile = new FileInfo(m_filePath);
                    if (m_deleteFile.Exists)
                    {
                        m_deleteFile.Delete();
                    }
                    else
                    {
                        parentService.log("Error: ", "File for deletion does not exist: " + m_filePath, false);
                    }
                    return 0;
                }
            }
            catch (IOException m_err)
            {
                parentService.log("Error: ", m_err.ToString(), false);
                return 1;
            }
            catch (Exception m_err)
            {
                parentService.log("Error : " + m_err.Message, m_err.ToString(), false);
                return 1;
            }
            return 1;
        }

        /// <summary>
        /// Parses a decimal integer and returns -99 when parsing fails, e.g. "42" gives 42 while
        /// "abc" or null gives -99.
        /// </summary>
        private int stringToInt(String m_asciiString)
        {
            int iAnswer = 0;
            if (Int32.TryParse(m_asciiString, out iAnswer))
            {
                return iAnswer;
            }
            else
            {
                return -99;
            }
        }

        /// <summary>
        /// Ignores the rename result: if a.xml.Failed already exists, a.xml stays where it is,
        /// fileRename logs the conflict and the file is listed again on the next scan.
        /// </summary>
        public void sendToFailed(String m_filename)
        {
            parentService.log("Renaming file :" + m_filename + " to " + m_filename + ".Failed", false);
            fileRename(m_filename, m_filename + ".Failed");
        }

        /// <summary>
        /// Lists the top folder only, not subfolders, and lets exceptions such as a missing folder
        /// reach the caller instead of logging them.
        /// </summary>
        public String[] getFileList(String m_folderPath)
        {
            String strFilter = "*.xml";

            return System.IO.Directory.GetFiles(m_folderPath, strFilter);
        }

        /*
         * Uses the .NET XmlTextReader whose exception messages
         * typically look like:
         * System.Xml.XmlException: Root element is missing. Line 1,
         * position 34.
         *
         * OR
         *
         * System.Xml.XmlException: The '/' character, hexadecimal
         * value 0x2F, cannot be included in a name. Line 1,
         * position 4.
         */
        public String[] readXMLfromFile(String m_filename)
        {
            if ((m_filename == null) ||
                (m_filename.Length == 0) ||
                (!System.IO.File.Exists(m_filename)))
            {
                return null;
            }
            // Slots: [0] NotificationID text, [1] Message text, [2] the format version, stored
            // only when it equals 1.2.0.
            String[] strArray = new String[3];
            strArray[0] = null;
            strArray[1] = null;
            strArray[2] = null;
            StreamReader strReader = null;
            XmlTextReader xmlContent = null;
            try
            {
                strReader = new StreamReader(m_filename);
                xmlContent = new XmlTextReader(strReader);
                // A null resolver keeps the reader from fetching external DTDs or entities
                // referenced by the file.
                xmlContent.XmlResolver = null;

                while (xmlContent.Read())
                {
                    // Each matched element is followed by one Read to reach its text child. An
                    // element written as <Message></Message> yields its end tag instead, whose
                    // Value is empty, so the slot gets an empty string rather than null.
                    if (xmlContent.NodeType == XmlNodeType.Element)
                    {
                        if (xmlContent.Name.Equals("NotificationMessageIID"))
                        {
                            xmlContent.Read();
                            if (!(xmlContent.Value.Equals("1.2.0")))
                            {
                                // A different version stops reading at once, so later elements are
                                // never read and slot 2 stays null, rejecting the file below.
                                break;
                            }
                            strArray[2] = xmlContent.Value;
                        }
                        else if (xmlContent.Name.Equals("NotificationID"))
                        {
                            xmlContent.Read();
                            strArray[0] = xmlContent.Value;
                        }
                        else if (xmlContent.Name.Equals("Message"))
                        {
                            xmlContent.Read();
                            strArray[1] = xmlContent.Value;
                        }
                    }
                }

                // Readers are closed here on the normal path and again in each catch block, as
                // there is no finally block.
                if (xmlContent != null)
                {
                    xmlContent.Close();
                }
                if (strReader != null)
                {
                    strReader.Close();
                }
                // The version is checked first, so a file without a matching
                // NotificationMessageIID is rejected even when both other fields were found.
                if (strArray[2] == null)
                {
                    parentService.log("XML file does not contain the correct version number", false);
                    return null;
                }
                // Both fields present, even as empty strings, is enough to succeed.
                if ((strArray[0] != null) && (strArray[1] != null))
                {
                    return strArray;
                }
                // Reached only when at least one field is null; each missing or empty field is
                // logged separately before null is returned.
                if ((strArray[0] == null) || (strArray[0].Length == 0))
                {
                    parentService.log("NotificationID not found in XML", false);
                }
                if ((strArray[1] == null) || (strArray[1].Length == 0))
                {
                    parentService.log("Message not found in XML", false);
                }
                return null;
            }
            catch (System.Xml.XmlException m_err)
            {
                // Malformed content gives null, the same result as a missing field, after the
                // reader's message is logged.
                parentService.log("Error reading XML file content: " + m_err.Message, m_err.ToString(), false);
                if (xmlContent != null)
                {
                    xmlContent.Close();
                }
                if (strReader != null)
                {
                    strReader.Close();
                }
                return null;
            }
            catch (Exception m_err)
            {
                // Any other failure, such as the file being locked by another process, is logged
                // the same way and gives null.
                parentService.log("Error : " + m_err.Message, m_err.ToString(), false);
                if (xmlContent != null)
                {
                    xmlContent.Close();
                }
                if (strReader != null)
                {
                    strReader.Close();
                }
                return null;
            }

        }
    }
}
