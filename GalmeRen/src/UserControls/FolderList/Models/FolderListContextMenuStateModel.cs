/*
 * Holds the show and enable state of each entry in the folder list's context menu: fifteen command
 * entries and five separators, each a ShowStateModel. Bulk methods hide, switch off, disable or
 * switch on every entry at once. SeparatorHide works out each separator from the entries in its
 * group, so it must run after the entries' visibility is set. MargeState combines this state with
 * another one, entry by entry, leaving the separators as they were.
 */
using GalmeRen.Core.Commanders;
using GalmeRen.UserControls.FolderList.InterFace;
using GalmeRen.UserControls.FolderList.Views;

namespace GalmeRen.UserControls.FolderList.Models
{
    public class FolderListContextMenuStateModel
    {
        // コンテキストメニューの表示切り替えを行うメソッド---------------
        public void SetAllHide() {
            SyncFolderNewCreate.Hide();
            SyncFolderSettingChange.Hide();
            SyncFolderDelete.Hide();
            SyncFolderShowDetail.Hide();
            ShowPreview.Hide();
            this.Restore.Hide();
            this.Download.Hide();
            this.GenerationDownload.Hide();
            this.Copy.Hide();
            this.Cut.Hide();
            this.Paste.Hide();
            this.Delete.Hide();
            this.ChangeName.Hide();
            this.CreateFolder.Hide();
            this.ShowProperty.Hide();

            // Runs last so the separators are worked out from the entries just hidden.
            SeparatorHide();
        }

        /// <summary>
        /// Unlike SetAllHide, this calls Off on the separators directly as well as on every command
        /// entry.
        /// </summary>
        public void SetAllOff() {
            SyncFolderNewCreate.Off();
            SyncFolderSettingChange.Off();
            SyncFolderDelete.Off();
            SyncFolderShowDetail.Off();
            ShowPreview.Off();
            this.Restore.Off();
            this.Download.Off();
            this.GenerationDownload.Off();
            this.Copy.Off();
            this.Cut.Off();
            this.Paste.Off();
            this.Delete.Off();
            this.ChangeName.Off();
            this.CreateFolder.Off();
            this.ShowProperty.Off();
            this.Separator1.Off();
            this.Separator2.Off();
            this.Separator3.Off();
            this.Separator4.Off();
            this.Separator5.Off();
        }

        /// <summary>
        /// Only IsEnabled is cleared, separators included; visibility is left as it is.
        /// </summary>
        public void SetAllDesabled() {
            SyncFolderNewCreate.IsEnabled.Value = false;
            SyncFolderSettingChange.IsEnabled.Value = false;
            SyncFolderDelete.IsEnabled.Value = false;
            SyncFolderShowDetail.IsEnabled.Value = false;
            ShowPreview.IsEnabled.Value = false;
            this.Restore.IsEnabled.Value = false;
            this.Download.IsEnabled.Value = false;
            this.GenerationDownload.IsEnabled.Value = false;
            this.Copy.IsEnabled.Value = false;
            this.Cut.IsEnabled.Value = false;
            this.Paste.IsEnabled.Value = false;
            this.Delete.IsEnabled.Value = false;
            this.ChangeName.IsEnabled.Value = false;
            this.CreateFolder.IsEnabled.Value = false;
            this.ShowProperty.IsEnabled.Value = false;
            this.Separator1.IsEnabled.Value = false;
            this.Separator2.IsEnabled.Value = false;
            this.Separator3.IsEnabled.Value = false;
            this.Separator4.IsEnabled.Value = false;
            this.Separator5.IsEnabled.Value = false;
        }

        /// <summary>
        /// Calls On on all twenty entries, the counterpart of SetAllOff.
        /// </summary>
        public void SetAllOn() {
            SyncFolderNewCreate.On();
            SyncFolderSettingChange.On();
            SyncFolderDelete.On();
            SyncFolderShowDetail.On();
            ShowPreview.On();
            this.Restore.On();
            this.Download.On();
            this.GenerationDownload.On();
            this.Copy.On();
            this.Cut.On();
            this.Paste.On();
            this.Delete.On();
            this.ChangeName.On();
            this.CreateFolder.On();
            this.ShowProperty.On();
            this.Separator1.On();
            this.Separator2.On();
            this.Separator3.On();
            this.Separator4.On();
            this.Separator5.On();
        }
        /// <summary>
        /// Each separator is switched on first and hidden again only when no entry in its group is
        /// visible. Groups: Separator1 follows the four sync folder entries; Separator2 follows
        /// ShowPreview to GenerationDownload; Separator3 follows Copy, Cut and Paste; Separator4
        /// follows Delete and ChangeName; Separator5 follows CreateFolder. ShowProperty has no
        /// separator.
        /// </summary>
        public void SeparatorHide() {
            // いったんセパレータをすべて表示する
            this.Separator1.On();
            this.Separator2.On();
            this.Separator3.On();
            this.Separator4.On();
            this.Separator5.On();
            // 前回の表示からIsVisibleは引き継いでいるので、どの行にも表示されなければ非表示にする
            if (!this.SyncFolderNewCreate.IsVisible.Value
            &&  !this.SyncFolderSettingChange.IsVisible.Value
            &&  !this.SyncFolderDelete.IsVisible.Value
            &&  !this.SyncFolderShowDetail.IsVisible.Value) {
                this.Separator1.Hide();
            }
            if (!this.ShowPreview.IsVisible.Value
            &&  !this.Restore.IsVisible.Value
            &&  !this.Download.IsVisible.Value
            &&  !this.GenerationDownload.IsVisible.Value) {
                this.Separator2.Hide();
            }
            // For example, Copy and Cut hidden but Paste visible keeps Separator3 on.
            if (!this.Copy.IsVisible.Value
            &&  !this.Cut.IsVisible.Value
            &&  !this.Paste.IsVisible.Value) {
                this.Separator3.Hide();
            }
            if (!this.Delete.IsVisible.Value
            &&  !this.ChangeName.IsVisible.Value) {
                this.Separator4.Hide();
            }
            if (!this.CreateFolder.IsVisible.Value) {
                this.Separator5.Hide();
            }
        }

        /// <summary>
        /// Visibility is combined with AND, so an entry stays visible only when both states show
        /// it. IsEnabled uses AND for the four sync folder entries and OR for the rest. Separators
        /// are not merged, so SeparatorHide is needed afterwards to match them to the merged
        /// visibility.
        /// </summary>
        public void MargeState(FolderListContextMenuStateModel state) {
            //どちらもIsVisibleがtrueだったら表示
            this.SyncFolderNewCreate.IsVisible.Value = this.SyncFolderNewCreate.IsVisible.Value && state.SyncFolderNewCreate.IsVisible.Value;
            this.SyncFolderSettingChange.IsVisible.Value = this.SyncFolderSettingChange.IsVisible.Value && state.SyncFolderSettingChange.IsVisible.Value;
            this.SyncFolderDelete.IsVisible.Value = this.SyncFolderDelete.IsVisible.Value && state.SyncFolderDelete.IsVisible.Value;
            this.SyncFolderShowDetail.IsVisible.Value = this.SyncFolderShowDetail.IsVisible.Value && state.SyncFolderShowDetail.IsVisible.Value;
            this.ShowPreview.IsVisible.Value = this.ShowPreview.IsVisible.Value && state.ShowPreview.IsVisible.Value;
            this.Restore.IsVisible.Value = this.Restore.IsVisible.Value && state.Restore.IsVisible.Value;
            this.Download.IsVisible.Value = this.Download.IsVisible.Value && state.Download.IsVisible.Value;
            this.GenerationDownload.IsVisible.Value = this.GenerationDownload.IsVisible.Value && state.GenerationDownload.IsVisible.Value;
            this.Copy.IsVisible.Value = this.Copy.IsVisible.Value && state.Copy.IsVisible.Value;
            this.Cut.IsVisible.Value = this.Cut.IsVisible.Value && state.Cut.IsVisible.Value;
            this.Paste.IsVisible.Value = this.Paste.IsVisible.Value && state.Paste.IsVisible.Value;
            this.Delete.IsVisible.Value = this.Delete.IsVisible.Value && state.Delete.IsVisible.Value;
            this.ChangeName.IsVisible.Value = this.ChangeName.IsVisible.Value && state.ChangeName.IsVisible.Value;
            this.CreateFolder.IsVisible.Value = this.CreateFolder.IsVisible.Value && state.CreateFolder.IsVisible.Value;
            this.ShowProperty.IsVisible.Value = this.ShowProperty.IsVisible.Value && state.ShowProperty.IsVisible.Value;
            // The sync folder entries are disabled if either state disables them. For example,
            // SyncFolderDelete enabled here but disabled in state ends disabled.
            this.SyncFolderNewCreate.IsEnabled.Value = this.SyncFolderNewCreate.IsEnabled.Value && state.SyncFolderNewCreate.IsEnabled.Value;
            this.SyncFolderSettingChange.IsEnabled.Value = this.SyncFolderSettingChange.IsEnabled.Value && state.SyncFolderSettingChange.IsEnabled.Value;
            this.SyncFolderDelete.IsEnabled.Value = this.SyncFolderDelete.IsEnabled.Value && state.SyncFolderDelete.IsEnabled.Value;
            this.SyncFolderShowDetail.IsEnabled.Value = this.SyncFolderShowDetail.IsEnabled.Value && state.SyncFolderShowDetail.IsEnabled.Value;
            // From here on OR applies. For example, ShowPreview disabled here but enabled in state
            // ends enabled.
            this.ShowPreview.IsEnabled.Value = this.ShowPreview.IsEnabled.Value || state.ShowPreview.IsEnabled.Value;
            this.Restore.IsEnabled.Value = this.Restore.IsEnabled.Value || state.Restore.IsEnabled.Value;
            this.Download.IsEnabled.Value = this.Download.IsEnabled.Value || state.Download.IsEnabled.Value;
            this.GenerationDownload.IsEnabled.Value = this.GenerationDownload.IsEnabled.Value || state.GenerationDownload.IsEnabled.Value;
            this.Copy.IsEnabled.Value = this.Copy.IsEnabled.Value || state.Copy.IsEnabled.Value;
            this.Cut.IsEnabled.Value = this.Cut.IsEnabled.Value || state.Cut.IsEnabled.Value;
            this.Paste.IsEnabled.Value = this.Paste.IsEnabled.Value || state.Paste.IsEnabled.Value;
            this.Delete.IsEnabled.Value = this.Delete.IsEnabled.Value || state.Delete.IsEnabled.Value;
            this.ChangeName.IsEnabled.Value = this.ChangeName.IsEnabled.Value || state.ChangeName.IsEnabled.Value;
            this.CreateFolder.IsEnabled.Value = this.CreateFolder.IsEnabled.Value || state.CreateFolder.IsEnabled.Value;
            this.ShowProperty.IsEnabled.Value = this.ShowProperty.IsEnabled.Value || state.ShowProperty.IsEnabled.Value;
        }
        // ---------------------------------------------

        public ShowStateModel SyncFolderNewCreate { get; set; } = new ();
        public ShowStateModel SyncFolderSettingChange { get; set; } = new();
        public ShowStateModel SyncFolderDelete { get; set; } = new();
        public ShowStateModel SyncFolderShowDetail { get; set; } = new();
        /// <summary>
        /// Entries are declared in menu order with each separator after its group, matching the
        /// groups SeparatorHide reads. Every property starts with its own new instance, so the
        /// methods above work on a freshly built model.
        /// </summary>
        public ShowStateModel Separator1 { get; set; } = new();
        public ShowStateModel ShowPreview { get; set; } = new();
        public ShowStateModel Restore { get; set; } = new();
        public ShowStateModel Download { get; set; } = new();
        public ShowStateModel GenerationDownload { get; set; } = new();
        public ShowStateModel Separator2 { get; set; } = new();
        public ShowStateModel Copy { get; set; } = new();
        public ShowStateModel Cut { get; set; } = new();
        public ShowStateModel Paste { get; set; } = new();
        public ShowStateModel Separator3 { get; set; } = new();
        public ShowStateModel Delete { get; set; } = new();
        public ShowStateModel ChangeName { get; set; } = new();
        public ShowStateModel Separator4 { get; set; } = new();
        public ShowStateModel CreateFolder { get; set; } = new();
        public ShowStateModel Separator5 { get; set; } = new();
        /// <summary>
        /// ShowProperty ends the menu and belongs to no separator group, so SeparatorHide never
        /// reads it.
        /// </summary>
        public ShowStateModel ShowProperty { get; set; } = new();

    }
}
