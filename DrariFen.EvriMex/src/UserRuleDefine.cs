using System;
using System.Collections.Generic;
using DrariFen.Utility;

namespace DrariFen.EvriMex
{
    /// <summary>
    /// The file types a user chose for one of their rules, kept in UserPrefs.xml in the
    /// [UserRuleDefine] section: the key is the rule id, the value the extensions separated by
    /// ';' (e.g. "doc;xls").
    /// </summary>
    public sealed class UserRuleDefine
    {
        public static readonly UserRuleDefine Instance = new UserRuleDefine();

        private UserRuleDefine()
        {
        }

        /// <summary>
        /// The rule's extensions, as filters ("*.doc") when asFilters is set, else bare ("doc");
        /// empty when the user defined none.
        /// </summary>
        public string[] GetFileTypeExtensions(string ruleId, bool asFilters)
        {
            string value = ConfigManager.Instance.GetSettingStr(ConfigManager.ConfigFile.UserPrefsXML, "UserRuleDefine", ruleId, string.Empty);
            List<string> extensions = new List<string>();
            foreach (string part in value.Split(new char[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string ext = part.Trim().TrimStart('*').TrimStart('.');
                if (ext.Length > 0)
                    extensions.Add(asFilters ? "*." + ext : ext);
            }
            return extensions.ToArray();
        }
    }
}
