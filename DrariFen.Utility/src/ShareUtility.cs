/*
 * Works out the user and share names from a share URL, uses a file's last-write time as a record
 * of the publish date it was saved with, strips a bracketed suffix from share names, and logs a
 * hashtable's contents. SetPubDate stamps the publish date onto a file, so that a later
 * IsFileExist call with that same date reports the file as already present. Every method catches
 * its own exceptions, logs them through DBG and returns a default instead of throwing.
 */
using System;
using System.IO;

namespace DrariFen.Utility
{
    public class ShareUtility
    {
        public ShareUtility()
        {
        }

        public struct UserShareName
        {
            public string UserName;
            public string ShareName;
        }

        public static UserShareName GetUserShareName(string url)
        {
            UserShareName usn = new UserShareName();
            string value = url;

            try
            {
                if (value != null || value != string.Empty)
                {
                    if (value.StartsWith("http://"))
                    {
                        value = value.Remove(0, 7);
                    }
                    // This tests the original url rather than the trimmed value, so only one of
                    // the two prefixes can match a given URL.
                    if (url.StartsWith("https://"))
                    {
                        value = value.Remove(0, 8);
                    }

                    string[] urlParsed = value.Split(new char[]{'/'});

                    if ((url.Contains("rss")) && (urlParsed.Length == 4))
                    {
                        usn.UserName = urlParsed[2];
                        usn.ShareName = urlParsed[3];
                    }
                    else if (urlParsed.Length == 3)
                    {
                        usn.UserName = urlParsed[1];
                        usn.ShareName = urlParsed[2];
                    }
                    else
                    {
                        usn.UserName = string.Empty;
                        usn.ShareName = string.Empty;
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR("GetUserShareName - " + e.ToString());
                usn.UserName = string.Empty;
                usn.ShareName = string.Empty;
            }

            return usn;
        }

 
        /// <summary>
        /// Returns true only when the file exists and its last-write time equals pubDate exactly,
        /// so any difference in time yields false.
        /// </summary>
        public static bool IsFileExist(string filePath, DateTime pubDate)
        {
            bool ret = false;

            try
            {
                if (File.Exists(filePath))
                {
                    FileInfo fInfo = new FileInfo(filePath);
                    if (fInfo.LastWriteTime == pubDate)
                    {
                        ret = true;
                        DBG.VERBOSE(string.Format("File already exist: {0} {1}", filePath, pubDate.ToString()));
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR("MeShareProvider::IsFileExist - " + e.ToString());
            }

            return ret;
        }

        /// <summary>
        /// Files that do not exist are left alone and nothing is logged.
        /// </summary>
        public static void SetPubDate(string filePath, DateTime pubDate)
        {
            try
            {
                if (File.Exists(filePath))
                {
                    File.SetLastWriteTime(filePath, pubDate);
                }
            }
            catch (Exception e)
            {
                DBG.ERROR("MeShareProvider::SetPubDate - " + e.ToString());
            }
        }
        /// <summary>
        /// Keeps the text before the first '(' and trims it, so "My Photos (alice)" gives "My
        /// Photos". A name that starts with '(' leaves an empty first part, so the result is empty.
        /// </summary>
        public static string ParseShareName(string sharename)
        {
            string humanReadableName = string.Empty;
            string[] nicknameParsed = null;

            try
            {
                if (!string.IsNullOrEmpty(sharename))
                {
                    nicknameParsed = sharename.Trim().Split(new char[]{'('});
                    if (!string.IsNullOrEmpty(nicknameParsed[0]))
                    {
                        humanReadableName = nicknameParsed[0];
                        humanReadableName = humanReadableName.Trim();
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR("SubscribeProviderConfigPanel::ParseShareName()" + e.ToString());
            }
            return humanReadableName;
        }

        /// <summary>
        /// Errors while the table is being enumerated are logged at info level with only the
        /// exception message.
        /// </summary>
        public static void DumpHashTableData(System.Collections.Hashtable ht)
        {
            try
            {
                object keyData;
                object valData;

                DBG.INFO("Dumping Hashtable data begin");
                foreach(object s in ht.Keys)
                {
                    keyData = s;
                    valData = ht[keyData];
                    DBG.INFO(string.Format("Key: {0}, Value: {1}", keyData, valData));
                }
                DBG.INFO("Dumping Hashtable data end");
            }
            catch(Exception e)
            {
                DBG.INFO("DumpHashTableData: " + e.Message);
            }
        }
    }
}
