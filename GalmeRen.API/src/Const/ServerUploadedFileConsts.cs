/*
 * Root folder and object type codes for uploaded files. The explicit numbers in the last two enums
 * follow the integers the server returns, and the two enums number the same folder kinds
 * differently.
 */
using GalmeRen.API.Models;

namespace GalmeRen.API.Const;

/// <summary>
/// アップロード先フォルダ種類
/// </summary>
public enum ServerUploadTargetRootFolderType
{
	/// <summary>
	/// マイフォルダ
	/// </summary>
	My,

	/// <summary>
	/// グループフォルダ
	/// </summary>
	Group,

	/// <summary>
	/// バックアップ
	/// </summary>
	Backup,
}

/// <summary>
/// アップロード済みファイルを取得するサーバから帰ってくるJSONファイル
/// </summary>
public enum ServerUploadedObjectType
{
	RootOrNone = 0,

	MyFolder = 1,

	GroupFolder = 2,

	SecurityFolder = 3,

	SmartphoneFolder = 4,

	MailUploadFolder = 5,

	SecretFolder = 6,

	DeviceFolder = 7,

	NormalFolderOrFile = 8,

	HighSpeedTransferReceiveFolder = 9,

	NoticeFromService = 10,

	FTPFolder = 11,

	SyncFolderBetweenSubscribers = 12
}

/// <summary>
/// DeviceFolder is 4 here but 7 in ServerUploadedObjectType, so casting between them mismatches.
/// </summary>
public enum ServerUploadedRootFolderType
{
	None = 0,
	MyFolder = 1,
	GroupFolder = 2,
	SecurityFolder = 3,
	DeviceFolder = 4,
	SyncFolderBetweenSubscribers = 5,
	/// <summary>
	/// Jumps to 9, leaving 6 to 8 unused.
	/// </summary>
	OtherFolder = 9,
}
