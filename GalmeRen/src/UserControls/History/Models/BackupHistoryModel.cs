/*
 * Holds the selected history row, the display-count text and the current and total page numbers
 * for a backup history view. Each value is a property that raises change notification through
 * Prism's SetProperty, so bound controls refresh when it changes. The model does no work of its
 * own: the code that fills it decides the values, and nothing here keeps CurrentPage within
 * 1..TotalPage.
 */
using System.Runtime.CompilerServices;
using GalmeRen.API.Models;
using GalmeRen.Controllers.Grpc;
using GalmeRen.Core.Commanders;
using GalmeRen.Core.Const;
using GalmeRen.Core.Extensions;
using GalmeRen.Core.Models;
using GalmeRen.Core.Utils;
using GalmeRen.Models;
using Google.Protobuf.WellKnownTypes;
using Prism.Mvvm;

namespace GalmeRen.UserControls.History.Models
{
    /// <summary>
    /// ビューのバインド対象を保持するモデル
    /// </summary>
    public class BackupHistoryModel : BindableBase
    {
        #region private fields
        /// <summary>
        /// 選択中アイテム
        /// </summary>
        private DataGridHistoryModel _selectedItem;

        /// <summary>
        /// 表示件数
        /// </summary>
        private string _displayNumOfEvents;

        /// <summary>
        /// 現在ページ
        /// </summary>
        private int _currentPage;

        /// <summary>
        /// 合計ページ
        /// </summary>
        private int _totalPage;
        #endregion

        #region Properties
        /// <summary>
        /// 選択中アイテム
        /// </summary>
        /// <value>選択中アイテム</value>
        public DataGridHistoryModel SelectedItem
        {
            get { return _selectedItem; }
            // SetProperty assigns the value and raises PropertyChanged only when the new value
            // differs from the stored one. Its bool result is discarded, as in all four setters
            // here.
            set { _ = SetProperty(ref _selectedItem, value); }
        }

        /// <summary>
        /// 表示件数
        /// </summary>
        /// <value>表示件数</value>
        public string DisplayNumOfEvents
        {
            get { return _displayNumOfEvents; }
            set { _ = SetProperty(ref _displayNumOfEvents, value); }
        }

        /// <summary>
        /// 現在ページ
        /// </summary>
        /// <value>現在ページ</value>
        public int CurrentPage
        {
            get { return _currentPage; }
            // There is no range check, so 0 or a value above TotalPage is stored as given.
            set { _ = SetProperty(ref _currentPage, value); }
        }

        /// <summary>
        /// 合計ページ
        /// </summary>
        /// <value>合計ページ</value>
        public int TotalPage
        {
            get { return _totalPage; }
            set { _ = SetProperty(ref _totalPage, value); }
        }

        #endregion
    }
}
