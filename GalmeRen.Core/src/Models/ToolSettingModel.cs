using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// ツールの設定の情報値を保持する情報
    /// normal.xmlに記入が無い場合、デフォルトの項目を設定する
    /// </summary>
    [MessagePackObject]
    public class ToolSettingModel
    {
        /// <summary>
        /// ツールの自動更新機能を有効にするかどうか
        /// </summary>
        [Key("IsEnableAutoUpdate")]
        public bool IsEnableAutoUpdate { get; set; } = true;

        /// <summary>
        /// デバック用のログ出力を有効にするかどうか
        /// </summary>
        [Key("IsEnableDebugLog")]
        public bool IsEnableDebugLog { get; set; } = false;
    }
}
