/*
 * Gives each error code an ApiErrorException can carry a fixed int value, so a raw code can be
 * cast to a member and a member prints by name. Members up to 157 repeat their value in the name
 * after a leading underscore, because a C# identifier cannot begin with a digit. After them come
 * an unbroken run from 8001 to 8142 split by grouping comments, then 10000, 20000 and 40000, then
 * a run without written values. No two members share a value, so ToString always yields a single
 * name.
 */
namespace GalmeRen.Exceptions;

/// <summary>
/// Backed by int, the default when no base type is given, which matches the int
/// XFBSErrorCodeRawCode that ApiErrorException keeps beside it. default(XFBSErrorCode) is 0, and no
/// member uses 0, so an unset field or a cast of 0 prints as '0' rather than as _None.
/// </summary>
public enum XFBSErrorCode
{
    /// <summary>
    /// -1 stands for no code and lies below every other value, all of which are positive. Because
    /// it is not the default, it must be assigned explicitly.
    /// </summary>
    _None = -1,
    /// <summary>
    /// 会社サービスコード不正
    /// </summary>
    _1_InvalidCompanyCode = 1,

    /// <summary>
    /// サービスコード不正
    /// </summary>
    _2_InvalidServiceCode = 2,

    /// <summary>
    /// ユーザACL不正
    /// </summary>
    _3_InvalidUserACL = 3,

    /// <summary>
    /// 端末未登録
    /// </summary>
    _4_InvalidTerminal = 4,

    /// <summary>
    /// 状態不整合
    /// </summary>
    _5_ConflictState = 5,

    /// <summary>
    /// フォルダ深さ超過
    /// </summary>
    _6_Mistakenterm = 6,

    /// <summary>
    /// 未登録
    /// </summary>
    _7_NotRegistration = 7,

    /// <summary>
    /// 配下移動不可：該当しない
    /// </summary>
    _8_MovementImpossible = 8,

    /// <summary>
    /// 禁止(ブラックリスト)
    /// </summary>
    _9_Prohibition = 9,

    /// <summary>
    /// アクセス不可
    /// </summary>
    _10_Inaccessible = 10,

    /// <summary>
    /// 回線数上限超過
    /// </summary>
    _11_LimitShare = 11,

    /// <summary>
    /// 回線認証失敗
    /// </summary>
    _12_LineAuthenticationFailure = 12,

    /// <summary>
    /// 容量上限超過
    /// </summary>
    _13_QuotalimitOver = 13,

    /// <summary>
    /// フォルダ最大数超過
    /// </summary>
    _15_TagLimitOver = 15,

    /// <summary>
    /// フォント禁止名登録数超過
    /// </summary>
    _16_ProhibitionFontLimitOver = 16,

    /// <summary>
    /// フォント登録数超過
    /// </summary>
    _17_FontNumberLimitOver = 17,

    /// <summary>
    /// 変更不可状態
    /// </summary>
    _18_ChangeIsimpossible = 18,

    /// <summary>
    /// 存在不可状態
    /// </summary>
    _19_ExistenceIsimpossible = 19,

    /// <summary>
    /// リソース存在不可;作られないように改めた。
    /// </summary>
    _21_ResourceExist = 21,

    /// <summary>
    /// 作成失敗
    /// </summary>
    _22_CreateFaild = 22,

    /// <summary>
    /// 巨大ファイルサイズ超過(4GB)
    /// </summary>
    _23_ResourceSizeOver = 23,

    /// <summary>
    /// 25 follows 23 directly, so 24 has no member: Enum.IsDefined(typeof(XFBSErrorCode), 24) is
    /// false and (XFBSErrorCode)24 prints as '24'. The same holds for each gap in this list.
    /// </summary>
    _25_NotMatchHash = 25,

    /// <summary>
    /// 未入力
    /// </summary>
    _27_Uninputted = 27,

    /// <summary>
    /// 制限超過
    /// </summary>
    _28_LimitOver = 28,

    /// <summary>
    /// ユーザ権限なし
    /// </summary>
    _29_NonAuthority = 29,

    /// <summary>
    /// 削除権限なし;OFFICE認証連携なしの場合に返ってくる
    /// </summary>
    _30_DeleteAuthority = 30,

    /// <summary>
    /// 配送者アカウント停止中
    /// </summary>
    _31_StopOrignUser = 31,

    /// <summary>
    /// 受信先アカウント停止中
    /// </summary>
    _32_StopMembers = 32,

    /// <summary>
    /// 他サービス誘導中
    /// </summary>
    _33_StopOriginService = 33,

    /// <summary>
    /// ファイル転送禁止
    /// </summary>
    _35_ProhibitionFile = 35,

    /// <summary>
    /// 招待メール未認証
    /// </summary>
    _36_Unattested = 36,

    /// <summary>
    /// 共有禁止
    /// </summary>
    _37_ProhibitionOnAShare = 37,

    /// <summary>
    /// パスワードのない公開鍵認証(自動共有）で認証モードに関するエラー
    /// </summary>
    _38_AuthenticationMode = 38,

    /// <summary>
    /// 合言葉認証(自動共有設定）で認証モードに関するエラー
    /// </summary>
    _39_ImageAuthenticationMode = 39,

    /// <summary>
    /// 強制認証モード
    /// </summary>
    _40_ForceImageMode = 40,

    /// <summary>
    /// アカウント状態が、「停止(有効期限切れ)」になっている状態でのファイルアップ(操作：保存(WebIF)のみ、ファイルアクセスから行うAPIに送信した階層指定などは、認証エラーとします)
    /// </summary>
    _41_AccountLock = 41,

    /// <summary>
    /// 自動共有の端末認証キー不正
    /// </summary>
    _42_NonTerminalKey = 42,

    /// <summary>
    /// 無料プラン利用可能上限到達
    /// </summary>
    _43_PlanLimitFree = 43,

    /// <summary>
    /// Withライセンス一時解放状態にてファイルアクセスからファイルにアクセスしようとしたことを検知した場合
    /// </summary>
    _44_FileDeletedByTx = 44,

    /// <summary>
    /// プロファイル情報未登録の場合
    /// </summary>
    _45_NoProfileInformation = 45,

    /// <summary>
    /// 配信停止している場合
    /// </summary>
    _46_ReceiveUnsubscribe = 46,

    /// <summary>
    /// 受信容量不足の場合
    /// </summary>
    _47_ReceptionCapacityShortage = 47,

    /// <summary>
    /// 送信取消の場合
    /// </summary>
    _48_TransmissionCancel = 48,

    /// <summary>
    /// 相手が便利変換遷移中(受信者照会の結果))の場合
    /// </summary>
    _49_Convenience = 49,

    /// <summary>
    /// 超過容量上限到達(法人管理者・導入者の場合)
    /// </summary>
    _50_ExcessCapacity = 50,

    /// <summary>
    /// 宛先アカウント不正(修正が必要な場合 法人管理者・導入者の場合)
    /// </summary>
    _51_DestinationAccountFraud = 51,

    /// <summary>
    /// 宛先アカウント不正(相手が便利変換遷移中) 
    /// </summary>
    _52_DestinationConvenience = 52,

    /// <summary>
    /// 日付指定処理エラー(便利変換 一年以上先の日付指定)
    /// </summary>
    _53_MoreThanYear = 53,

    /// <summary>
    /// 自動共有重複エラー(便利変換 既に同名のスケジュールが登録済みの場合)
    /// </summary>
    _54_OverLapSchedule = 54,

    /// <summary>
    /// ユーザ不正(IPの認証範囲外からマイフォルダにアクセスしようとした時など)
    /// </summary>
    _55_NonUser = 55,

    /// <summary>
    /// 添付上限数超過
    /// </summary>
    _56_AttachmentLimit = 56,

    /// <summary>
    /// 監査権限無し
    /// </summary>
    _57_NoInspectionAuthority = 57,

    /// <summary>
    /// 公募数上限エラー
    /// </summary>
    _58_ContestLimit = 58,

    /// <summary>
    /// 期間外(選択文)
    /// </summary>
    _59_VotingPeriodOutside = 59,

    /// <summary>
    /// 開催不正(選択文)
    /// </summary>
    _60_HeldInvalid = 60,

    /// <summary>
    /// 回答済み:再回答不可(選択文)
    /// </summary>
    _61_VoteAlready = 61,

    /// <summary>
    /// 回答回数上限エラー(選択文)
    /// </summary>
    _62_AnswerTheWrong = 62,

    /// <summary>
    /// 回答種別不正(選択文)
    /// </summary>
    _63_NotificationTypeWrong = 63,

    /// <summary>
    /// アンケートID不正(選択文)
    /// </summary>
    _64_QuestionsIdWrong = 64,

    /// <summary>
    /// ADC不可
    /// </summary>
    _65_PlanLimitProOther = 65,

    /// <summary>
    /// 端末キー不正
    /// </summary>
    _66_WrongTerminalKey = 66,
    /// <summary>
    /// From here to _110 no member has a summary, so the name is the only description; each value
    /// still equals the number in its name.
    /// </summary>
    _67_TerminalAuthIdStop = 67,
    _68_PasswordWrong = 68,
    _69_OverlapQuestion = 69,
    _70_OverlapNickname = 70,
    _71_CopyImpossible = 71,
    _72_Absence = 72,
    _73_PostsUpperLimit = 73,
    _74_MoreThanWeek = 74,
    _75_MoreThanMonth = 75,
    _76_NoAccessRightsDelete = 76,
    _77_NoAccessRightsChange = 77,
    _78_NoAccessRightsMove = 78,
    _79_NoAccessRightsFolder = 79,
    _80_MoreThanDay = 80,
    _81_InvalidAccount = 81,
    _82_NoAccessOfficeLicense =82,
    _83_ExclusionLimit =83,
    _84_ViewOnlyLimit = 84,
    _85_AutoDeleteWarning = 85,
    _86_CapacityShortage100MB = 86,
    _87_NoOfficeContexttoken = 87,
    _88_OfficeCoordinationFailure = 88,
    /// <summary>
    /// After 88 the values jump to 90 and then 92, leaving 89 and 91 unnamed.
    /// </summary>
    _90_Office2003FileRestriction = 90,
    _92_NotMatchResume = 92,
    _93_NotMatchFileSize = 93,
    _94_AutoDeleteDatesWrong = 94,
    _95_AutoDeleteLimitOver = 95,
    /// <summary>
    /// 96 to 99 are skipped; the run goes from 95 straight to 100.
    /// </summary>
    _100_NotMatchSize = 100,
    _101_AutoDeleteYearExcluded = 101,
    _102_AutoDeleteDateExcluded = 102,
    _103_AutoDeleteWrongStartDate = 103,
    _104_AutoDeleteStartDateExcluded = 104,
    _105_AutoDeleteMailLimit = 105,
    _106_AutoDeleteDataRetentionPeriod = 106,
    _107_AutoDelete30Days = 107,
    _108_AutoDeleteDataRetentionPeriod30Days = 108,
    /// <summary>
    /// 109 has no member, so this value follows 108 with a gap.
    /// </summary>
    _110_SyncLimitStop = 110,

    /// <summary>
    /// 有料プラン契約更新なし
    /// </summary>
    _111_SyncLimitWithdrawal = 111,

    /// <summary>
    /// デスクトップアプリ連携の連携フォルダ・超過容量自動延長課金で掛け合わせた際に超過容量に該当する場合
    /// </summary>
    _112_SyncLimitWithdrawalByOverCapacityContractedStorageSize = 112,

    /// <summary>
    /// Again without summaries up to _157, with only _145 carrying a trailing note; values still
    /// match the numbers in the names.
    /// </summary>
    _113_SynclimitOver = 113,
    _114_SyncLimitWithdrawalForLimitToSyncFolder = 114,
    _115_SyncLimitFree = 115,
    _116_SyncLimitFreeAuthor = 116,
    _117_NoDifference = 117,
    _118_SyncCapacityShortage100MB = 118,
    _119_SyncLimitShortage100MB = 119,
    _120_InputLimitNumber = 120,
    _121_SyncQuotalimitOver = 121,
    _122_SynclimitOver5000 = 122,
    _123_MembersFraud = 123,
    /// <summary>
    /// 124 is skipped before this member and 126 to 129 after it, so the next value is 130.
    /// </summary>
    _125_MembersLimitOver5000 = 125,
    _130_NoMyNumberAuthority = 130,
    _131_CancelLimit = 131,
    _132_Canceled = 132,
    _133_ImportLimit = 133,
    _134_InputInadequacy = 134,
    _135_InputLimitKana = 135,
    _136_DateFraud = 136,
    _137_ImportLimitOver5000 = 137,
    _138_StaffLimitOver10000 = 138,
    _139_MoreThanHalfYear = 139,
    _140_NotMatchOEM = 140,
    _141_InvalidUserFBS = 141,
    _142_InvalidUserOEM = 142,
    _143_InvalidUserStatus = 143,
    _144_MoreThanAMonth = 144,
    _145_DataSizeExceeded2MB = 145,//アップロードデータ2MB超（データ項目単位の制限）
    _146_InvalidControlNumber = 146,
    _147_CreateManualBackupFolderIsImpossible = 147,
    _148_EncryptionFailure = 148,
    /// <summary>
    /// 149 has no member; values resume at 150.
    /// </summary>
    _150_CharacterTypeLimit =150,
    _151_LoginIDLimit =151,
    _152_EnglishLimit =152,
    _153_RepeatLimit =153,
    _154_SequenceLimit = 154,
    /// <summary>
    /// 155 is skipped; 156 follows 154.
    /// </summary>
    _156_NeverWestLineAuth = 156,
    /// <summary>
    /// Highest of the values that mirror their names. The next member jumps to 8001, so nothing in
    /// this enum uses 158 to 8000, and a raw code in that range casts to an unnamed value.
    /// </summary>
    _157_LoginIDEmailExist = 157,
    // フォルダ一覧・ファイル操作の画面が判定に使うコード。既存のコードに同じ意味のものが無いため追加（値はこの一覧の通し番号）
    // ObjectImageManager.cs
    ADMIN_ACCOUNT_EXIST = 8001,
    /// <summary>
    /// Each value from 8001 to 8142 is one more than the one before, with no gap across the
    /// grouping comments; those comment lines only group members and do not affect numbering.
    /// Because every value here is written out, inserting a member would not move the others, but a
    /// new member needs a number not already taken.
    /// </summary>
    ILLEGAL_FILE_NAME = 8002,
    BAD_REQUEST = 8003,
    NOT_AD_ACCOUNT = 8004,
    SYNCFOLDER_ERROR = 8005,
    REGIST_USER_STANDARD_SYNCFOLDER_ERROR = 8006,
    SMARTPHONE_UPLOAD_ERROR = 8007,
    // FolderModel.cs
    XFBS_ERROR_INPUT_VALUE_NOT_APPLICABLE = 8008,
    XFBS_ERROR_NO_EXIST_FOLDER_ID_ON_DATABASE = 8009,
    XFBS_ERROR_UNABLE_ACCESS_MIGRATION_FILE = 8010,
    XFBS_ERROR_OBJECT_MIGRATING_TO_ONLINE_SPACE = 8011,
    XFBS_ERROR_OBJECT_MIGRATING_TO_SECURE_SPACE = 8012,
    FOLDER_SIMULTANEOUS_OPERATION_ERROR_MIGRATION_EXECUTING = 8013,
    XFBS_ERROR_OBJECT_MIGRATING_TO_OTHER_MODEL = 8014,
    XFBS_ERROR_MIGRATION_FOLDER = 8015,
    XFBS_ERROR_NO_EXIST_TAG = 8016,
    // PasteModel.cs
    InternalComputationErrorOccurred = 8017,
    /// <summary>
    /// Names in this enum mix prefixed capitals and PascalCase. Enum.Parse and Enum.TryParse
    /// compare names case-sensitively unless told to ignore case, so a name read from text must
    /// match exactly: 'CompressionFail' parses but 'COMPRESSIONFAIL' does not.
    /// </summary>
    AlreadyExistsTheSameCommentObject = 8018,
    DestinationDirIdPathUnsatisfyingPath = 8019,
    CompressionNotComplete = 8020,
    CompressionCancel = 8021,
    CompressionInProgress = 8022,
    CompressionFail = 8023,
    ErrorOccurredDuringCompression = 8024,
    AnErrorOccurredInLockFile = 8025,
    UnableToTryToLockFile = 8026,
    MoveDestinationIsSameFolder = 8027,
    CouldNotSatisfyRequestHeaders = 8028,
    // ChangeNameConfirmDialogViewModel.cs
    ObjectLocked = 8029,
    ObjectProcessing = 8030,
    ObjectProcessingCancel = 8031,
    InvalidSession = 8032,
    WorkAreafullBKR = 8033,
    ReatributeProcessing = 8034,
    NoEntryPoint = 8035,
    FileNameError = 8036,
    EntryPointInspractical = 8037,
    DirectoryNotFound = 8038,
    RevisionAlreadyExist = 8039,
    RevisionNameAlreadyExist = 8040,
    RevisionFolderAlreadyExist = 8041,
    CannotChangeEntryPoint = 8042,
    ReleaseVerAlreadyExist = 8043,
    // createfolderconfirmdialogviewmodel.cs
    BADARG = 8044,
    /// <summary>
    /// BADARG (8044) and XFBS_BADARG (8045) are distinct members, so a comparison with one does not
    /// match the other. The same applies to pairs such as Code07h (8122) and Code07_EncodingError
    /// (8141).
    /// </summary>
    XFBS_BADARG = 8045,
    XFBS_BADSTATE = 8046,
    XFBS_COMMUNICATION = 8047,
    XFBS_COMMUNICATION_OUT_OF_AREA = 8048,
    XFBS_ERROR = 8049,
    XFBS_ERROR_FPORT_FAIL_CREATE_FUSEFS = 8050,
    XFBS_ERROR_FPORT_FAIL_CREATE_FUSEFS_BROKEN = 8051,
    XFBS_INVALID_PATH = 8052,
    XFBS_INCONSISTENT_STATE_UPDATED = 8053,
    XFBS_INCONSISTENT_STATE_CREATED = 8054,
    XFBS_INCONSISTENT_STATE_DELETED = 8055,
    XFBS_INCONSISTENT_STATE_RENAMED = 8056,
    XFBS_INCONSISTENT_STATE_MOVED = 8057,
    // DeleteConfirmDialogViewModel.cs
    ManualBkFlgErr = 8058,
    MasterMntErr = 8059,
    MasterLoadErr = 8060,
    MasterSaveErr = 8061,
    BinaryAlreadyExist = 8062,
    DisconnectFailure = 8063,
    ConnectionIsNotEstablished = 8064,
    InterruptSucceedSomeCasesShowErrorDialog = 8065,
    PasswordAuthAlreadyLocked = 8066,
    // DownloadGenerationSelectorDialogViewModel.cs
    AccessTokenInvalid = 8067,
    AccessTokenTimeout = 8068,
    InvalidToken = 8069,
    InvalidPathOrToken = 8070,
    TokenValuePairFormatInvalid = 8071,
    FqdnSessionIdInvalid = 8072,
    AlreadyCopyProcessExists = 8073,
    UserGroupNotFound = 8074,
    RestoreIPRestrictAllHostsNotReleased = 8075,
    RestoreIPRestrictOtherHostsAccessed = 8076,
    RestoreIPRestrictUnsetValue = 8077,
    RestoreIPRestrictTooManyEntries = 8078,
    RestoreIPRestrictArpFailed = 8079,
    UserGroupNotEmpty = 8080,
    // RestorePointSelectorDialogViewModel.cs
    Unexpected = 8081,
    Unauthorized = 8082,
    XFBSAccessFailed = 8083,
    /// <summary>
    /// An ordinary code value. ApiErrorException records timeouts separately in IsTimedOut, which
    /// its constructor takes as its own argument, so an exception can carry this code with
    /// IsTimedOut false or another code with IsTimedOut true.
    /// </summary>
    Timeout = 8084,
    SeriesIdNotSet = 8085,
    VersionDoesNotExist = 8086,
    VersionBreakdownOccured = 8087,
    TransactionFailed = 8088,
    UploadUnexecuted = 8089,
    // UploadController.cs
    ERR_PARAM_VALUE = 8090,
    ERR_PARAM_VALUESIZE = 8091,
    ERR_BINARY_MISS = 8092,
    ERR_UPLOAD_FILE = 8093,
    ERR_UPLOAD_RENAME = 8094,
    ERR_NEWOBJECT_AUTOREN = 8095,
    ERR_NEWOBJECT_AUTOREN_BRACKET = 8096,
    ERR_FILE_LOCK = 8097,
    ERR_APICP_OPE = 8098,
    ERR_OFFICE_ACTION = 8099,
    ERR_FILE_SOFT_MANDATORY = 8100,
    ERR_FILE_HARD_MANDATORY = 8101,
    ERR_FILE_ABANDON_MANDATORY = 8102,
    ERR_PATTERNFILE = 8103,
    ERR_PATTERNFILE_BRACKET = 8104,
    ERR_OVER_API_THREAD = 8105,
    ERR_HAS_ME_APPS_LOCK = 8106,
    ERR_ATTR_NOT_FOUND = 8107,
    ERR_PINFO_NONE = 8108,
    ERR_FILECABINET_LIMIT = 8109,
    ERR_SYSTEM = 8110,
    // DownloadController.cs
    CannotCallDownloadApi = 8111,
    NoLimitInWork = 8112,
    NotInWork = 8113,
    ObjectNoExist = 8114,
    UserAuthInformationInvalid = 8115,
    UserAuthTokenNoReusable = 8116,
    UserAuthTokenExpired = 8117,
    ExpirationOfSpecifiedGeneration = 8118,
    NotSpecifiedGeneration = 8119,
    UserSessionLimitExceeded = 8120,
    InvalidParameter = 8121,
    // PreviewWindowViewModel.cs
    Code07h = 8122,
    Code09h = 8123,
    Code1Fh = 8124,
    Code6Eh = 8125,
    Code6Fh = 8126,
    /// <summary>
    /// Values here go by position, not by name: Code74h is 8127, while Code72h and Code73h below
    /// are 8128 and 8129.
    /// </summary>
    Code74h = 8127,
    Code72h = 8128,
    Code73h = 8129,
    // PropertyWindowViewModel.cs
    Code06h = 8130,
    Code41h = 8131,
    // FileDetailWindowViewModel.cs
    ErrNoConnection = 8132,
    ErrConnectionLost = 8133,
    ErrBattery = 8134,
    ErrDeleteLater = 8135,
    ErrAuthentication = 8136,
    ErrDiskFull = 8137,
    ErrPathLengthLimmitation = 8138,
    ErrDuplicate = 8139,
    ErrPathInvalid = 8140,
    // MainWindowEventController.cs（起動部の残り）
    Code07_EncodingError = 8141,
    Code32_MultipleNumberOfFolderSearchResult = 8142,
    /// <summary>
    /// _10000, _20000 and _40000 again carry their value in the name. Raw values between 8142 and
    /// 40000 other than these three cast to unnamed members.
    /// </summary>
    _10000_DBError = 10000,
    _20000_InternalInconsistency = 20000,
    /// <summary>
    /// This is the last written value; every member after it is numbered by counting up from 40000.
    /// </summary>
    _40000_UnexpectedError = 40000,

    // 同期フォルダ画面が判定するエラーコード（番号の対応する既存の値がないもの）
    ANOTHER_EDIT_IN_PROGRESS,
    /// <summary>
    /// Like the member above, this one has no written value, so C# gives it one more than its
    /// predecessor: the member above is 40001, this one 40002, and the run ends at 40028. None of
    /// these collide with the explicit values earlier in the list.
    /// </summary>
    Conflict_ConflictPartnerError,
    Conflict_ConflictSyncFolderNameError,
    Conflict_ConflictSyncFolderNameIsOverError,
    DUPLICATED_OBJECT_PATH,
    ERRNUM_AUTH_USER_CHECK_EXIST,
    ERRNUM_AUTH_USER_JUDGE_FOLDER_TOTAL,
    ERRNUM_SERVER_OPERATION_AUTH_CHK,
    ERRNUM_SERVER_PKI_LICENCE_INFO_GET,
    ERRNUM_SERVER_RPC_GET_TOKEN,
    ERRNUM_XFBS_JUDGE_CLFOLDER,
    ERRNUM_XFBS_JUDGE_PHYSICAL,
    ERRNUM_XFBS_USER_JUDGE_MEMBER_COUNT,
    MAX_GROUP_LIMIT_OVER_REACHED,
    XFBS_ACCESS_DENIED,
    XFBS_CHUNK_CHUNK_DOWNLOAD_FAILED,
    XFBS_CHUNK_SAVE_FAILED,
    XFBS_CHUNK_SAVE_FAILED_PERMISSION,
    XFBS_CHUNK_UPLOAD_FAILED,
    XFBS_NET_ERROR,
    XFBS_NODE_TAGET_WRITE_PERMISSION,
    XFBS_RECYCLE_LOCKED,
    XFBS_SYNCFOLDER_WITHDRAW_MASTER,
    XFBS_SYNCFULLER_FILEUPLOAD_EXCEEDENCE,
    XFBS_SYNCFULLER_FOLDCR_EXCEEDENCE,
    XFBS_SYNCFULLER_STORAGETE_EXCEEDENCE,
    XFBS_WORKDIR_NOSPACE,
    /// <summary>
    /// Last member, with value 40028. Adding, removing or reordering any member after _40000 shifts
    /// the implicit values of everything that follows it. A raw number stored or compared for one
    /// of them would then name a different code.
    /// </summary>
    XFBS_WRITE_DENIEDSOFTLOCK,
}
