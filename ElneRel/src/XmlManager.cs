/*
 * Stores a single update date string in a small XML file and reads it back.
 */
using System;
using System.Xml;
using System.IO;
using DrariFen.Utility;


namespace ElneRel
{
    public class XmlManager
    {
        /// <summary>
        /// Builds &lt;date&gt;&lt;updateDate&gt;value&lt;/updateDate&gt;&lt;/date&gt; and writes
        /// it, indented, to update.xml under Gartelix\Gartelix Share in the application data
        /// folder, replacing any earlier file; errors are logged, not thrown.
        /// </summary>
        public static void SaveUpdateDate(string update)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();

                XmlElement xmlDate = xmlDoc.CreateElement( "date" );
                XmlElement xmlUpdateDate = xmlDoc.CreateElement( "updateDate" );

                xmlUpdateDate.InnerText = update;

                xmlDate.AppendChild(xmlUpdateDate);
                xmlDoc.AppendChild(xmlDate);

                string appDataFolder = SpecialPaths.GetAppDataFolder();
                string strPath = appDataFolder + "\\Gartelix\\Gartelix Share";

                // if Gartelix floder doesn't exists in Application Data folder, create it.
                if ( Directory.Exists( strPath) == false )
                {
                    Directory.CreateDirectory( strPath );
                }

                string updateXmlPath = strPath + "\\update.xml";
                XmlTextWriter textWriter = new XmlTextWriter( updateXmlPath, null );
                textWriter.Formatting = Formatting.Indented;
                xmlDoc.Save( textWriter );
                textWriter.Close();
            }
            catch (Exception e)
            {
                DBG.ERROR( e.ToString() );
            }
        }

        /// <summary>
        /// Returns the text of the first updateDate element anywhere in the file at path, or an
        /// empty string when the file can't be read or has no such element, since the null node
        /// throws and is caught.
        /// </summary>
        public static string GetUpdateDate(string path)
        {
            string updateDate = string.Empty;

            try
            {
                XmlTextReader textReader = new XmlTextReader(path);
                // DTDs are ignored and both resolvers are null, so loading never fetches external
                // entities or schemas.
                textReader.DtdProcessing = DtdProcessing.Ignore;
                textReader.XmlResolver = null;
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load( textReader );

                XmlNode node = xmlDoc.SelectSingleNode("//updateDate");
                updateDate = node.InnerText.ToString();

                textReader.Close();
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }

            return updateDate;
        }
    }
}
