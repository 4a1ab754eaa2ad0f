/*
 * Keeps one numbered list file per file-system object type, loaded and saved through
 * SettingFileRepositoryBase under the company code.
 */
using System.IO;
using GalmeRen.Core.Models;

namespace GalmeRen.Core.Repositories
{
    public class BackupFileSystemObjectListModelRepository : SettingFileRepositoryBase<BackupFileSystemObjectListModel>
    {
        /// <summary>
        /// The relative name is the enum name as a folder plus the index, e.g. &lt;type&gt;/3.msg
        /// for Index 3, so each type gets its own folder of numbered files.
        /// </summary>
        protected internal override string _FileName => Path.Combine(FileSystemObjectType.ToString(), Index.ToString() + ".msg");
        protected internal override string _CompanyCode => this.CompanyCode;

        public FileSystemObjectType FileSystemObjectType { get; set; }

        public int Index { get; set; }

        public string CompanyCode { get; set; }

        internal BackupFileSystemObjectListModelRepository(FileSystemObjectType type, int index, string companyCode)
        {
            this.FileSystemObjectType = type;
            this.Index = index;
            this.CompanyCode = companyCode;
        }
    }
}
