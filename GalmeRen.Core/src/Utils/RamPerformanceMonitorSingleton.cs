/*
 * Records the current process's memory use as rows in a per-account CSV file. This happens only
 * when the account's tool setting enables debug logging. BeginRecord must run first. It stores the
 * account, backup id and a start timestamp, loads the tool setting, and, when logging is enabled,
 * overwrites the file with a header row and starts a one-second timer. RecordPerformance appends
 * one row each time it is called. BeginRecord and RecordPerformance share a lock, so file writes
 * do not overlap. EndRecord stops the timer.
 */
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Timers;
using GalmeRen.Core.Repositories;
using System;

using ARAZGA = GalmeRen.Core.Const.CoreConstFactory;

namespace GalmeRen.Core.Utils
{
    public class RamPerformanceMonitorSingleton
    {
        /// <summary>
        /// Held around every open and write of the CSV file.
        /// </summary>
        private object _locker = new object();

        private readonly string _BASE_PATH = ARAZGA.Const.LOCAL_FILE_BASE_DIR_PATH;
        /// <summary>
        /// Read again each time the file path is built.
        /// </summary>
        private string _CompanyCode => OEMCompanySingleton.Instance.LoadCompanyCode();

        private string _AccountId { get; set; }
        private string _ClientAutoBackupId { get; set; }
        private string _DateTimeNow { get; set; }
        /// <summary>
        /// Built again on every access from values set in BeginRecord. The file lands under
        /// base/company/account/backup and is named from the start timestamp plus
        /// "_RamMonitor.csv".
        /// </summary>
        private string _FILE_PATH => Path.Combine(_BASE_PATH, _CompanyCode, _AccountId, _ClientAutoBackupId, $"{_DateTimeNow}_RamMonitor.csv");

        /// <summary>
        /// Nine quoted, comma-separated columns. They match the nine header names written in
        /// BeginRecord.
        /// </summary>
        private string _RECORD_FORMAT => "\"{0}\",\"{1}\",\"{2}\",\"{3}\",\"{4}\",\"{5}\",\"{6}\",\"{7}\",\"{8}\"";
        private System.Timers.Timer _timer;
        private Models.ToolSettingModel _ToolSetting { get; set; }

        #region シングルトンパターン
        private RamPerformanceMonitorSingleton()
        {
            _timer = new System.Timers.Timer(1000);
            _timer.Elapsed += _RecordPerformance;
        }
        private static RamPerformanceMonitorSingleton _thiz;
        public static RamPerformanceMonitorSingleton Instance
        {
            get
            {
                // Created on first access.
                _thiz ??= new RamPerformanceMonitorSingleton();
                return _thiz;
            }
        }
        #endregion

        /// <summary>
        /// Both ids must be non-blank. Calling it again starts a new file, because the timestamp is
        /// taken fresh each time.
        /// </summary>
        public void BeginRecord(string accountId, string clientAutoBackupId)
        {
            if(string.IsNullOrWhiteSpace(accountId)) throw new ArgumentException($"'{nameof(accountId)}' を null または空白にすることはできません", nameof(accountId));
            if(string.IsNullOrWhiteSpace(clientAutoBackupId)) throw new ArgumentException($"'{nameof(clientAutoBackupId)}' を null または空白にすることはできません", nameof(clientAutoBackupId));

            _AccountId = accountId;
            _ClientAutoBackupId = clientAutoBackupId;
            var now = DateTime.Now;
            // Fixed-width digits, so a start at 09:05:07 gives "090507" after the date part. File
            // names then sort by start time. Two starts in the same second share one file name.
            _DateTimeNow = $"{now.Year:D4}{now.Month:D2}{now.Day:D2}_{now.Hour:D2}{now.Minute:D2}{now.Second:D2}";

            _ToolSetting = _GetToolSetting();
            // _ToolSetting stays set even when logging is off, so later RecordPerformance calls
            // return at their second check without touching the file.
            if(!_ToolSetting.IsEnableDebugLog) return;

            string directory = Path.GetDirectoryName(_FILE_PATH);
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            lock (_locker)
            {
                // 新規作成
                using (var sw = new StreamWriter(_FILE_PATH, false, Encoding.UTF8))
                {
                    sw.WriteLine(string.Format(_RECORD_FORMAT, "DateTime", "WorkingSet64(MB)", "PeakWorkingSet64(MB)", "PagedMemorySize64(MB)", "PeakPagedMemorySize64(MB)", "VirtualMemorySize64(MB)", "PeakVirtualMemorySize64(MB)", "PrivateMemorySize64(MB)", "Note"));
                }
            }
            _timer.Start();
        }

        private void _RecordPerformance(object sender, ElapsedEventArgs e)
        {
        }

        /// <summary>
        /// Does nothing before BeginRecord, because _ToolSetting is still null, and does nothing
        /// when debug logging is off. Otherwise it appends one row with the caller's note in the
        /// last column.
        /// </summary>
        public void RecordPerformance(string note = "")
        {
            if (_ToolSetting == null) return;
            if(!_ToolSetting.IsEnableDebugLog) return;

            lock (_locker)
            {
                using var sw = new StreamWriter(_FILE_PATH, true, Encoding.UTF8);

                // Get Current Process
                Process proc = Process.GetCurrentProcess();

                // Bytes are converted to megabytes rounded to two places. For example, 157286400 /
                // 1024 / 1024 gives 150.00.
                var WorkingSet64 = Math.Round(proc.WorkingSet64 / 1024d / 1024d, 2);
                var PeakWorkingSet64 = Math.Round(proc.PeakWorkingSet64 / 1024d / 1024d, 2);
                var PagedMemorySize64 = Math.Round(proc.PagedMemorySize64 / 1024d / 1024d, 2);
                var PeakPagedMemorySize64 = Math.Round(proc.PeakPagedMemorySize64 / 1024d / 1024d, 2);
                var VirtualMemorySize64 = Math.Round(proc.VirtualMemorySize64 / 1024d / 1024d, 2);
                var PeakVirtualMemorySize64 = Math.Round(proc.PeakVirtualMemorySize64 / 1024d / 1024d, 2);
                var PrivateMemorySize64 = Math.Round(proc.PrivateMemorySize64 / 1024d / 1024d, 2);
                proc.Refresh();

                // The timestamp column uses DateTime's default string form for the current
                // culture.
                sw.WriteLine(string.Format(_RECORD_FORMAT, DateTime.Now.ToString(), WorkingSet64, PeakWorkingSet64, PagedMemorySize64, PeakPagedMemorySize64, VirtualMemorySize64, PeakVirtualMemorySize64, PrivateMemorySize64, note));
            }
        }

        /// <summary>
        /// Must follow BeginRecord, because it reads _ToolSetting.
        /// </summary>
        public void EndRecord()
        {
            if(!_ToolSetting.IsEnableDebugLog) return;
            
            _timer.Stop();
        }
        
        /// <summary>
        /// Loads the tool setting for the current _AccountId, which means BeginRecord has to set
        /// that id first. A missing or corrupt file is logged and replaced with defaults. Any other
        /// load error is logged and swallowed. In every one of these cases the caller receives the
        /// default-constructed model, so IsEnableDebugLog takes its default value. Only exceptions
        /// from the SaveDefault or logging calls inside the catches reach the outer catch, which
        /// logs and rethrows them.
        /// </summary>
        private Models.ToolSettingModel _GetToolSetting()
        {
            Models.ToolSettingModel load_settingInfo = new Models.ToolSettingModel();                   // 格納システムモデル
            ToolSettingModelRepository _ToolSettingModelRepository = SettingFileRepositoryFactory.CreateToolSettingModelRepository();   // 格納システムリポジトリ
            
            try
            {
                try
                {
                    load_settingInfo.Copy(_ToolSettingModelRepository.LoadDefault(_AccountId));     // リポジトリからオブジェクトへ格納
                }
                catch (Exceptions.FileNotExistException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    _ToolSettingModelRepository.SaveDefault(new Models.ToolSettingModel(), _AccountId);        // ファイルが存在しなかった場合の初期ファイル作成
                }
                catch (MessagePack.MessagePackSerializationException ex)
                {
                    LogSingleton.Instance.Error(ex);
                    _ToolSettingModelRepository.SaveDefault(new Models.ToolSettingModel(), _AccountId);        // ファイルが壊れていた際のロールバック
                }
                catch (Exception ex)
                {
                    LogSingleton.Instance.Error("AccountId is flaud / AccountId: " + _AccountId);
                    LogSingleton.Instance.Error(ex);
                }
            }
            catch (Exception ex)
            {
                LogSingleton.Instance.Error(ex);
                throw ;
            }

            // 返却
            return load_settingInfo;
        }
    }
}
