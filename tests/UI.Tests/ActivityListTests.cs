/*
 * Tests ActivityItemFilter's categories and every sort comparer for ActivityItem. Item builds an
 * item from an id, name, type and timestamp. Items keys items by GDocId, and Ids reads back the id
 * order. Sorted sorts the same items with both the IComparer and the IComparer<ActivityItem> form
 * of an ordering, asserts both give one order, and returns it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DrariFen.Client.UI.Classes;
using Google.Documents;
using Xunit;

namespace UI.Tests
{
    /// <summary>
    /// The rules the activity list rests on: which items a category shows, and the orders the
    /// list can be sorted in (each ordering family: key first, then the tie-breakers).
    /// </summary>
    [Collection("UI")]
    public class ActivityListTests
    {
        private static ActivityItem Item(string id, string name, Document.DocumentType type, DateTime time)
        {
            ActivityItem item = new ActivityItem();
            item.GDocId = id;
            item.FileName = name;
            // The path ends in the file name, so path and name share the same extension.
            item.FilePath = "/home/u/Docs/" + name;
            item.DocType = type;
            item.Timestamp = time;
            return item;
        }

        /// <summary>
        /// Fixed base time. The sort test offsets it by whole days so that every timestamp differs.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2024, 3, 4, 15, 5, 0);

        private static Dictionary<string, ActivityItem> Items(params ActivityItem[] items)
        {
            Dictionary<string, ActivityItem> list = new Dictionary<string, ActivityItem>();
            foreach (ActivityItem item in items)
                list.Add(item.GDocId, item);
            return list;
        }

        private static List<string> Ids(IEnumerable<ActivityItem> items)
        {
            List<string> ids = new List<string>();
            foreach (ActivityItem item in items)
                ids.Add(item.GDocId);
            return ids;
        }

        [Fact]
        public void CategoriesPickTheirKindAndTheLastOneChecksNewItems()
        {
            // A Google document counts as a document by its DocType alone.
            ActivityItem googleDoc = Item("1", "Plan", Document.DocumentType.Document, Day);
            // The extension is upper case, and the item is still expected in the document
            // category.
            ActivityItem word = Item("2", "Letter.DOCX", Document.DocumentType.Other, Day);
            ActivityItem sheet = Item("3", "Budget.xlsx", Document.DocumentType.Other, Day);
            ActivityItem hiddenDoc = Item("4", "Old.odt", Document.DocumentType.Other, Day);
            // Hidden keeps Old.odt out of the document category; it appears only under hidden.
            hiddenDoc.Hidden = true;
            // Starring the sheet puts it in both the spreadsheet and the starred categories.
            sheet.Starred = true;
            Dictionary<string, ActivityItem> all = Items(googleDoc, word, sheet, hiddenDoc);

            ActivityItemFilter filter = new ActivityItemFilter();
            Assert.Equal(new[] { "1", "2" }, Ids(filter.AllDocumentItemsFilter(all)));
            Assert.Equal(new[] { "3" }, Ids(filter.AllSpreadSheetItemsFilter(all)));
            Assert.Equal(new[] { "4" }, Ids(filter.AllHiddenItemsFilter(all)));
            Assert.Equal(new[] { "3" }, Ids(filter.AllStarredItemsFilter(all)));

            // The starred category was the last one shown: a new item is checked against it.
            ActivityItem newStarred = Item("5", "Notes.txt", Document.DocumentType.Other, Day);
            newStarred.Starred = true;
            Assert.True(filter.ItemPassesFilter(newStarred));
            // Letter.DOCX is not starred, so it fails the starred check even though it is a
            // document.
            Assert.False(filter.ItemPassesFilter(word));
            // Repeats the starred category, the last one used, over the whole dictionary.
            Assert.Equal(new[] { "3" }, Ids(filter.AllItemsFromLastFilter(all)));
        }

        [Fact]
        public void EachOrderingSortsByItsKeyThenItsTieBreakers()
        {
            ActivityItem a = Item("a", "Alpha.doc", Document.DocumentType.Other, Day);
            // Two items share Beta.xls, so name orderings have to fall back on date: b-new (Day+1)
            // comes before b-old (Day-2).
            ActivityItem bOld = Item("b-old", "Beta.xls", Document.DocumentType.Other, Day.AddDays(-2));
            ActivityItem bNew = Item("b-new", "Beta.xls", Document.DocumentType.Other, Day.AddDays(1));
            ActivityItem c = Item("c", "Charlie.pdf", Document.DocumentType.PDF, Day.AddDays(-1));
            // Three items are in Home and one is in Work, so folder orderings group b-new, b-old
            // and c together.
            a.FolderName = "Work";
            bOld.FolderName = "Home";
            bNew.FolderName = "Home";
            c.FolderName = "Home";
            bNew.Starred = true;
            a.Starred = true;
            // The starting order matches none of the expected results.
            List<ActivityItem> items = new List<ActivityItem> { c, bNew, a, bOld };

            // name, then newest first
            Assert.Equal(new[] { "a", "b-new", "b-old", "c" }, Sorted(items, new ByFileNameAscendingDateDescendingComparer(), new ByFileNameAscendingDateDescendingComparerGeneric()));
            Assert.Equal(new[] { "c", "b-new", "b-old", "a" }, Sorted(items, new ByFileNameDescendingDateDescendingComparer(), new ByFileNameDescendingDateDescendingComparerGeneric()));
            // date, then name
            Assert.Equal(new[] { "b-old", "c", "a", "b-new" }, Sorted(items, new ByDateAscendingFileNameAscendingComparer(), new ByDateAscendingFileNameAscendingComparerGeneric()));
            Assert.Equal(new[] { "b-new", "a", "c", "b-old" }, Sorted(items, new ByDateDescendingFileNameAscendingComparer(), new ByDateDescendingFileNameAscendingComparerGeneric()));
            // folder, then name, then newest first
            Assert.Equal(new[] { "b-new", "b-old", "c", "a" }, Sorted(items, new ByFolderNameAscendingFileNameAscendingDateDescendingComparer(), new ByFolderNameAscendingFileNameAscendingDateDescendingComparerGeneric()));
            // Work comes first when folders descend, but names inside Home still ascend, with the
            // Beta tie broken by date.
            Assert.Equal(new[] { "a", "b-new", "b-old", "c" }, Sorted(items, new ByFolderNameDescendingFileNameAscendingDateDescendingComparer(), new ByFolderNameDescendingFileNameAscendingDateDescendingComparerGeneric()));
            // type (sorting extension), then newest first
            Assert.Equal(new[] { "a", "c", "b-new", "b-old" }, Sorted(items, new ByFileTypeAscendingDateDescendingComparer(), new ByFileTypeAscendingDateDescendingComparerGeneric()));
            // starred, then newest first
            Assert.Equal(new[] { "b-new", "a", "c", "b-old" }, Sorted(items, new ByIsStarredDescendingDateDescendingComparer(), new ByIsStarredDescendingDateDescendingComparerGeneric()));
        }

        private static List<string> Sorted(List<ActivityItem> items, IComparer comparer, IComparer<ActivityItem> generic)
        {
            // The list and ArrayList sorts are not stable. No two items tie on every key of any
            // ordering here, so both forms must give one definite order.
            ArrayList untyped = new ArrayList(items);
            untyped.Sort(comparer);
            List<ActivityItem> typed = new List<ActivityItem>(items);
            typed.Sort(generic);
            List<string> ids = new List<string>();
            foreach (ActivityItem item in untyped)
                ids.Add(item.GDocId);
            // Fails if the two comparer forms disagree, before the untyped order is returned.
            Assert.Equal(ids, Ids(typed));
            return ids;
        }
    }
}
