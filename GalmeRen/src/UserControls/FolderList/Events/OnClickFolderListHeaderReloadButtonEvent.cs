/*
 * Prism event that carries a ReloadParam describing how to reload.
 */
using GalmeRen.UserControls.FolderList.Models;
using Prism.Events;

namespace GalmeRen.UserControls.FolderList.Events
{
    public class OnClickFolderListHeaderReloadButtonEvent : PubSubEvent<ReloadParam>
    {
    }
}
