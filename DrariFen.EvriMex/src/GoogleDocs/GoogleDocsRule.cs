/*
 * Keeps per-user rules that tell the Google Docs download code which documents to skip. The rules
 * live both in memory and in a DownloadRules.xml file, under a folder built from the primary
 * email. GoogleDocsRulesManager loads the file when constructed, through ResetRulesPath, and
 * answers lookups from an in-memory table keyed by rule type and then by document ID. Each change
 * is written to both the table and the file. SaveDownloadRule raises a per-rule counter on each
 * save of the same document and type, IsRuleExist treats a PreventAutoDownload rule as active only
 * once that counter reaches MaxCount, and ResetDownloadRule deletes the rule so counting starts
 * again at 1.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

using DrariFen.Utility;

namespace DrariFen.EvriMex.GoogleDocs
{
    /// <summary>
    /// Base record that names a document by its ID and display name; both default to empty strings.
    /// </summary>
    public class GoogleDocsRule
    {
        private string gDocID = string.Empty;
        public string GDocID
        {
            get { return gDocID; }
            set { gDocID = value; }
        }

        private string gDocName = string.Empty;
        public string GDocName
        {
            get { return gDocName; }
            set { gDocName = value; }
        }

        public GoogleDocsRule()
        {

        }

        public GoogleDocsRule(string gdocid,string gdocname)
        {
            gDocID = gdocid;
            gDocName = gdocname;
        }

    }

    /// <summary>
    /// Download rule as stored in one Rule element. It adds the rule type and a counter that
    /// SaveDownloadRule sets from the file, starting at 1 and rising by one per save.
    /// </summary>
    public class GoogleDocsDownloadRule : GoogleDocsRule
    {
        private GoogleDocsRuleTypes ruleType;
        public GoogleDocsRuleTypes RuleType
        {
            get { return ruleType; }
            set { ruleType = value; }
        }
        private int count;
        public int Count
        {
            get { return count; }
            set { count = value; }
        }

        public GoogleDocsDownloadRule()
        {
        }

        /// <summary>
        /// Leaves Count at 0; SaveDownloadRule overwrites it before the rule is cached or written.
        /// </summary>
        public GoogleDocsDownloadRule(string gDocID,string gDocName,GoogleDocsRuleTypes ruletype)
        {
            GDocID = gDocID;
            GDocName = gDocName;
            ruleType = ruletype;
        }


    }

    public class GoogleDocsRulesManager
    {
        private string mRulesFolder = string.Empty;
        /// <summary>
        /// Maps a GoogleDocsRuleTypes value to a Dictionary&lt;string, GoogleDocsDownloadRule&gt;
        /// keyed by GDocID. The constructor replaces it with a synchronized wrapper over
        /// RulesCollectionSync, so both fields reach the same entries.
        /// </summary>
        private Hashtable RulesCollection = new Hashtable();
        private Hashtable RulesCollectionSync = new Hashtable();
        /// <summary>
        /// Shared instance; the constructor is public, so any other instance reads the file on its
        /// own and keeps its own table.
        /// </summary>
        public static readonly GoogleDocsRulesManager Instance = new GoogleDocsRulesManager();

        /// <summary>
        /// Compared with &gt;= in IsRuleExist, so the third save of the same PreventAutoDownload
        /// rule makes it count as existing.
        /// </summary>
        private int MaxCount = 3;//only allow up to 3 downloads

        public GoogleDocsRulesManager()
        {
           RulesCollection = Hashtable.Synchronized(RulesCollectionSync);
           ResetRulesPath();
        }

        /// <summary>
        /// Call again when the primary email changes. It puts the email into the {0} slot of the
        /// special path to rebuild the folder, then reloads the rules from that folder. With no
        /// primary email, neither the folder nor the in-memory rules change.
        /// </summary>
        public void ResetRulesPath()
        {
            if (!string.IsNullOrEmpty(ConfigManager.Instance.PrimaryEmail))
            {
                mRulesFolder = string.Format(SpecialPaths.GetSpecialPath("[DrariFen_DataRules]"), ConfigManager.Instance.PrimaryEmail);
                LoadDownloadRules();
            }

        }

        private void LoadDownloadRules()
        {
            //clear first.
            
            string ruleDB = Path.Combine(mRulesFolder, "DownloadRules.xml");
            try
            {
                // Empties each inner dictionary and then the outer table, so rules from an earlier
                // folder do not survive a reload.
                if (RulesCollection.Count > 0)
                {
                    foreach (GoogleDocsRuleTypes ruleType in RulesCollection.Keys)
                        ((Dictionary<string, GoogleDocsDownloadRule>)RulesCollection[ruleType]).Clear();

                    RulesCollection.Clear();
                }

                // A missing file leaves the table empty; SaveDownloadRule creates the file on the
                // first save.
                if (File.Exists(ruleDB))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(ruleDB);

                    XmlNodeList nodelist = xmldoc.SelectNodes("/Rules/Rule");
                    if (nodelist != null && nodelist.Count > 0)
                    {
                        foreach (XmlNode node in nodelist)
                        {
                            // GetRuleFromNode returns null when an attribute is missing; such a
                            // node is skipped and the remaining nodes are still read.
                            GoogleDocsDownloadRule newRule = GetRuleFromNode(node);
                            if (newRule == null)
                                continue;
                            // When two Rule nodes share a type and DocID, the later one in the
                            // file replaces the earlier.
                            if (RulesCollection.ContainsKey(newRule.RuleType))
                            {
                                ((Dictionary<string, GoogleDocsDownloadRule>)RulesCollection[newRule.RuleType])[newRule.GDocID] = newRule;
                            }
                            else
                            {
                                RulesCollection[newRule.RuleType] = new Dictionary<string, GoogleDocsDownloadRule>();
                                ((Dictionary<string, GoogleDocsDownloadRule>)RulesCollection[newRule.RuleType])[newRule.GDocID] = newRule;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, including a Count attribute that is not a number, ends the load
                // here. Rules read before the failing node stay in the table, and later nodes are
                // not read.
                DBG.ERROR(e.ToString());
            }

        }

        /// <summary>
        /// check if the rule is existing or not
        /// if yes just skip it.
        /// </summary>
        /// <param name="gDocID"></param>
        /// <param name="ruleType"></param>
        /// <returns></returns>
        public bool IsRuleExist(string gDocID, GoogleDocsRuleTypes ruleType)
        {
            // A missing type, a missing document or a null entry all give false.
            bool exist = false;
            if (RulesCollection.ContainsKey(ruleType))
            {
                Dictionary<string, GoogleDocsDownloadRule> ruleTypelist = (Dictionary<string, GoogleDocsDownloadRule>)RulesCollection[ruleType];
                if (ruleTypelist != null && ruleTypelist.ContainsKey(gDocID))
                {
                    GoogleDocsDownloadRule rule = ruleTypelist[gDocID];
                    if (rule != null)
                    {
                        // Any other rule type counts as soon as it is present; PreventAutoDownload
                        // counts only from MaxCount up, so stored counts 1 and 2 give false and 3
                        // gives true.
                        if (rule.RuleType == GoogleDocsRuleTypes.PreventAutoDownload)
                        {
                            if (rule.Count >= MaxCount)
                                exist = true;
                        }
                        else
                        {
                            exist = true;
                        }
                    }
                }
            }
            return exist;
        }


        /// <summary>
        /// reset rule.
        /// for download rule, when user want to manual select the doc, we reset the count 
        /// to 0, so that we can update the doc
        /// </summary>
        /// <param name="gDocID"></param>
        /// <param name="googleDocsRuleType"></param>
        public void ResetDownloadRule(string gDocID, GoogleDocsRuleTypes googleDocsRuleType)
        {
            // Removes the rule from memory first, so IsRuleExist returns false for it even if the
            // file cannot be read or saved; a later reload would bring back a rule still left in
            // the file.
            string ruleDB = Path.Combine(mRulesFolder, "DownloadRules.xml");
            try
            {
                if (RulesCollection.ContainsKey(googleDocsRuleType))
                    ((Dictionary<string, GoogleDocsDownloadRule>)RulesCollection[googleDocsRuleType]).Remove(gDocID);

                if (File.Exists(ruleDB))
                {
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(ruleDB);

                    string xmlpath = "/Rules/Rule[@DocID='" + gDocID + "' and @Type='" + googleDocsRuleType.ToString() + "']";
                    XmlNode node = xmldoc.SelectSingleNode(xmlpath);
                    XmlNode rootNode = xmldoc.SelectSingleNode("/Rules");
                    // The file is saved only when a matching node was found; the next
                    // SaveDownloadRule for this document then starts again at Count 1.
                    if (node != null)
                    {
                        rootNode.RemoveChild(node);
                        xmldoc.Save(ruleDB);
                    }
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }

        }

        /// <summary>
        /// Sets newRule.Count from the file and then stores the caller's own object in the table,
        /// so later changes the caller makes to that object show through IsRuleExist.
        /// </summary>
        public void SaveDownloadRule(GoogleDocsDownloadRule newRule)
        {
            string ruleDB = Path.Combine(mRulesFolder, "DownloadRules.xml");
            try
            {
                if (File.Exists(ruleDB))
                {
                    bool changed = false;
                    XmlDocument xmldoc = new XmlDocument();
                    xmldoc.Load(ruleDB);

                    string xmlpath = "/Rules/Rule[@DocID='" + newRule.GDocID + "' and @Type='" + newRule.RuleType.ToString() + "']";
                    XmlNode node = xmldoc.SelectSingleNode(xmlpath);
                    XmlNode rootNode = xmldoc.SelectSingleNode("/Rules");
                    // Existing rule: Count becomes the stored count plus one, so 2 in the file
                    // gives 3, and the old node is replaced in place.
                    if ( node != null)
                    {
                        GoogleDocsDownloadRule existingRule  =  GetRuleFromNode(node);
                        // If the stored node lacks an attribute, nothing is changed in memory or
                        // on disk.
                        if (existingRule != null)
                        {
                            newRule.Count = existingRule.Count + 1;
                            XmlNode newNode = GetNewNodeFromRule(xmldoc, newRule);
                            rootNode.ReplaceChild(newNode, node);
                            changed = true;
                        }
                    }
                    else
                    {
                        // First save for this document and type in an existing file: Count starts
                        // at 1 and the new node goes at the end of Rules.
                        newRule.Count = 1;
                        XmlNode newNode = GetNewNodeFromRule(xmldoc, newRule);
                        rootNode.AppendChild(newNode);
                        changed = true;
                    }

                    // The table entry is written just before the save, so a save that throws
                    // leaves memory updated and the file unchanged.
                    if (changed)
                    {
                        if (!RulesCollection.ContainsKey(newRule.RuleType))
                        {
                            RulesCollection[newRule.RuleType] = new Dictionary<string,  GoogleDocsDownloadRule>();
                        }
                        ((Dictionary<string, GoogleDocsDownloadRule>)RulesCollection[newRule.RuleType])[newRule.GDocID] = newRule;
                        xmldoc.Save(ruleDB);
                    }
                }
                else
                {
                    // No file yet: the rule is cached with Count 1, and a new file is written that
                    // holds only this one Rule element, with the same attributes
                    // GetNewNodeFromRule produces.
                    newRule.Count = 1;

                    if (RulesCollection.ContainsKey(newRule.RuleType))
                    {
                        ((Dictionary<string, GoogleDocsDownloadRule>)RulesCollection[newRule.RuleType])[newRule.GDocID] = newRule;
                    }
                    else
                    {
                        RulesCollection[newRule.RuleType] = new Dictionary<string,GoogleDocsDownloadRule>();
                        ((Dictionary<string, GoogleDocsDownloadRule>)RulesCollection[newRule.RuleType])[newRule.GDocID] = newRule;
                    }

                    XmlTextWriter writer = new XmlTextWriter(ruleDB, Encoding.UTF8);
                    writer.Formatting = Formatting.Indented;
                    writer.WriteStartDocument();
                    writer.WriteStartElement("Rules");
                    writer.WriteStartElement("Rule");
                    writer.WriteAttributeString("DocID", newRule.GDocID);
                    writer.WriteAttributeString("DocName", newRule.GDocName);
                    writer.WriteAttributeString("Type", newRule.RuleType.ToString());
                    writer.WriteAttributeString("Count", "1");
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                    writer.WriteEndDocument();
                    writer.Close();
                }
            }
            catch (Exception e)
            {
                DBG.ERROR(e.ToString());
            }
                        
        }

        /// <summary>
        /// Builds a detached Rule element owned by xmlDoc, with DocID, DocName, Type and Count
        /// attributes in that order; the caller must append it or swap it into the document.
        /// </summary>
        static XmlNode GetNewNodeFromRule(XmlDocument xmlDoc, GoogleDocsDownloadRule rule)
        {
            XmlNode newNode = xmlDoc.CreateNode(XmlNodeType.Element,"Rule","");

            XmlAttribute docIdAttribute = xmlDoc.CreateAttribute("DocID");
            docIdAttribute.Value = rule.GDocID;

            XmlAttribute docNameAttribute = xmlDoc.CreateAttribute("DocName");
            docNameAttribute.Value = rule.GDocName;

            XmlAttribute typeAttribute = xmlDoc.CreateAttribute("Type");
            typeAttribute.Value = rule.RuleType.ToString();

            XmlAttribute countAttribute = xmlDoc.CreateAttribute("Count");
            countAttribute.Value = rule.Count.ToString();

            newNode.Attributes.Append(docIdAttribute);
            newNode.Attributes.Append(docNameAttribute);
            newNode.Attributes.Append(typeAttribute);
            newNode.Attributes.Append(countAttribute);

            return newNode;
        }



        /// <summary>
        /// Returns null unless all four attributes are present and non-empty. Type is checked with
        /// Enum.IsDefined, which needs an exact member name; any other text leaves RuleType at the
        /// enum's default value. A Count that is not an integer makes Convert.ToInt32 throw to the
        /// caller.
        /// </summary>
        private static GoogleDocsDownloadRule GetRuleFromNode(XmlNode node)
        {
            GoogleDocsDownloadRule rule = null;
            string gDocId = string.Empty;
            string gDocName = string.Empty;
            string gDocType = string.Empty;
            string gDocCount = string.Empty;

            if (node.Attributes["DocID"] != null)
            {
                gDocId = node.Attributes["DocID"].Value;
            }
            if (node.Attributes["DocName"] != null)
            {
                gDocName = node.Attributes["DocName"].Value;
            }
            if (node.Attributes["Type"] != null)
            {
                gDocType = node.Attributes["Type"].Value; 
            }
            if (node.Attributes["Count"] != null)
            {
                gDocCount = node.Attributes["Count"].Value;
            }

            if(!string.IsNullOrEmpty(gDocId)&&! string.IsNullOrEmpty(gDocName)&&! string.IsNullOrEmpty(gDocType)&&!string.IsNullOrEmpty(gDocCount))
            {
                rule = new GoogleDocsDownloadRule();
                rule.GDocID = gDocId;
                rule.GDocName = gDocName;
                rule.Count = Convert.ToInt32(gDocCount);

                if (Enum.IsDefined(typeof(GoogleDocsRuleTypes), gDocType))
                {
                    rule.RuleType = (GoogleDocsRuleTypes)Enum.Parse(typeof(GoogleDocsRuleTypes), gDocType, true);
                }
            }
            return rule;
        }
    }
}
