/*
 * Payload for search text input: the keyword and whether to display a message.
 */
namespace GalmeRen.UserControls.FolderList.Models
{
    public class SearchTextInputEventModel
    {
        public bool isDispMessage = false;
        public string SearchedKeyword;
    }
}
