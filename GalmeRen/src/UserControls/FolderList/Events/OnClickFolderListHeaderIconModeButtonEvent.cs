/*
 * Prism event whose payload is a single boolean flag.
 */
using Prism.Events;

namespace GalmeRen.UserControls.FolderList.Events
{
    public class OnClickFolderListHeaderIconModeButtonEvent : PubSubEvent<bool>
    {
    }
}
