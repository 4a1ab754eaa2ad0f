/*
 * Describes one row of the AutoBackupStatus table: a file's path, object ID, size, last-update
 * Unix time and backup status, which is also carried through MessagePack and written out as CSV.
 * RecordId and RepositoryType belong to the table only: MessagePack skips them, and neither the
 * converting constructor nor Copy sets them, so they must be assigned separately. CSV output works
 * by reflection: properties tagged CSVHeader supply both the header names and the values, sorted
 * by the attribute's order number, so the header and value strings line up column for column.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Reflection;
using GalmeRen.Core.Attributes;
using GalmeRen.Core.Const;

namespace GalmeRen.Core.Models
{
    /// <summary>
    /// 自動バックアップステータス情報テーブルのモデルクラス
    /// </summary>
    [MessagePack.MessagePackObject]
    [Table("AutoBackupStatus")]
    public record AutoBackupStatusModel : ICopyable<AutoBackupStatusModel>
    {
        /// <summary>
        /// レコードID
        /// </summary>
        [MessagePack.IgnoreMember]
        [Key]
        [Column(Order = 0)]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        public Guid RecordId { get; set; }

        /// <summary>
        /// レコードIDを生成する
        /// </summary>
        public void GenerateRecordId()
        {
            // RecordId is marked as not generated by the database, so a new row gets its key only
            // through this call.
            RecordId = Guid.NewGuid();
        }

        /// <summary>
        /// バックアップ先リポジトリの種類
        /// </summary>
        [MessagePack.IgnoreMember]
        [Index("IX_AutoBackupStatus_Unique", 1, IsUnique = true)]
        [Index("IX_AutoBackupStatus", 1)]
        [Column(Order = 1)]
        public AutoBackupStatusesRepositoryType RepositoryType { get; set; }

        /// <summary>
        /// フルパス
        /// </summary>
        [MessagePack.Key("FullPath")]
        [CSVHeader(0, "FullPath")]
        [Index("IX_AutoBackupStatus_Unique", 2, IsUnique = true)]
        [Index("IX_AutoBackupStatus", 2)]
        [Required]
        [Column(Order = 2)]
        public string FullPath { get; set; }

        /// <summary>
        /// オブジェクトID
        /// </summary>
        [MessagePack.Key("ObjectId")]
        [Column(Order = 3)]
        public string ObjectId { get; set; }

        /// <summary>
        /// ファイルサイズ
        /// </summary>
        [MessagePack.Key("FileSize")]
        [Column(Order = 4)]
        public long FileSize { get; set; }

        /// <summary>
        /// 最終更新日時のUnixTime
        /// </summary>
        [MessagePack.Key("LastUpdatedUnixTime")]
        [Column(Order = 5)]
        public long LastUpdatedUnixTime { get; set; }

        /// <summary>
        /// ステータス
        /// </summary>
        [MessagePack.Key("Status")]
        [CSVHeader(1, "Status")]
        [Index("IX_AutoBackupStatus", 3)]
        [Column(Order = 6)]
        public BackupDetailStatus Status { get; set; }

        /// <summary>
        /// ステータスエラーの種類
        /// </summary>
        [MessagePack.Key("ErrorStatus")]
        [CSVHeader(2, "ErrorStatus")]
        [Column(Order = 7)]
        public BackupDetailErrorStatus ErrorStatus { get; set; }

        public AutoBackupStatusModel()
        {

        }

        /// <summary>
        /// Only the fields shared with the file system object are taken over; RecordId stays
        /// Guid.Empty and RepositoryType stays at its default until set.
        /// </summary>
        public AutoBackupStatusModel(BackupFileSystemObjectModel from)
        {
            FullPath = from.ObjectFullPath;
            ObjectId = from.ObjectId;
            FileSize = from.FileSize;
            LastUpdatedUnixTime = from.LastUpdatedUnixTime;
            Status = from.Status;
            ErrorStatus = from.ErrorStatus;
        }

        /// <inheritdoc />
        public void Copy(object from)
        {
            if (from is not AutoBackupStatusModel value)
            {
                throw new InvalidCastException();
            }

            Copy(value);
        }

        /// <inheritdoc />
        public void Copy(AutoBackupStatusModel from)
        {
            // RecordId and RepositoryType are left as they are, so copying changes a row's content
            // without changing its identity or repository.
            FullPath = from.FullPath;
            ObjectId = from.ObjectId;
            FileSize = from.FileSize;
            LastUpdatedUnixTime = from.LastUpdatedUnixTime;
            Status = from.Status;
            ErrorStatus = from.ErrorStatus;
        }

        /// <summary>
        /// Builds the CSV header line from the CSVHeader attributes alone, with no instance values
        /// involved.
        /// </summary>
        public static string GenerateCSVHeaderString()
        {
            var sortDict = new Dictionary<int, string>();

            var props = typeof(AutoBackupStatusModel).GetProperties();
            foreach (var prop in props)
            {
                // CSVHeaderAttributeが付与されているならば
                if (prop.GetCustomAttributes(typeof(CSVHeaderAttribute), false).FirstOrDefault() is CSVHeaderAttribute csvHeaderAttribute)
                {
                    // Order values must be unique across properties, since Dictionary.Add throws
                    // on a repeated key.
                    sortDict.Add(csvHeaderAttribute.Order, csvHeaderAttribute.HeaderName);
                }
            }

            // KeyでOrderByしてCSVの順序にソートする
            var sortedDictionary = sortDict.OrderBy(x => x.Key);

            var returnString = string.Empty;
            foreach (var content in sortedDictionary)
            {
                // With orders 0, 1 and 2 this builds "FullPath,Status,ErrorStatus," and the
                // trailing comma is trimmed below.
                returnString += $"{content.Value},";
            }

            // 末尾にはカンマつけない
            var returnValueString = returnString.TrimEnd(',');

            return returnValueString;
        }

        /// <summary>
        /// CSV変換時に使用するプロパティの値を組み合わせた文字列を作り出すメソッド
        /// </summary>
        /// <returns>マッチしたプロパティと値を組み合わせた文字列</returns>
        public string GenerateCSVValueString()
        {
            // Order number to escaped field text, mirroring the header method so each value falls
            // under its header.
            var sortDict = new Dictionary<int, string>();

            // GetType() reflects the runtime type, so a derived record's CSVHeader properties
            // would be included as well.
            var props = GetType().GetProperties();
            foreach (PropertyInfo prop in props)
            {
                var propValue = prop.GetValue(this);

                // CSVHeaderAttributeが付与されているならば
                if (prop.GetCustomAttributes(typeof(CSVHeaderAttribute), false).FirstOrDefault() is CSVHeaderAttribute csvHeaderAttribute)
                {
                    // A null value, such as an unset FullPath, becomes an empty field.
                    var returnString = propValue?.ToString() ?? string.Empty;

                    // プロパティの値がEnumの場合はDescriptionを使う
                    if (propValue != null)
                    {
                        if (propValue.GetType().IsEnum)
                        {
                            // Looks up the enum member by its name; this needs the value to be a
                            // single named member, because a combined or undefined value turns
                            // into a number and finds no member.
                            var memFInfo = propValue.GetType().GetMember(propValue.ToString());
                            var attr = memFInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                            // Each enum value written here must carry a DescriptionAttribute,
                            // because the first attribute is read without a check.
                            var targetDescription = ((DescriptionAttribute)attr[0]).Description;

                            // Descriptionが何かしら割り当てられていたらEnum.ToString()で返却する文字列としてnameの代わりにそれを返却する文字列としてそれを設定する
                            if (!string.IsNullOrWhiteSpace(targetDescription))
                            {
                                // A blank Description falls back to the enum name that ToString
                                // gave.
                                returnString = targetDescription;
                            }
                        }
                    }

                    // Values are escaped here, while header names are joined unescaped.
                    sortDict.Add(csvHeaderAttribute.Order, Utils.CommonUtil.EscapeCsvField(returnString));
                }
            }

            // KeyでOrderByしてCSVの順序にソートする
            var sortedDictionary = sortDict.OrderBy(x => x.Key);

            var returnString2 = string.Empty;
            foreach (var content in sortedDictionary)
            {
                // Joins the fields in order: the path first, then the status text and the error
                // status text.
                returnString2 += $"{content.Value},";
            }

            // 末尾にはカンマつけない
            var returnValueString = returnString2.TrimEnd(',');

            return returnValueString;
        }
    }
}
