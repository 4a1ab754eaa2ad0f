/*
 * View model for a licence modal. On navigation it points LicenceUrl at an HTML file in the
 * current working directory, and its back command closes the modal through the injected
 * ModalDelegateModel. Unity sets ModalDelegateModel after construction, so the command must not
 * run before injection completes.
 */
using System;
using GalmeRen.Models;
using Prism.Mvvm;
using Prism.Regions;
using Reactive.Bindings;
using Unity;

namespace GalmeRen.UserControls.About.Modal.ViewModels {
    public class LicenceViewModel : BindableBase, IDisposable, INavigationAware {
        [Dependency]
        public ModalDelegateModel ModalDelegateModel { get; set; }
        public ReactiveProperty<string> LicenceUrl { get; } = new ReactiveProperty<string>();
        public ReactiveCommand OnClickBackButtonCommand { get; } = new ReactiveCommand();

        public LicenceViewModel() {
            OnClickBackButtonCommand.Subscribe(_ => _OnClickBackButtonCommand());
        }

        private void _OnClickBackButtonCommand() {
            ModalDelegateModel.ModalDelegate(false);
        }

        public void Dispose() {
            LicenceUrl.Dispose();
            OnClickBackButtonCommand.Dispose();
        }

        public void OnNavigatedTo(NavigationContext navigationContext) {
            // Environment.CurrentDirectory is the process working directory, which may differ from
            // the executable's folder. Uri turns the path into a file URI string for binding.
            LicenceUrl.Value = new Uri($"{Environment.CurrentDirectory}/LisenceTextList.html").ToString();
        }
        public bool IsNavigationTarget(NavigationContext navigationContext) { return true; }
        public void OnNavigatedFrom(NavigationContext navigationContext) { }
    }
}
