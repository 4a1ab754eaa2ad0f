/*
 * Prism event that publishes a folder list item as its payload.
 */
using GalmeRen.UserControls.FolderList.InterFace;
using Prism.Events;

namespace GalmeRen.UserControls.FolderList.Events
{
    public class MoveToFolderEvent : PubSubEvent<IObjectItemModel>
    {
    }
}
