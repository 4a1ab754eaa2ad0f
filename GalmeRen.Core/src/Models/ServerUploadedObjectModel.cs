/*
 * Describes one object stored on the server as an EF row in ServerUploadedObjects and renders it
 * as CSV. RecordId is the key and is assigned in code through GenerateRecordId. RelativePath
 * carries a unique index, and PathDelimiterCount is derived from it. Copy transfers every stored
 * field except RecordId, so the target keeps its identity. Both CSV methods read CSVHeader
 * attributes by reflection and sort columns by Order, so for this type the header line and value
 * lines line up.
 */
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;
using GalmeRen.Core.Attributes;
using GalmeRen.Core.Const;
using MessagePack;

namespace GalmeRen.Core.Models
{
    [Table("ServerUploadedObjects")]
    public record ServerUploadedObjectModel : ICopyable<ServerUploadedObjectModel>
    {
        #region DB項目
        /// <summary>
        /// The database does not generate this key, so each new row needs GenerateRecordId or an
        /// assigned Guid before insert; otherwise rows keep Guid.Empty and their keys collide.
        /// IgnoreMember keeps it out of MessagePack serialization.
        /// </summary>
        [Column(Order = 0)]
        [System.ComponentModel.DataAnnotations.Key]
        [DatabaseGenerated(DatabaseGeneratedOption.None)]
        [IgnoreMember]
        public Guid RecordId { get; set; }

        /// <summary>
        /// レコードIDを生成する
        /// </summary>
        public void GenerateRecordId()
        {
            RecordId = Guid.NewGuid();
        }

        /// <summary>
        /// サーバー内での相対パス
        /// </summary>
        [CSVHeader(0, "RelativePath")]
        [Column(Order = 1)]
        [Index("IX_ServerUploadedObjects_Unique", 1, IsUnique = true)]
        public string RelativePath { get; set; } = null!;

        /// <summary>
        /// パスの区切り文字の数
        /// </summary>
        [Column(Order = 2)]
        public int PathDelimiterCount
        {
            get
            {
                // Counts backslashes only: "A\B\c.txt" has length 9 and length 7 once they are
                // removed, giving 2. Forward slashes are not counted, and a null RelativePath
                // throws here.
                return RelativePath.Length - RelativePath.Replace("\\", "").Length;
            }

            // The setter accepts a value but discards it, so the property is writable for mapping
            // while reads always reflect the current RelativePath.
            set
            {
            }
        }

        /// <summary>
        /// サーバー内でアップロードされたオブジェクトID
        /// </summary>
        [Column(Order = 3)]
        public string ObjectId { get; set; } = null!;

        /// <summary>
        /// ファイルサイズ(byte)
        /// </summary>
        [Column(Order = 4)]
        public long FileSize { get; set; }

        /// <summary>
        /// ローカルに存在するかどうか
        /// </summary>
        [Column(Order = 5)]
        public bool IsExistsOnLocal { get; set; }

        /// <summary>
        /// 削除ステータス
        /// </summary>
        [CSVHeader(1, "DeleteStatus")]
        [Column(Order = 6)]
        public DiffCompareDeleteStatus DeleteStatus { get; set; } = DiffCompareDeleteStatus.None;

        /// <summary>
        /// エラーステータス
        /// </summary>
        [CSVHeader(2, "ErrorStatus")]
        [Column(Order = 7)]
        public DiffCompareDeleteErrorStatus ErrorStatus { get; set; } = DiffCompareDeleteErrorStatus.None;

        /// <summary>
        /// フォルダかどうか
        /// </summary>
        [Column(Order = 8)]
        public bool IsFolder { get; set; }
        #endregion

        public void Copy(object from)
        {
            // Null or any other type fails the pattern and throws InvalidCastException.
            if (from is not ServerUploadedObjectModel castedFrom)
            {
                throw new InvalidCastException();
            }
            this.Copy(castedFrom);
        }

        /// <summary>
        /// RecordId and the derived PathDelimiterCount are not copied; the target keeps its own
        /// key.
        /// </summary>
        public void Copy(ServerUploadedObjectModel from)
        {
            this.RelativePath = from.RelativePath;
            this.ObjectId = from.ObjectId;
            this.FileSize = from.FileSize;
            this.IsExistsOnLocal = from.IsExistsOnLocal;
            this.DeleteStatus = from.DeleteStatus;
            this.ErrorStatus = from.ErrorStatus;
            this.IsFolder = from.IsFolder;
        }

        /// <summary>
        /// CSV出力用ヘッダー文字列生成
        /// </summary>
        /// <returns></returns>
        public static string GenerateCSVHeaderString()
        {
            // Maps each CSVHeader order to its name, then joins the names by ascending order:
            // RelativePath(0), DeleteStatus(1) and ErrorStatus(2) give
            // "RelativePath,DeleteStatus,ErrorStatus". Two properties sharing an Order make Add
            // throw ArgumentException.
            var dict = new Dictionary<int, string>();
            var ari = typeof(ServerUploadedObjectModel).GetProperties();
            foreach (var member in ari)
            {
                var attr = member.GetCustomAttributes(typeof(CSVHeaderAttribute), false).FirstOrDefault() as CSVHeaderAttribute;
                if (attr == null)
                {
                    continue;
                }

                dict.Add(attr.Order, attr.HeaderName);
            }

            var orderedAry = dict.OrderBy(x => x.Key);
            var sb = string.Empty;
            foreach (var item in orderedAry)
            {
                sb += item.Value + ",";
            }
            var outputStr = sb.TrimEnd(',');
            return outputStr;
        }

        /// <summary>
        /// CSV出力用値文字列生成
        /// </summary>
        /// <returns></returns>
        public string GenerateCSVValueString()
        {
            var dict = new Dictionary<int, string>();
            // Reflects on the runtime type, so CSVHeader properties that a derived record adds
            // also appear here, though not in the header.
            var ari = this.GetType().GetProperties();
            foreach (var member in ari)
            {
                var attr = member.GetCustomAttributes(typeof(CSVHeaderAttribute), false).FirstOrDefault() as CSVHeaderAttribute;
                if (attr == null)
                {
                    continue;
                }

                // 取得したプロパティより値を取得
                var valObj = member.GetValue(this)!;
                // A null property value makes this ToString call throw NullReferenceException, so
                // every CSVHeader property must be set.
                var valStr = valObj.ToString()!;

                // 型が列挙型なら説明を取得
                if (valObj.GetType().IsEnum)
                {
                    // Uses the enum member's DescriptionAttribute text when it is not blank; a
                    // member without the attribute makes attributes[0] throw
                    // IndexOutOfRangeException.
                    var fi = valObj.GetType()
                        .GetMember(valObj.ToString()!);

                    var attributes =
                        (System.ComponentModel.DescriptionAttribute[])fi[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                    string description = attributes[0].Description;
                    if (!string.IsNullOrWhiteSpace(description))
                    {
                        valStr = description;
                    }
                }
                // Values are escaped through CommonUtil.EscapeCsvField before joining, unlike the
                // header names.
                dict.Add(attr.Order, Utils.CommonUtil.EscapeCsvField(valStr));
            }

            var orderedAry = dict.OrderBy(x => x.Key);
            var sb = string.Empty;
            foreach (var item in orderedAry)
            {
                sb += item.Value + ",";
            }
            var outputStr = sb.TrimEnd(',');
            return outputStr;
        }
    }
}
