/*
 * Bindable list of page entries with a count that is set separately from the collection.
 */
using System.Collections.ObjectModel;
using Prism.Mvvm;

namespace GalmeRen.SubWindows.Models
{
    public class PageList : BindableBase
    {
        public int PageDataCount { get; set; }
        public ObservableCollection<PageData> PageData { get; set; } = new ObservableCollection<PageData>();
    }
}
