/*
 * Writes a rules file with two include rules, one on a folder and one on its subfolder, loads it
 * through ProcessingRulesManager, and checks which rules RuleMatcher and ProcessingRulesHelper
 * pick for different paths. It then writes files at and just over a size limit and checks which
 * ones SupportedFileTypes accepts for conversion.
 */
using System;
using System.IO;
using DrariFen.EvriMex;
using DrariFen.EvriMex.DataAccess;
using Xunit;

namespace Engine.Tests
{
    [Collection("Engine")]
    public class RulesTests
    {
        /// <summary>
        /// The ProviderID written into each rule; RuleMatcher reports it back as the JobId of a
        /// match.
        /// </summary>
        private static readonly Guid Plan = new Guid("A332B613-3180-4933-A36F-0572C0AD8D6B");
        private static readonly Guid Docs = new Guid("0F3C6E1A-5B2D-4C8E-9A71-2D4B6C8E0A13");
        private static readonly Guid Reports = new Guid("6A1D2E3F-7B8C-4D9E-8F01-3C5E7A9B1D24");

        [Fact]
        public void RulesMatchPathsTypesAndSizes()
        {
            string folder = EngineFixture.NewFolder();
            string docs = Path.Combine(folder, "Docs");
            string reports = Path.Combine(docs, "Reports");
            Directory.CreateDirectory(reports);
            string rulesFile = Path.Combine(folder, "BackupRules.xml");
            // Docs takes subfolders and any type; Reports takes only its own folder and only .doc
            // files.
            File.WriteAllText(rulesFile,
                "<ProcessingRules xmlns=\"http://tempuri.org/ProcessingRules.xsd\">" +
                Rule(Docs, docs, true, "*.*") + Rule(Reports, reports, false, "*.doc") +
                "</ProcessingRules>");
            // PathToRules must be set before LoadRules, or the manager reads some other rules
            // file.
            ProcessingRulesManager.PathToRules = rulesFile;
            ProcessingRulesManager.Instance.LoadRules();

            // Paths: the engine takes every rule on the file's folder and its parents.
            Assert.Equal(new string[] { Docs.ToString().ToUpper() + "/" + Plan.ToString().ToUpper() }, Ids(RuleMatcher.RulesMatching(Path.Combine(docs, "Sub", "a.txt"))));
            // q1.doc lies under Docs, which takes subfolders, and in Reports itself, so both rules
            // match, Docs first.
            Assert.Equal(new string[] { Docs.ToString().ToUpper() + "/" + Plan.ToString().ToUpper(), Reports.ToString().ToUpper() + "/" + Plan.ToString().ToUpper() }, Ids(RuleMatcher.RulesMatching(Path.Combine(reports, "q1.doc"))));
            // A folder outside both rule paths matches nothing.
            Assert.Empty(RuleMatcher.RulesMatching(Path.Combine(folder, "Other", "a.txt")));

            // Types: a rule's file types filter what it takes.
            ProcessingRules rules = ProcessingRulesManager.Instance.Rules;
            ProcessingRules.ProcessingRuleRow[] onDoc = ProcessingRulesHelper.MatchRules(rules, Path.Combine(reports, "q1.doc"), true);
            Assert.Contains(onDoc, r => r.ID == Reports.ToString().ToUpper());
            ProcessingRules.ProcessingRuleRow[] onPdf = ProcessingRulesHelper.MatchRules(rules, Path.Combine(reports, "q1.pdf"), true);
            // The pdf is in the Reports folder but fails the Reports rule's *.doc filter.
            Assert.DoesNotContain(onPdf, r => r.ID == Reports.ToString().ToUpper());

            // Sizes: a file converts to a document only up to its type's limit (500 KB for .doc).
            string small = Path.Combine(reports, "small.doc");
            string large = Path.Combine(reports, "large.doc");
            string pdf = Path.Combine(reports, "q1.pdf");
            // 500 * 1024 is 512,000 bytes, exactly the limit, and is accepted; 512,001 bytes is
            // rejected.
            File.WriteAllBytes(small, new byte[500 * 1024]);
            File.WriteAllBytes(large, new byte[500 * 1024 + 1]);
            File.WriteAllBytes(pdf, new byte[10]);
            Assert.True(SupportedFileTypes.Instance.IsValidGDocFile(small));
            Assert.False(SupportedFileTypes.Instance.IsValidGDocFile(large));
            // Only ten bytes long, the pdf fails on its type and not its size.
            Assert.False(SupportedFileTypes.Instance.IsValidGDocFile(pdf));
        }

        /// <summary>
        /// IDs are written as upper-case GUID text, the form the assertions compare against, and
        /// subfolders as lower-case true or false.
        /// </summary>
        private static string Rule(Guid id, string path, bool subfolders, string type)
        {
            return "<ProcessingRule><ID>" + id.ToString().ToUpper() + "</ID><Enabled>true</Enabled><Hidden>false</Hidden>" +
                "<Description>" + Path.GetFileName(path) + "</Description><Action>Include</Action><ProviderID>" + Plan.ToString().ToUpper() + "</ProviderID>" +
                "<Path subfolders=\"" + subfolders.ToString().ToLower() + "\">" + path + "</Path>" +
                "<Filters><FileTypes><Type>" + type + "</Type></FileTypes></Filters></ProcessingRule>";
        }

        private static string[] Ids(RuleMatch[] matches)
        {
            // Each match becomes "RULEID/JOBID" in upper case, so whole arrays can be compared in
            // order.
            return Array.ConvertAll(matches, m => m.RuleId.ToString().ToUpper() + "/" + m.JobId.ToString().ToUpper());
        }
    }
}
