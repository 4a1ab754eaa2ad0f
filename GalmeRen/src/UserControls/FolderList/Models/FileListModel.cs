/*
 * Holds the result of listing a folder: the items to show, folder, file and overall counts, an
 * approximate total size and a screen key.
 */
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.Views;
using System.Collections.ObjectModel;

namespace GalmeRen.UserControls.FolderList.Models
{
    public class FileListModel
    {
        public long FolderCount = 0;
        public long FileCount = 0;
        public long ResultAllCount = 0;
        //おおよそのオブジェクトのサイズ
        public  long TotalObjectSize = 0;
        public string ScreenKey = null!;


        public ObservableCollection<IObjectItemModel> FileDataList = new ObservableCollection<IObjectItemModel>();
    }
}
