using MessagePack;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// ウィンドウの設定の情報
    /// </summary>
    [MessagePackObject]
    public class WindowSettingModel
    {
        /// <summary>
        /// ウィンドウのモード
        /// </summary>
        [Key("Mode")]
        public int Mode { get; set; }

        /// <summary>
        /// WPFアプリのMainWindowの横幅
        /// </summary>
        [Key("WindowWidth")]
        public int WindowWidth { get; set; }
        /// <summary>
        /// WPFアプリのMainWindowの縦幅
        /// </summary>
        [Key("WindowHeight")]
        public int WindowHeight { get; set; }
    }
}
