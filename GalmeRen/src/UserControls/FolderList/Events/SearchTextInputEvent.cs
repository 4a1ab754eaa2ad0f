/*
 * Prism event that carries a SearchTextInputEventModel to its subscribers.
 */
using GalmeRen.UserControls.FolderList.Models;
using Prism.Events;

namespace GalmeRen.UserControls.FolderList.Events
{
    public class SearchTextInputEvent : PubSubEvent<SearchTextInputEventModel>
    {
    }
}
