/*
 * File categories whose display names come from StringValue attributes and can be read with
 * GetStringValue.
 */
using GalmeRen.Core.Attributes;

namespace GalmeRen.Core.Const
{
    public enum EnumFileType : int
    {
        [StringValue("その他")]
        Other = 0,                          //その他
        [StringValue("画像")]
        Image = 1,                          //画像
        [StringValue("動画")]
        Movie = 2,                          //動画
        [StringValue("音声")]
        Sound = 3,                          //音声
        [StringValue("Word")]
        Word = 4,                           //Word
        [StringValue("PowerPoint")]
        PowerPoint = 5,                     //PowerPoint
        /// <summary>
        /// Values 6 and 7 are unused, so Excel is 8; casting 6 gives no member, its name prints as
        /// "6", and GetStringValue returns null.
        /// </summary>
        [StringValue("Excel")]
        Excel = 8,                          //Excel
        [StringValue("Pdf")]
        Pdf = 9,                            //Pdf
        [StringValue("テキスト")]
        Text = 10                           //テキスト
    }
}
