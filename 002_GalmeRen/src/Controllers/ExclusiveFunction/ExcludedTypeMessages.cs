using GalmeRen.Core.Const;

namespace GalmeRen.Controllers.ExclusiveFunction
{
    /// <summary>
    /// 排他で実行できないときのメッセージ
    /// </summary>
    public static class ExcludedTypeMessages
    {
        /// <summary>
        /// 複数の処理が実行中で実行できないとき
        /// </summary>
        public const MessagesForUsers CandidatesForDeletingDiffFileMessages = MessagesForUsers.E_PROJ0000_110036__同時操作__複数実行中;
    }
}
