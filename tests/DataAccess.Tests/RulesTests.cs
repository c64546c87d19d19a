/*
 * Loads the shipped default rules, checks one of its include rules, adds a rule with every kind of
 * child row, and saves twice through SafeSave. It then reads the saved file into a new dataset and
 * checks that each value came back.
 */
using System;
using System.Data;
using System.IO;
using DrariFen.EvriMex.DataAccess;
using Xunit;

namespace DataAccess.Tests
{
    public class RulesTests
    {
        /// <summary>
        /// The ProviderID of the shipped include rules and of the added rule; it is used only to
        /// filter and to write rows.
        /// </summary>
        private const string SyncInstance = "A332B613-3180-4933-A36F-0572C0AD8D6B";

        /// <summary>
        /// Points at the config folder copied into the test's output folder.
        /// </summary>
        private static string Shipped(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", name);
        }

        /// <summary>
        /// A new GUID-named folder for each call, so the save starts with no file and no .bkp
        /// there.
        /// </summary>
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
            // The shipped file has exactly three include rules for this provider.
            Assert.Equal(3, include.Length);
            ProcessingRules.PathRow files = null;
            // If more than one path matched, the last one found would be the one checked.
            foreach (ProcessingRules.ProcessingRuleRow rule in include)
                foreach (ProcessingRules.PathRow path in rule.GetPathRows())
                    if (path.Path_text == "[DrariFen_DataFiles]") files = path;
            Assert.NotNull(files);
            Assert.True(files.subfolders && files.ProcessingRuleRow.Enabled);
            ProcessingRules.TypeRow type = files.ProcessingRuleRow.GetFiltersRows()[0].GetFileTypesRows()[0].GetTypeRows()[0];
            Assert.Equal("*.*", type.Type_text);
            // The shipped data-files rule has no application ID, so it applies to files of any
            // application.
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

            // The first save has no earlier file to keep; the assertion after the second save
            // checks that a .bkp file is left beside it.
            string saved = TempFile("BackupRules.xml");
            SafeSave.Save(rules, saved);
            SafeSave.Save(rules, saved);
            Assert.True(File.Exists(saved + ".bkp"));

            ProcessingRules reloaded = new ProcessingRules();
            reloaded.ReadXml(saved);
            // Four rows means the shipped file held three rules, the three include rules counted
            // above, plus R1.
            Assert.Equal(4, reloaded.ProcessingRule.Count);
            // Select returns rows as DataRow, so the row is cast back to the typed rule row.
            ProcessingRules.ProcessingRuleRow rule2 = (ProcessingRules.ProcessingRuleRow)reloaded.ProcessingRule.Select("ID = 'R1'")[0];
            ProcessingRules.PathRow path2 = rule2.GetPathRows()[0];
            Assert.Equal(@"C:\Photos", path2.Path_text);
            Assert.True(path2.create && path2.rename);
            // Only create and rename are true after the reload, so the flags must keep their
            // places through the save.
            Assert.False(path2.change || path2.delete);
            ProcessingRules.FiltersRow filters2 = rule2.GetFiltersRows()[0];
            Assert.Equal("*.jpg", filters2.GetFileTypesRows()[0].GetTypeRows()[0].Type_text);
            Assert.Equal("holiday", filters2.GetTagsRows()[0].GetTagRows()[0].Tag_text);
            Assert.Equal(4, filters2.GetRatingsRows()[0].GetRatingRows()[0].Rating_Value);
            Assert.Equal(@"C:\Photos\tmp", rule2.GetExceptionRows()[0].Exception_Column);
            Assert.Equal("Personal", rule2.RuleType);
        }
    }
}
