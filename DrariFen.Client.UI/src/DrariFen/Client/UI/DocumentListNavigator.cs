/*
 * Declares three callbacks that each receive an untyped user-info object, and the views a file
 * list can show.
 */
using System;

namespace DrariFen.Client.UI
{
    public delegate void DocumentAddedEventHandler(Object userInfo);

    public delegate void FolderAddedEventHandler(Object userInfo);

    public delegate void UserAddedEventHandler(Object userInfo);

    public enum FileViewTypes
    {
        DefaultView,
        ActionItemsView,
        OutBoxItemsView
    };
}
