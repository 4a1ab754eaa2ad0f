using System.ComponentModel;

namespace GalmeRen.Const
{
    /// <summary>
    /// ファイル種類と拡張子
    /// </summary>
    public enum FileExtensions
    {
        /// <summary>
        /// エクセルファイル(.xls)
        /// </summary>
        [Description(".xls")]
        XLS,

        /// <summary>
        /// エクセルファイル(.xlsx)
        /// </summary>
        [Description(".xlsx")]
        XLSX,

        /// <summary>
        /// パワーポイントファイル(.ppt)
        /// </summary>
        [Description(".ppt")]
        PPT,

        /// <summary>
        /// パワーポイントファイル(.pptx)
        /// </summary>
        [Description(".pptx")]
        PPTX,

        /// <summary>
        /// ワードファイル(.doc)
        /// </summary>
        [Description(".doc")]
        DOC,

        /// <summary>
        /// ワードファイル(.docx)
        /// </summary>
        [Description(".docx")]
        DOCX,

        /// <summary>
        /// テキストファイル(.txt)
        /// </summary>
        [Description(".txt")]
        TXT,

        /// <summary>
        /// CSVファイル(.csv)
        /// </summary>
        [Description(".csv")]
        CSV,

        /// <summary>
        /// 画像ファイル(.jpg)
        /// </summary>
        [Description(".jpg")]
        JPG,

        /// <summary>
        /// 画像ファイル(.png)
        /// </summary>
        [Description(".png")]
        PNG,

        /// <summary>
        /// 動画ファイル(.mp4)
        /// </summary>
        [Description(".mp4")]
        MP4,

        /// <summary>
        /// 動画ファイル(.avi)
        /// </summary>
        [Description(".avi")]
        AVI,

        /// <summary>
        /// PDFファイル(.pdf)
        /// </summary>
        [Description(".pdf")]
        PDF,

        /// <summary>
        /// Outlookメール(.msg)
        /// </summary>
        [Description(".msg")]
        MSG,

        /// <summary>
        /// JSONファイル(.json)
        /// </summary>
        [Description(".json")]
        JSON,

        /// <summary>
        /// SQLiteファイル(.sqlite)
        /// </summary>
        [Description(".sqlite")]
        SQLITE,

        /// <summary>
        /// SQLiteWALアクセス時ファイル(.sqlite-shm)
        /// </summary>
        [Description(".sqlite-shm")]
        SQLITE_SHM,

        /// <summary>
        /// SQLiteWALファイル(.sqlite-wal)
        /// </summary>
        [Description(".sqlite-wal")]
        SQLITE_WAL,
    }
}
