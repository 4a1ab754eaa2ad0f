/*
 * Maps a row of the MigrationHistory table for SQLite.CodeFirst's IHistory interface: an Id, a
 * model hash, the context it belongs to and the record's creation time. The Column Order
 * attributes fix the columns in order 0 to 3.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace GalmeRen.Core.Models.Entity
{
    [Table("MigrationHistory")]
    internal class MigrationHistoryModel : SQLite.CodeFirst.IHistory
    {
        /// <summary>
        /// 識別用ID
        /// </summary>
        [Column(Order = 0)]
        public int Id { get; set; }

        /// <summary>
        /// モデルのハッシュ
        /// </summary>
        [Column(Order = 1)]
        public string? Hash { get; set; }

        /// <summary>
        /// マイグレーション対象のコンテキスト
        /// </summary>
        [Column(Order = 2)]
        public string? Context { get; set; }

        /// <summary>
        /// レコード作成日時
        /// </summary>
        [Column(Order = 3)]
        public DateTime CreateDate { get; set; }
    }
}
