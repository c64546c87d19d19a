/*
 * Lists the item categories a navigation entry can select, from all and recent items through
 * trashed, action and outbox items.
 */
namespace DrariFen.Client.UI.UserControls
{
    public enum NavigationItemCommands
    {
        All_Items,
        Recent_Items,
        Document_Items,
        OtherFile_Items,
        Spreadsheet_Items,
        Presentation_Items,
        Shared_Items,
        Starred_Items,
        Hidden_Items,
        Trashed_Items,
        Action_Items,
        OutBox_Items,
    }
}
