/*
 * Holds the visible and enabled flags for a UI element as two bindable reactive properties, both
 * false at first. The three methods set the element to one of three states: shown and enabled,
 * shown but disabled, or hidden.
 */
using Reactive.Bindings;

namespace GalmeRen.UserControls.FolderList.Models
{
    public class ShowStateModel
    {
        public ReactivePropertySlim<bool> IsVisible { get; set; } = new ReactivePropertySlim<bool>(false);
        public ReactivePropertySlim<bool> IsEnabled { get; set; } = new ReactivePropertySlim<bool>(false);

        /// <summary>
        /// オン状態
        /// </summary>
        public void On()
        {
            IsVisible.Value = true;
            IsEnabled.Value = true;
        }

        /// <summary>
        /// オフ状態
        /// </summary>
        public void Off()
        {
            IsVisible.Value = true;
            IsEnabled.Value = false;
        }

        /// <summary>
        /// 非表示
        /// </summary>
        public void Hide()
        {
            IsVisible.Value = false;
            IsEnabled.Value = false;
        }
    }
}
