/*
 * Bindable model holding one page's number and preview image bytes.
 */
using Prism.Mvvm;

namespace GalmeRen.SubWindows.Models
{
    public class PageData : BindableBase
    {
        //[my]原寸大の画像は重いので、動作確認しながら書く場面をなくす
        public int PageNo { get; set; }
        public byte[] Preview { get; set; }
    }
}
