/*
 * Prism event that publishes an ObjectItemModel as its payload.
 */
using GalmeRen.UserControls.FolderList.Models;
using Prism.Events;

namespace GalmeRen.UserControls.FolderList.Events
{
    public class OpenFileEvent : PubSubEvent<ObjectItemModel>
    {
    }
}
