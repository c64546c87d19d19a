using System;
using System.Data;
using System.IO;
using System.Xml;
using DrariFen.EvriMex.DataAccess;
using Xunit;

namespace DataAccess.Tests
{
    public class RulesTests
    {
        private const string SyncInstance = "A332B613-3180-4933-A36F-0572C0AD8D6B";

        private static string Shipped(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", name);
        }

        private static string TempFile(string name)
        {
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, name);
        }

        [Fact]
        public void DefaultRulesLoadMatchAPathAndSurviveSaveAndReload()
        {
            ProcessingRules rules = new ProcessingRules();
            rules.ReadXml(Shipped("DefaultRules.xml"));

            DataRow[] include = rules.ProcessingRule.Select("ProviderID = '" + SyncInstance + "' AND Action = 'Include'");
            Assert.Equal(3, include.Length);
            ProcessingRules.PathRow files = null;
            foreach (ProcessingRules.ProcessingRuleRow rule in include)
                foreach (ProcessingRules.PathRow path in rule.GetPathRows())
                    if (path.Path_text == "[DrariFen_DataFiles]") files = path;
            Assert.NotNull(files);
            Assert.True(files.subfolders && files.ProcessingRuleRow.Enabled);
            ProcessingRules.TypeRow type = files.ProcessingRuleRow.GetFiltersRows()[0].GetFileTypesRows()[0].GetTypeRows()[0];
            Assert.Equal("*.*", type.Type_text);
            Assert.True(files.ProcessingRuleRow.IsApplicationIDNull());

            // A rule as the engine writes one: paths, filters, tags, a rating and an exception.
            ProcessingRules.ProcessingRuleRow added = rules.ProcessingRule.AddProcessingRuleRow(
                "R1", true, false, "Personal", "Photos", "Include", SyncInstance, null);
            rules.Path.AddPathRow(true, @"C:\Photos", true, false, true, false, added);
            ProcessingRules.FiltersRow filters = rules.Filters.AddFiltersRow(added);
            rules.Type.AddTypeRow(true, false, "*.jpg", rules.FileTypes.AddFileTypesRow(filters));
            rules.Tag.AddTagRow(rules.Tags.AddTagsRow(filters), "holiday");
            rules.Rating.AddRatingRow(rules.Ratings.AddRatingsRow(filters), 4);
            rules.Exception.AddExceptionRow(@"C:\Photos\tmp", added);

            string saved = TempFile("BackupRules.xml");
            SafeSave.Save(rules, saved);
            SafeSave.Save(rules, saved);
            Assert.True(File.Exists(saved + ".bkp"));

            ProcessingRules reloaded = new ProcessingRules();
            reloaded.ReadXml(saved);
            Assert.Equal(4, reloaded.ProcessingRule.Count);
            ProcessingRules.ProcessingRuleRow rule2 = (ProcessingRules.ProcessingRuleRow)reloaded.ProcessingRule.Select("ID = 'R1'")[0];
            ProcessingRules.PathRow path2 = rule2.GetPathRows()[0];
            Assert.Equal(@"C:\Photos", path2.Path_text);
            Assert.True(path2.create && path2.rename);
            Assert.False(path2.change || path2.delete);
            ProcessingRules.FiltersRow filters2 = rule2.GetFiltersRows()[0];
            Assert.Equal("*.jpg", filters2.GetFileTypesRows()[0].GetTypeRows()[0].Type_text);
            Assert.Equal("holiday", filters2.GetTagsRows()[0].GetTagRows()[0].Tag_text);
            Assert.Equal(4, filters2.GetRatingsRows()[0].GetRatingRows()[0].Rating_Value);
            Assert.Equal(@"C:\Photos\tmp", rule2.GetExceptionRows()[0].Exception_Column);
            Assert.Equal("Personal", rule2.RuleType);
        }

        [Fact]
        public void PathFlagsLeftOutOfTheFileReadAsTrue()
        {
            string file = TempFile("Rules.xml");
            File.WriteAllText(file, "<ProcessingRules xmlns=\"http://tempuri.org/ProcessingRules.xsd\"><ProcessingRule>" +
                "<ID>R</ID><Enabled>true</Enabled><Action>Include</Action><ProviderID>P</ProviderID>" +
                "<Path>C:\\Docs</Path></ProcessingRule></ProcessingRules>");
            ProcessingRules rules = new ProcessingRules();
            rules.ReadXml(file);

            ProcessingRules.PathRow path = rules.ProcessingRule[0].GetPathRows()[0];
            Assert.True(path.create && path.change && path.rename && path.delete);
            Assert.True(path.IssubfoldersNull());
            Assert.True(rules.ProcessingRule[0].IsHiddenNull());
        }

        [Fact]
        public void RulesAreFoundByXPathAndRemovingOneTakesItsRowsWithIt()
        {
            ProcessingRules rules = new ProcessingRules();
            rules.ReadXml(Shipped("DefaultRules.xml"));
            ProcessingRules.ProcessingRuleRow exclude = rules.ProcessingRule.AddProcessingRuleRow(
                "X1", true, false, null, "Temp", "Exclude", SyncInstance, null);
            rules.Path.AddPathRow(true, @"C:\Temp", true, true, true, true, exclude);
            rules.AcceptChanges();

            XmlDataDocument doc = new XmlDataDocument(rules);
            XmlNamespaceManager ns = new XmlNamespaceManager(doc.NameTable);
            ns.AddNamespace("p", "http://tempuri.org/ProcessingRules.xsd");
            XmlNodeList excludes = doc.DocumentElement.SelectNodes("descendant::p:ProcessingRule[p:Action='Exclude']", ns);
            Assert.Equal(1, excludes.Count);
            Assert.Equal(SyncInstance, ((XmlElement)excludes[0])["ProviderID"].InnerText);

            int paths = rules.Path.Select().Length;
            rules.ProcessingRule.RemoveProcessingRuleRow(exclude);
            Assert.Equal(paths - 1, rules.Path.Select().Length);
        }
    }
}
