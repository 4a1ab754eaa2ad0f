/*
 * Holds whether the modal overlay is visible, raising change notification through Prism's
 * SetProperty.
 */
using Prism.Mvvm;

namespace GalmeRen.Models
{
    public class MainWindowModel : BindableBase
    {
        private bool _isVisibleModal;
        public bool IsVisibleModal
        {
            get { return _isVisibleModal; }
            set { SetProperty(ref _isVisibleModal, value); }
        }
    }
}
