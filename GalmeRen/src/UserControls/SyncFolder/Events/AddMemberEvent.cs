using GalmeRen.UserControls.SyncFolder.Models;
using Prism.Events;

namespace GalmeRen.UserControls.SyncFolder.Events
{
    /// <summary>
    /// メンバー追加イベント
    /// </summary>
    public class AddMemberEvent : PubSubEvent<List<MemberViewModel>>
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public AddMemberEvent() { }
    }
}
