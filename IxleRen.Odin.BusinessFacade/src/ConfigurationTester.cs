/*
 * Runs an installation self-check and returns it as an XML report: an InstallationCheck root
 * holding one Test element per message, followed by a final TestResult of Succeeded or Failed. It
 * first records the current Windows account, then checks the configured temporary and destination
 * directories. Each directory must exist and must allow creating, writing, reading and deleting a
 * probe file. Exceptions at each level are caught and written into the report as messages, not
 * thrown. The overall result is false if any step fails, but later checks still run so the report
 * stays complete.
 */
using System;
using System.Security;
using System.Xml;
using IxleRen.Odin.SystemFramework;
using System.IO;
using System.Security.Principal;
using System.Text;
using System.Globalization;

namespace IxleRen.Odin.BusinessFacade
{
    public class ConfigurationTester
    {
        public bool Check(out XmlDocument doc)
        {
            doc = new XmlDocument();
            // The root element must exist before any AddMessage call, because AddMessage appends
            // to DocumentElement.
            doc.AppendChild(doc.CreateElement("InstallationCheck"));
            bool success = true;
            string msg;

            try
            {
                // If the identity lookup throws, the exception text is logged and success becomes
                // false, but the directory checks still run.
                msg = string.Format(CultureInfo.InvariantCulture, "Code is executed using windows-account '{0}'", WindowsIdentity.GetCurrent().Name);                
            }
            catch (Exception ex)
            {
                success = false;
                msg = string.Format(CultureInfo.InvariantCulture, "Trying to get windows-account failed{0}", Environment.NewLine);
                msg += ex.ToString();
            }
            AddMessage(doc, msg);

            // Records which entry is being checked so the outer catch can name it; for example, if
            // reading DestinationPath throws, the message names "dest".
            string currentDir = "";
            try
            {
                currentDir = "temp";
                // The call comes before "&& success" so that CheckDir still runs after an earlier
                // failure; with the operands swapped, the check would be skipped.
                success = this.CheckDir(doc,currentDir, OdinConfig.TemporaryPath) && success;
                currentDir = "dest";
                success = this.CheckDir(doc,currentDir, OdinConfig.DestinationPath) && success;
            }
            catch (Exception ex)
            {
                success = false;
                msg = string.Format(CultureInfo.InvariantCulture, "error checking the dir path '{0}'{1}{2}", currentDir, Environment.NewLine, ex.ToString());
                AddMessage(doc, msg);
            }

            // Appended last, so the verdict follows every Test message in document order.
            XmlNode x = doc.CreateElement("TestResult");
            if (success)
            {
                x.InnerText ="Succeeded";
            }
            else
            {
                x.InnerText = "Failed";
            }
            doc.DocumentElement.AppendChild(x);            

            return success;
        }

        private void AddMessage(XmlDocument doc, string msg)
        {
            // Setting InnerText lets XmlDocument escape any markup characters that appear in
            // exception text or paths.
            XmlNode x = doc.CreateNode(XmlNodeType.Element, "Test", "");
            x.InnerText = msg;
            doc.DocumentElement.AppendChild(x);            
        }

        /// <summary>
        /// Logs the configured path first, runs the access probe only if the directory exists, and
        /// turns any exception into false plus a logged message.
        /// </summary>
        private bool CheckDir(XmlDocument doc, string dirName,string dirPath)
        {
            bool success = true;
            try
            {
                AddMessage(doc, string.Format(CultureInfo.InvariantCulture, "configured dir for entry '{0}' is '{1}'",dirName, dirPath));

                if (this.CheckIfDirExists(doc, dirPath))
                {
                    success = this.CheckDirForAccess(doc, dirPath);
                }
                else
                {
                    success = false;
                }
            }
            catch (Exception ex)
            {
                success = false;
                string msg = string.Format(CultureInfo.InvariantCulture, "error checking the dir path '{0}'{1}{2}", dirName, Environment.NewLine, ex.ToString());
                AddMessage(doc, msg);
            }

            return success;
        }

        private bool CheckIfDirExists(XmlDocument doc, string path)
        {            
            // Directory.Exists also returns false for paths that are unreadable, invalid or null,
            // which is why the message mentions permission.
            if (Directory.Exists(path))
            {
                AddMessage(doc,string.Format(CultureInfo.InvariantCulture, "the directory '{0}' exists", path));
                return true;
            }
            else
            {
                AddMessage(doc,string.Format(CultureInfo.InvariantCulture, "the directory '{0}' doesn't exist or we don't have the permission to read it", path));
                return false;
            }
        }

        private bool CheckDirForAccess(XmlDocument doc, string path)
        {
            bool success=true;
            try 
            {
                // The probe name is a fresh GUID in uppercase braces (for example "{9A…}"), so it
                // cannot clash with an existing file. Each success message comes after its step,
                // so the last message shows how far the probe got.
                string filepath = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", path,Path.DirectorySeparatorChar, Guid.NewGuid().ToString("B").ToUpper(CultureInfo.InvariantCulture));
                FileInfo fi = new FileInfo(filepath);
                FileStream fs = fi.Create();
                AddMessage(doc, string.Format(CultureInfo.InvariantCulture, "successfully created a file inside directory '{0}'", path));

                // GetBytes does not emit a byte-order mark despite the true flag; only the UTF-8
                // bytes of the text are written.
                byte[] awText = new UTF8Encoding(true).GetBytes("This is some text in the file.");
                fs.Write(awText, 0, awText.Length);
                fs.Close();
                AddMessage(doc, string.Format(CultureInfo.InvariantCulture, "successfully wrote some bytes into the file '{0}'", filepath));

                using (StreamReader sr = new StreamReader(filepath))
                {
                     // The line that is read is discarded; only that the file can be opened and
                     // read matters.
                     sr.ReadLine(); // If this fails we have a problem.
                }
                AddMessage(doc, string.Format(CultureInfo.InvariantCulture, "successfully read some bytes from the file '{0}'", filepath));

                // Removes the probe so that a successful check leaves no file behind.
                fi.Delete();
                AddMessage(doc, string.Format(CultureInfo.InvariantCulture, "successfully deleted the file '{0}'", filepath));
            }
            catch (Exception ex)
            {
                success = false;
                string msg = string.Format(CultureInfo.InvariantCulture, "error checking the access of the directory '{0}'{1}{2}", path, Environment.NewLine, ex.ToString());
                AddMessage(doc, msg);
            }

            return success;
        }
   
    }

}
