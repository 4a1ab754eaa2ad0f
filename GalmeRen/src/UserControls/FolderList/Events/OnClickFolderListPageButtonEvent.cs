/*
 * Prism event whose payload is an integer page value.
 */
using Prism.Events;

namespace GalmeRen.UserControls.FolderList.Events
{
    public class OnClickFolderListPageButtonEvent : PubSubEvent<int>
    {
    }
}
