
/*
 * Defines the catalogue of messages shown to users as one enum, where each member carries a
 * MessageDescription attribute holding an identifier string, the Japanese text to display and,
 * optionally, three positional flags, a DialogButtonType and an array of AppMode values. The
 * #region blocks group members by screen and feature for reading only; they have no effect on the
 * compiled enum. No member is given an explicit value, so each one's underlying integer is its
 * position in declaration order, counting from zero. Several texts exist in pairs that differ only
 * by their applyAppModes list, one wording for PRO, PC and VPN and another for OEM. Some texts
 * contain composite format items such as {0} and {1}, which a String.Format-style call fills in
 * before display.
 */
namespace GalmeRen.Core.Const;

/// <summary>
/// ユーザ向けのメッセージ定義
/// </summary>
public enum MessagesForUsers
{
		#region UI040 ログイン画面

		#region ログイン

		/// <summary>
		/// First member, so its underlying value is 0. The member name repeats the attribute's
		/// identifier string and then adds two descriptive parts after double underscores. The name
		/// and the string are written out separately, so renaming one leaves the other as it was.
		/// The text holds an escaped \n, which becomes a real line break in the displayed message.
		/// Any layout that shows it has to allow two lines.
		/// </summary>
		[MessageDescription("E_COMMON_090016", "ログインIDまたはパスワードが間違えています。\nログインIDとパスワードを再度ご確認のうえ、入力してください。")]
		E_COMMON_090016__ログイン失敗__ログインIDまたはパスワードが誤っている,

		/// <summary>
		/// Passes only an identifier and a text, so every other constructor parameter of the
		/// attribute keeps its default value.
		/// </summary>
		[MessageDescription("E_COMMON_090017", "入力されたログインIDでの利用は現在停止中です。")]
		E_COMMON_090017__ログイン失敗__ログインIDは現在停止中,

		/// <summary>
		/// hasClipButton is given by name with the colon syntax, so it is an optional constructor
		/// parameter of the attribute. The positional parameters that come after the text are left
		/// at their defaults.
		/// </summary>
		[MessageDescription("E_COMMON_090018", "IPv6設定が無効です。本ツールのご利用には、IPv6設定画面にてIPv6設定を行ってください。", hasClipButton: false)]
		E_COMMON_090018__ログイン失敗__IPv6設定が無効_IPv6設定が必要,

		[MessageDescription("E_COMMON_090020", "ご契約いただいているプランでは、本ツールはご利用になれません。")]
		E_COMMON_090020__ログイン失敗__プラン不当,

		/// <summary>
		/// The text runs to two lines through \n. The second line names the contracted plan whose
		/// line the user must be connected to.
		/// </summary>
		[MessageDescription("E_COMMON_090021", "回線認証に失敗しました。\nフレッツ・あずけ～るＰＲＯプランをご契約いただいた回線に接続していることをご確認ください。")]
		E_COMMON_090021__ログイン失敗__回線認証失敗_契約なし,

		#region PROA0270

		/// <summary>
		/// This member and the next share nearly the same wording. Only the second line differs:
		/// this one names the service and the next one only says to contact the contract holder or
		/// administrator. Neither carries an applyAppModes list, unlike the pair that follows, so
		/// the attribute alone does not tell them apart by mode.
		/// </summary>
		[MessageDescription("E_PROA0270_090001", "入力された端末認証キーは無効です。\n「フレッツ・あずけ～る」の契約者（管理者）へお問い合わせください。")]
		E_PROA0270_090001__ログイン失敗__端末認証失敗_端末認証キーが無効,

		[MessageDescription("E_PROA0270_090002", "入力された端末認証キーは無効です。\nご契約者（管理者）へお問い合わせください。")]
		E_PROA0270_090002__ログイン失敗__端末認証失敗_端末認証キーが無効及び契約者へ問い合わせ,

		/// <summary>
		/// applyAppModes builds an AppMode array of PRO, PC and VPN. The next member carries the
		/// matching OEM wording. Together the two cover four modes with one text each. In OEM mode
		/// the next member's list matches; in PC mode this one's does. The text spans three lines,
		/// and the last tells the user to press the back button to return to the login screen.
		/// </summary>
		[MessageDescription("E_PROA0270_090003", "端末認証キーが発行されていません。\n「フレッツ・あずけ～る」の契約者（管理者）へお問い合わせください。\n戻るボタンを押してログイン画面へ戻ってください。", applyAppModes: new [] { AppMode.PRO, AppMode.PC, AppMode.VPN })]
		E_PROA0270_090003__ログイン失敗__端末認証失敗_端末認証キーが未発行,

		[MessageDescription("E_PROA0270_090004", "端末認証キーが発行されていません。\nご契約者（管理者）へお問い合わせください。\n戻るボタンを押してログイン画面へ戻ってください。", applyAppModes: new [] { AppMode.OEM })]
		E_PROA0270_090004__ログイン失敗__端末認証失敗_端末認証キーが未発行及び契約者へ問い合わせ,

		/// <summary>
		/// Plan-related refusal that is specific to the chosen authentication method, unlike the
		/// general plan refusal E_COMMON_090020 above.
		/// </summary>
		[MessageDescription("E_COMMON_090022", "ご契約いただいているプランでは、この認証方式で本ツールはご利用になれません。再度ログインを行ってください。")]
		E_COMMON_090022__ログイン失敗__端末認証失敗_無効なプラン,

		[MessageDescription("E_COMMON_090023", "ご利用いただける認証方式とログインID、パスワードが一致しません。\n再度ご確認の上、入力してください。")]
		E_COMMON_090023__ログイン失敗__端末認証失敗_ログインIDまたはパスワードの不一致,

		#endregion PROA0270

		/// <summary>
		/// The identifier starts with I_ and the wording gives an instruction rather than reporting
		/// a failure, even though the member name classes it under login failure. The user is told
		/// to choose the notify option on the following screen.
		/// </summary>
		[MessageDescription("I_COMMON_090001", "回線認証でログインする場合は、次の画面で「通知する」に設定してください。", hasClipButton: false)]
		I_COMMON_090001__ログイン失敗__回線認証失敗_画像認証API,

		[MessageDescription("E_COMMON_090025", "回線認証機能が許可されていないため、この認証方式で本ツールはご利用になれません。\n管理者IDでログイン後、許可設定を行ってください。", hasClipButton: false)]
		E_COMMON_090025__ログイン失敗__回線認証失敗_回線認証機能不許可,

		/// <summary>
		/// Long single-line text that names a line-information notification settings screen. It
		/// gives two possible causes: the user chose not to set it, or the access came from a line
		/// outside the contract.
		/// </summary>
		[MessageDescription("E_PROA0280_090001", "NTT西日本回線情報通知設定画面で「設定しない」が選択されたか、または契約外の回線からアクセスされている可能性があります。ご確認の上、再度ログインを行ってください。")]
		E_PROA0280_090001__ログイン失敗__回線認証失敗_NTT西日本回線情報通知設定画面で認証に失敗,

		[MessageDescription("E_PROA0270_090005", "端末認証キーが間違っています。\n端末認証キーが正しく入力されているかご確認ください。")]
		E_PROA0270_090005__ログイン失敗__端末認証失敗_端末認証キーの不一致,

		[MessageDescription("E_COMMON_090057", "ログインに失敗しました。\nご契約いただいているサービスが「まるらくオフィス」であるかご確認ください。")]
		E_COMMON_090057__ログイン失敗__契約サービスがまるらくオフィスではない,

		/// <summary>
		/// First of five email-registration messages. This one rejects an address that is already
		/// registered; the following four cover length, format, copy-and-paste into the
		/// confirmation field, and mismatch.
		/// </summary>
		[MessageDescription("E_PROA0190_090001", "すでに登録されているメールアドレスのため登録できませんでした。別のメールアドレスを指定してください。")]
		E_PROA0190_090001__ログイン失敗__メールアドレス登録失敗_メールアドレス登録済,

		/// <summary>
		/// The 256-character limit exists here only as displayed wording. Changing the length that
		/// is actually accepted means editing this sentence as well, or users will be told a
		/// different number.
		/// </summary>
		[MessageDescription("E_PROA0190_090002", "メールアドレスは256文字以内で入力してください。", hasClipButton: false)]
		E_PROA0190_090002__ログイン失敗__端末認証失敗_メールアドレス文字数超過,

		[MessageDescription("E_PROA0190_090003", "メールアドレスはメールアドレス形式（aaa@bb.ccc等）で入力してください。", hasClipButton: false)]
		E_PROA0190_090003__ログイン失敗__端末認証失敗_メールアドレス形式の不一致,

		/// <summary>
		/// Tells the user that the confirmation address field does not accept copy and paste.
		/// </summary>
		[MessageDescription("E_PROA0190_090004", "確認用のメールアドレスはコピー＆ペーストでの入力はできません。", hasClipButton: false)]
		E_PROA0190_090004__ログイン失敗__確認用のメールアドレスのコピペ不可,

		[MessageDescription("E_PROA0190_090005", "入力されたメールアドレスが一致しません。", hasClipButton: false)]
		E_PROA0190_090005__ログイン失敗__端末認証失敗_メールアドレスの不一致,

		#endregion ログイン

		#endregion UI040 ログイン画面

		#region UI050 設定画面

		#region バックアップ設定

		/// <summary>
		/// Inside a regular C# string literal \\ becomes a single backslash, so the user sees the
		/// forbidden set as \ / : * ? “ &lt; &gt; |. The quote in this list is a typographic
		/// opening quote, while E_PROB0100_090005 and E_SVC_090005 further down escape an ASCII
		/// quote as \".
		/// </summary>
		[MessageDescription("E_PROB0100_090001", "フォルダ／ファイル名に使用できない文字列「\\ / : * ? “ < > |」が含まれているため入力できません。", hasClipButton: false)]
		E_PROB0100_090001__バックアップ設定失敗__ファイル指定失敗_無効な文字列,

		/// <summary>
		/// Rejects a folder or file name that begins with a period. This is a separate rule from
		/// the character list above.
		/// </summary>
		[MessageDescription("E_PROB0100_090002", "フォルダ／ファイル名の先頭にピリオドがあるため入力できません。", hasClipButton: false)]
		E_PROB0100_090002__バックアップ設定失敗__ファイル指定失敗_先頭ピリオド,

		/// <summary>
		/// 255 characters is the displayed limit for one folder or file name. The whole-path limit
		/// appears separately in E_PROB0110_090004 as 260 characters.
		/// </summary>
		[MessageDescription("E_PROB0100_090003", "フォルダ／ファイル名は255文字以内で入力してください。", hasClipButton: false)]
		E_PROB0100_090003__バックアップ設定失敗__ファイル指定失敗_ファイル名文字数超過,

		/// <summary>
		/// Its AppMode list names PRO, VPN and OEM. Both the applyAppModes list and hasClipButton
		/// are left to their defaults in the similar-sounding E_PROB0110_090003 further down.
		/// </summary>
		[MessageDescription("E_PROB0100_090004", "選択したフォルダはバックアップするフォルダに指定できません。", applyAppModes: new[] { AppMode.PRO, AppMode.VPN, AppMode.OEM })]
		E_PROB0100_090004__バックアップ設定失敗__ファイル指定失敗_バックアップ対象に指定できない,

		/// <summary>
		/// First member to pass the three flags positionally, followed by DialogButtonType.YesNo.
		/// All three flags are bool, so swapping two of them still compiles and silently changes
		/// behaviour. Their order must follow the attribute constructor's parameter order. The text
		/// ends in a question, which fits a yes/no button set.
		/// </summary>
		[MessageDescription("W_PROB0110_090001", "指定されたフォルダ内でアクセス可能なフォルダのみバックアップされます。よろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_PROB0110_090001__バックアップ設定確認__ファイル指定確認,

		[MessageDescription("E_PROB0110_090001", "当フォルダを含む上位階層のフォルダが既にバックアップ設定されているため指定できません。", hasClipButton: false)]
		E_PROB0110_090001__バックアップ設定失敗__ファイル指定失敗_指定フォルダの重複,

		[MessageDescription("E_PROB0110_090002", "当フォルダは既にバックアップ設定されています。", hasClipButton: false)]
		E_PROB0110_090002__バックアップ設定失敗__ファイル指定失敗_バックアップ設定済,

		/// <summary>
		/// This confirmation and the next one share one sentence shape. They differ only in what
		/// the chosen folder contains, a drive or a program, and both warn that a restore onto
		/// another computer may not work.
		/// </summary>
		[MessageDescription("W_PROB0110_090002", "指定されたフォルダにドライブが含まれるため他のパソコンに復元されると正常に動作しなくなる恐れがあります。よろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_PROB0110_090002__バックアップ設定確認__指定フォルダにドライブが含まれる,

		[MessageDescription("W_PROB0110_090003", "指定されたフォルダにプログラムが含まれるため他のパソコンに復元されると正常に動作しなくなる恐れがあります。よろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_PROB0110_090003__バックアップ設定確認__指定フォルダにプログラムが含まれる,

		/// <summary>
		/// Plain yes/no confirmation before adding a folder to the backup targets, with the same
		/// flag pattern as the neighbouring W_PROB0110 entries.
		/// </summary>
		[MessageDescription("W_PROB0110_090004", "バックアップ対象フォルダを追加しますがよろしいでしょうか？", false, true, false, DialogButtonType.YesNo)]
		W_PROB0110_090004__バックアップ設定確認__バックアップ対象フォルダの追加,

		[MessageDescription("W_PROB0110_090005", "設定された曜日、実行時間にて自動バックアップを設定しますがよろしいでしょうか？", false, true, false, DialogButtonType.YesNo)]
		W_PROB0110_090005__バックアップ設定確認__自動バックアップ設定完了確認,

		/// <summary>
		/// Although its identifier starts with I_, this entry uses YesNo buttons and asks a
		/// question. The prefix letter therefore does not by itself decide the button set. It warns
		/// that comparing against files on the server makes automatic backup take longer.
		/// </summary>
		[MessageDescription("I_LVPROF0110_090001", "サーバーのファイルと差分を比較する場合、差分を比較しない場合と比べ、自動バックアップ処理に時間がかかります。\nよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		I_LVPROF0110_090001__差分比較設定__差分比較アップロードをするからしないに切り替え,

		/// <summary>
		/// Keeps the first sentence of E_PROB0100_090004 and adds a second line asking the user to
		/// map a network drive or pick another folder. E_COMMON_130001 repeats this second line for
		/// restore destinations.
		/// </summary>
		[MessageDescription("E_PROB0110_090003", "選択したフォルダはバックアップするフォルダに指定できません。\nネットワークドライブの割り当てを設定していただくか、もしくは他のフォルダを指定してください。", hasClipButton: false)]
		E_PROB0110_090003__バックアップ設定失敗__ネットワークドライブの割り当て設定なし,
		#endregion

		#endregion

		#region UI010

		#region フォルダリスト取得

		/// <summary>
		/// From here the numeric part of the identifiers changes to a 10xxxx or 11xxxx form. Region
		/// names such as UI010 only group members and have no effect on their values.
		/// </summary>
		[MessageDescription("E_PROC0000_100001", "フォルダリストが取得できませんでした。")]
		E_PROC0000_100001__フォルダリスト取得__フォルダリスト取得失敗,

		#endregion フォルダリスト取得

		#region 簡易検索

		/// <summary>
		/// Empty-result message for simple search, asking the user to change the conditions and
		/// search again.
		/// </summary>
		[MessageDescription("E_PROC0120_100001", "検索結果が見つかりませんでした。\n条件を変えて再度検索してください。", hasClipButton: false)]
		E_PROC0120_100001__簡易検索__検索結果取得結果なし,

		#endregion 簡易検索

		#region 並列処理

		/// <summary>
		/// One of six exit confirmations, for restore, delete, upload, download, copy and move.
		/// They differ only in the operation named. All six pass true as the first flag, while the
		/// logout confirmations below, such as W_COMMON_110005, pass false with otherwise parallel
		/// wording.
		/// </summary>
		[MessageDescription("W_COMMON_100001", "現在復元処理中です。\nツールを終了した場合、復元処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		W_COMMON_100001__復元__復元処理中断確認,

		[MessageDescription("W_COMMON_100002", "現在削除処理中です。\nツールを終了した場合、削除処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		W_COMMON_100002__削除__削除処理中断確認,

		[MessageDescription("W_COMMON_110001", "現在アップロード処理中です。\nツールを終了した場合、アップロード処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		W_COMMON_110001__アップロード__アップロード処理中断確認,

		[MessageDescription("W_COMMON_110002", "現在ダウンロード処理中です。\nツールを終了した場合、ダウンロード処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		W_COMMON_110002__ダウンロード__ダウンロード処理中断確認,

		[MessageDescription("W_COMMON_110003", "現在コピー処理中です。\nツールを終了した場合、コピー処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		W_COMMON_110003__コピー__コピー処理中断確認,

		[MessageDescription("W_COMMON_110004", "現在移動処理中です。\nツールを終了した場合、移動処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		W_COMMON_110004__移動__移動処理中断確認,

		#endregion 並列処理

		#endregion

		#region UI020

		#region フォルダツリー取得

		/// <summary>
		/// Unlike the folder-list failure above, this text asks the user to wait and log in again
		/// rather than only stating the failure.
		/// </summary>
		[MessageDescription("E_PROC0020_100001", "フォルダツリーが取得できませんでした。大変申し訳ございませんが、時間をおいて再度ログインをお願いいたします。")]
		E_PROC0020_100001__フォルダツリー取得__フォルダ取得結果なし,

		#endregion フォルダツリー取得

		#endregion UI020

		#region UI030

		#region アップロード

		/// <summary>
		/// Same wording as E_SVC_090001 further down. The two carry different identifiers and
		/// flags, so where the message came from can still be told apart even though the text is
		/// identical.
		/// </summary>
		[MessageDescription("E_PROJ0300_110001", "バックアップに必要な空き容量がありません。\nプランを変更するか、ファイルのダウンロードや削除を実行して、空き容量を確保してください。")]
		E_PROJ0300_110001__アップロード__空き容量なし,

		[MessageDescription("E_PROJ0300_110002", "フォルダ・ファイルのバックアップに失敗しました。\n大変申し訳ございませんが、時間をおいて再度お試しください。")]
		E_PROJ0300_110002__アップロード__バックアップ失敗,

		/// <summary>
		/// Mode-split pair: this entry names the service for PRO, PC and VPN, and the next gives a
		/// generic contract wording for OEM. There is no blank line between the two members, unlike
		/// most neighbours.
		/// </summary>
		[MessageDescription("E_PROJ0300_110003", "フレッツ・あずけ～るの契約が無いため、この操作は行えません。", applyAppModes: new[] { AppMode.PRO, AppMode.PC, AppMode.VPN })]
		E_PROJ0300_110003__アップロード__フレッツ契約なし,
		[MessageDescription("E_PROJ0300_110004", "ご契約が無いため、この操作は行えません。", applyAppModes: new[] { AppMode.OEM })]
		E_PROJ0300_110004__アップロード__OEM契約なし,

		/// <summary>
		/// Partial-permission failure. The next entry is the all-or-nothing case, where the
		/// specified items themselves lacked permission. Both ask the user to check permissions and
		/// run again.
		/// </summary>
		[MessageDescription("E_PROJ0300_110005", "権限が無いフォルダ・ファイルが存在したため、一部のフォルダ・ファイルでバックアップできませんでした。\nフォルダ・ファイルの権限をご確認のうえ、再度実行してください。")]
		E_PROJ0300_110005__アップロード__一部権限なし,

		[MessageDescription("E_PROJ0300_110006", "権限が無いフォルダ・ファイルが指定されたため、バックアップできませんでした。\nフォルダ・ファイルの権限をご確認のうえ、再度実行してください。")]
		E_PROJ0300_110006__アップロード__権限なし,

		[MessageDescription("E_PROJ0300_110007", "保存先のフォルダに存在しないフォルダが指定されています。\n保存先のフォルダを変更してください。")]
		E_PROJ0300_110007__アップロード__保存先なし,

		#endregion アップロード

		#endregion UI030

		#region UI040

		#region バックアップ設定

		#region バックアップフォルダ指定解除

		/// <summary>
		/// The bracketed phrase is plain text, not a composite format item, so String.Format leaves
		/// it exactly as written. Putting a real folder path there would need a text replacement of
		/// that phrase.
		/// </summary>
		[MessageDescription("W_PROF0100_000001", "[設定済みのフォルダパス]のバックアップフォルダ指定を解除しますがよろしいでしょうか？", true, true, false, DialogButtonType.YesNo)]
		W_PROF0100_000001__バックアップフォルダ指定解除__バックアップフォルダ指定解除,

		#endregion バックアップフォルダ指定解除

		#region 自動バックアップ中

		/// <summary>
		/// Notice that automatic backup is running. It has only an identifier and text, so all
		/// flags and the button type keep their defaults.
		/// </summary>
		[MessageDescription("W_COMMON_000002", "現在、自動バックアップを実行中です。")]
		W_COMMON_000002__自動バックアップ実行中__自動バックアップ実行中,

		#endregion 自動バックアップ中

		#region 自動バックアップをキャンセル中

		[MessageDescription("I_COMMON_000001", "自動バックアップをキャンセル処理中です。キャンセル処理が終わるまでしばらくお待ちください。")]
		I_COMMON_000001__自動バックアップキャンセル__自動バックアップキャンセル処理中,

		#endregion 自動バックアップをキャンセル中

		#region バックアップエラー

		/// <summary>
		/// Same wording as E_SVC_090008 further down. The two differ in identifier and in
		/// arguments: this one passes only hasClipButton: false.
		/// </summary>
		[MessageDescription("E_PROF0100_000001", "バックアップ先のフォルダの指定が不正、もしくは削除されている可能性があります。\n再度ご確認ください。", hasClipButton: false)]
		E_PROF0100_000001__バックアップエラー__バックアップ先のフォルダの指定が不正もしくは削除済 ,

		#endregion バックアップエラー

		#endregion バックアップ設定

		#region 復元

		/// <summary>
		/// Shown when the selected folder or file has no generation that can be restored.
		/// </summary>
		[MessageDescription("E_PROJ0600_100001", "このフォルダ・ファイルには復元できる世代がありませんでした。", hasClipButton: false)]
		E_PROJ0600_100001__復元__復元世代なし,

		#endregion 復元

		#region 上書き復元

		/// <summary>
		/// Tells the user that every restore overwrites existing files, and asks whether to run it.
		/// The answer uses YesNo buttons.
		/// </summary>
		[MessageDescription("W_PROJ0610_100001", "復元はすべて上書き保存で行います。\n復元を実行してよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_PROJ0610_100001__復元__上書き確認,

		#endregion 上書き復元

		#region 自動バックアップ設定

		/// <summary>
		/// Starts the mail-notification group. The first two entries are input errors. The next
		/// five confirm on/off changes, test-mail completion and the completion button, with
		/// DialogButtonType.None on most of them.
		/// </summary>
		[MessageDescription("E_PROF0200_090001", "メール通知設定が未設定です。", hasClipButton: false)]
		E_PROF0200_090001__自動バックアップ設定__メール通知設定が未設定,

		[MessageDescription("W_PROF0210_090001", "各メールアドレスはメールアドレス形式（aaa@bb.ccc等）で入力してください。", hasClipButton: false)]
		W_PROF0210_090001__自動バックアップ設定__メールアドレス形式が不一致,

		/// <summary>
		/// This entry and the next one form an ON/OFF pair with identical flags and
		/// DialogButtonType.None. Only the final word of the text differs.
		/// </summary>
		[MessageDescription("I_COMMON_090003", "自動バックアップ結果の通知がONに設定されました。", true, false, false, DialogButtonType.None)]
		I_COMMON_090003__自動バックアップ設定__通知をONに設定,

		[MessageDescription("I_COMMON_090004", "自動バックアップ結果の通知がOFFに設定されました。", true, false, false, DialogButtonType.None)]
		I_COMMON_090004__自動バックアップ設定__通知をOFFに設定,

		[MessageDescription("I_PROF0210_090001", "テストメール送信が完了しました。", true, false, false, DialogButtonType.None)]
		I_PROF0210_090001__自動バックアップ設定__テストメール送信完了,

		/// <summary>
		/// Asks the user to check that the test mail arrived and then press the completion button.
		/// E_COMMON_070002 near the end refuses to save the settings when no test mail was sent.
		/// </summary>
		[MessageDescription("I_PROF0210_090002", "テストメールが送信されました。テストメールが正常に受信できたかどうかをご確認いただき、「設定完了」ボタンを押下して下さい。", hasClipButton: false)]
		I_PROF0210_090002__自動バックアップ設定__テストメール送信完了_設定完了ボタン通知,

		[MessageDescription("I_COMMON_090005", "設定完了ボタンが押下されました。", true, false, false, DialogButtonType.None)]
		I_COMMON_090005__自動バックアップ設定__設定完了ボタンを押下,
		#endregion 自動バックアップ設定

		#region 最新バージョンアップデート

		/// <summary>
		/// Update confirmation with YesNo buttons. The two entries after it cover the
		/// already-up-to-date case and failure of the version check.
		/// </summary>
		[MessageDescription("W_PROG0240_090001", "最新のバージョンにアップデートしてよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_PROG0240_090001__最新バージョンアップデート__最新バージョンアップデート確認,

		[MessageDescription("I_PROG0240_090001", "現在お使いのツールは最新です。\nアップデートしていただく必要はございません。", hasClipButton: false)]
		I_PROG0240_090001__最新バージョンアップデート__最新バージョンアップデート済,

		[MessageDescription("E_PROG0240_090001", "最新バージョンの確認に失敗しました。\n大変申し訳ございませんが、時間をおいて再度お試しください。")]
		E_PROG0240_090001__最新バージョン確認__バージョンアップ確認XMLが存在しない,

		#endregion 最新バージョンアップデート

		#region ログ・設定ファイルの出力

		/// <summary>
		/// Carries an E_ identifier even though the text only reports that log and settings output
		/// is in progress and asks the user to wait.
		/// </summary>
		[MessageDescription("E_COMMON_090026", "ログ・設定ファイルの出力中です。しばらくお待ちください。")]
		E_COMMON_090026__ログおよび設定ファイル出力__ログおよび設定ファイルの出力中,

		[MessageDescription("I_COMMON_090002", "ログ・設定ファイルの出力が完了しました。")]
		I_COMMON_090002__ログおよび設定ファイル出力__ログおよび設定ファイルの出力完了,

		[MessageDescription("E_COMMON_090029", "出力対象のファイルが存在しません。")]
		E_COMMON_090029__ログおよび設定ファイル出力__出力対象のファイルが存在しない,

		/// <summary>
		/// Exit confirmation during log output. Its flags are true, false, false, whereas the other
		/// exit confirmations with YesNo pass true, true, false.
		/// </summary>
		[MessageDescription("W_PROH0200_090001", "現在ログ・設定ファイルの出力中です。\nツールを終了した場合、ログ・設定ファイルの出力は中断されますがよろしいですか？", true, false, false, DialogButtonType.YesNo)]
		W_PROH0200_090001__ログおよび設定ファイル出力__ログおよび設定ファイルの出力中にツールを終了ボタンを押下,

		/// <summary>
		/// Three output failures follow: copying into a temporary area, moving the zipped file, and
		/// zipping itself. Each ends by telling the user that the storage folder will be shown.
		/// </summary>
		[MessageDescription("E_COMMON_090030", "出力対象ファイルのコピーに失敗しました。\nログ・設定ファイルの格納フォルダを表示します。")]
		E_COMMON_090030__ログおよび設定ファイル出力__出力対象ファイルをtemp領域にコピーが失敗,

		[MessageDescription("E_COMMON_090031", "出力対象ファイルの移動に失敗しました。\nログ・設定ファイルの格納フォルダを表示します。")]
		E_COMMON_090031__ログおよび設定ファイル出力__ZIP圧縮後のファイルの移動に失敗,

		[MessageDescription("E_COMMON_090032", "出力対象ファイルのZIP圧縮に失敗しました。\nログ・設定ファイルの格納フォルダを表示します。")]
		E_COMMON_090032__ログおよび設定ファイル出力__出力対象ファイルのZIP圧縮に失敗,

		#endregion ログ・設定ファイルの出力

		#region 接続設定

		[MessageDescription("E_PROA0260_090001", "IPv6設定が無効です。本ツールのご利用には、「IPv6設定を実施する」ボタンを押下してIPv6設定を行ってください。", hasClipButton: false)]
		E_PROA0260_090001__接続設定__IPv6アドレス未設定,

		[MessageDescription("I_PROA0260_090001", "IPv6設定が正常に完了しました。", hasClipButton: false)]
		I_PROA0260_090001__接続設定__IPv6アドレス設定完了,

		/// <summary>
		/// Same text as the next entry. Keeping a separate identifier for the timeout case lets the
		/// two causes be told apart even though users read the same words.
		/// </summary>
		[MessageDescription("E_PROA0260_090002", "IPv6設定が正常に完了しませんでした。もう一度実行してください。", hasClipButton: false)]
		E_PROA0260_090002__接続設定__IPv6アドレス設定に失敗,

		[MessageDescription("E_PROA0260_090003", "IPv6設定が正常に完了しませんでした。もう一度実行してください。", hasClipButton: false)]
		E_PROA0260_090003__接続設定__IPv6設定処理がタイムアウト,

		#endregion 接続設定

		#endregion UI040

		#region UI050

		#region プレビュー

		[MessageDescription("E_PROJ0000_100001", "プレビューが表示できませんでした。", hasClipButton: false)]
		E_PROJ0000_100001__プレビュー__プレビュー表示失敗,

		/// <summary>
		/// 10 is the displayed number of previews that may be open at once. The wording must change
		/// if the enforced maximum changes.
		/// </summary>
		[MessageDescription("E_PROJ0000_100002", "同時表示可能なプレビュー数は10ファイルまでです。", hasClipButton: false)]
		E_PROJ0000_100002__プレビュー__プレビュー最大数超過,

		#endregion プレビュー

		#region 同時操作規制

		/// <summary>
		/// Start of the please-wait messages for operations already in progress. Their identifiers
		/// mix 110xxx and 100xxx numbers within one group, and more such messages appear later
		/// under the Ver1.3 and Ver1.4 regions.
		/// </summary>
		[MessageDescription("E_PROJ0000_110001", "コピー中です。しばらくお待ちください。", hasClipButton: false)]
		E_PROJ0000_110001__同時操作__コピー中,

		[MessageDescription("E_PROJ0000_110002", "移動中です。しばらくお待ちください。", hasClipButton: false)]
		E_PROJ0000_110002__同時操作__移動中,

		[MessageDescription("E_PROJ0000_100003", "削除中です。しばらくお待ちください。", hasClipButton: false)]
		E_PROJ0000_100003__サービス機能__削除中メッセージ,

		[MessageDescription("E_PROJ0000_110003", "ダウンロード中です。しばらくお待ちください。", hasClipButton: false)]
		E_PROJ0000_110003__同時操作__ダウンロード中,

		[MessageDescription("E_PROJ0000_110004", "アップロード中です。しばらくお待ちください。", hasClipButton: false)]
		E_PROJ0000_110004__同時操作__アップロード中,

		[MessageDescription("E_PROJ0000_100004", "復元中です。しばらくお待ちください。", hasClipButton: false)]
		E_PROJ0000_100004__サービス機能__復元中メッセージ,


		#endregion 同時操作規制

		#region 移動先、コピー先

		/// <summary>
		/// Asks for confirmation when the destination folder has automatic deletion set. The next
		/// entry is the same question for copying.
		/// </summary>
		[MessageDescription("W_PROJ0000_110005", "移動先のフォルダには、自動削除が設定されています。\n移動してもよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_PROJ0000_110005__移動先__自動削除設定あり,

		[MessageDescription("W_PROJ0000_110006", "コピー先のフォルダには、自動削除が設定されています。\nコピーしてもよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_PROJ0000_110006__コピー先__自動削除設定あり,

		#endregion 移動先、コピー先

		#region ダウンロード中に本ツール終了

		/// <summary>
		/// Logout confirmation during a download. It uses false as the first flag, while the
		/// matching exit confirmation W_COMMON_110002 uses true.
		/// </summary>
		[MessageDescription("W_COMMON_110005", "現在ダウンロード処理中です。\nログアウトした場合、ダウンロード処理は中断されますがログアウトしてもよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_COMMON_110005__ダウンロード中__ダウンロード中にログアウト,

		#endregion ダウンロード中に本ツール終了

		#region アップロード中に本ツール終了

		[MessageDescription("W_COMMON_110006", "現在アップロード処理中です。\nログアウトした場合、アップロード処理は中断されますがログアウトしてもよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_COMMON_110006__アップロード中__アップロード中にログアウト,

		#endregion アップロード中に本ツール終了

		#region コピー

		/// <summary>
		/// The copy-rejection entries pass OnlyOK explicitly. They cover too many source files, too
		/// large a size, lack of free space and partial copy failure.
		/// </summary>
		[MessageDescription("E_PROJ0000_110007", "コピー元に選択されたファイル数が多いため、コピーできません。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROJ0000_110007__コピー__コピー元ファイル数超過,

		[MessageDescription("E_PROJ0000_110008", "コピー元に選択されたファイルサイズが大きいため、コピーできません。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROJ0000_110008__コピー__コピー元サイズ超過,

		[MessageDescription("E_PROJ0000_110009", "コピーに必要な空き容量がありません。\nプランを変更するか、ファイルのダウンロードや削除を実行して、空き容量を確保してください。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROJ0000_110009__コピー__空き容量不足,

		[MessageDescription("E_PROJ0000_110010", "コピーできないファイル／フォルダが存在するため、一部のファイル／フォルダがコピーできませんでした。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROJ0000_110010__コピー__一部コピー不可,

		/// <summary>
		/// Read-only refusal. Its member name groups copy, move, paste, rename and delete under one
		/// message, split by mode with the OEM entry that follows.
		/// </summary>
		[MessageDescription("E_PROJ0000_110011", "「閲覧のみ」に設定されているためご利用できません。「フレッツ・あずけ～る」の契約者（管理者）にお問い合わせください。", applyAppModes: new[] { AppMode.PRO, AppMode.PC, AppMode.VPN })]
		E_PROJ0000_110011__コピー移動貼り付け名前変更削除__フレッツ閲覧制限,

		[MessageDescription("E_PROJ0000_110012", "「閲覧のみ」に設定されているためご利用できません。ご契約者（管理者）にお問い合わせください。", applyAppModes: new[] { AppMode.OEM })]
		E_PROJ0000_110012__コピー移動貼り付け名前変更削除__OEM閲覧制限,

		#endregion コピー

		#region 移動・貼り付け

		/// <summary>
		/// Partial move failure caused either by a file with the same name at the destination or by
		/// a folder that cannot be moved.
		/// </summary>
		[MessageDescription("E_PROJ0000_110013", "移動先に同名のフォルダ／ファイルが存在するか、移動できないフォルダが存在するため、一部のフォルダ／ファイルが移動できませんでした。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROJ0000_110013__貼り付け__一部移動不可,

		[MessageDescription("E_PROJ0000_110014", "指定されたフォルダ内に権限設定がアクセス拒否または閲覧のみに設定されているフォルダがあるため、移動ができません。「フレッツ・あずけ～る」の契約者（管理者）にお問い合わせください。", applyAppModes: new[] { AppMode.PRO, AppMode.PC, AppMode.VPN })]
		E_PROJ0000_110014__貼り付け__フレッツアクセス制限,

		[MessageDescription("E_PROJ0000_110015", "指定されたフォルダ内に権限設定がアクセス拒否または閲覧のみに設定されているフォルダがあるため、移動ができません。ご契約者（管理者）にお問い合わせください。", applyAppModes: new[] { AppMode.OEM })]
		E_PROJ0000_110015__貼り付け__OEMアクセス制限,


		#endregion 移動・貼り付け

		#region 名前変更・削除・移動・貼り付け

		/// <summary>
		/// Refuses rename, move or delete while the selected file is being edited. The same reason
		/// text returns for uploads in E_PROJ0000_110025 and E_PROJ0000_110027.
		/// </summary>
		[MessageDescription("E_PROJ0000_110016", "選択したファイルは編集中のため、名前変更・移動・削除はできません。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROJ0000_110016__名前変更移動削除__MSO編集中,

		#endregion 名前変更・削除・移動・貼り付け

		#region 名前変更

		/// <summary>
		/// Duplicate-name error for rename. The folder-creation group further on has its own
		/// duplicate-name entry with parallel wording.
		/// </summary>
		[MessageDescription("E_PROJ0000_110017", "変更するフォルダ名・ファイル名はすでに存在しています。違う名前で再度入力してください。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROJ0000_110017__名前変更__重複登録,

		[MessageDescription("E_PROJ0000_110018", "指定されたフォルダ内にアクセス制限設定が拒否に設定されているフォルダがあるため、名前変更ができません。「フレッツ・あずけ～る」の契約者（管理者）にお問い合わせください。", applyAppModes: new[] { AppMode.PRO, AppMode.PC, AppMode.VPN })]
		E_PROJ0000_110018__名前変更__フレッツアクセス制限,

		[MessageDescription("E_PROJ0000_110019", "指定されたフォルダ内にアクセス制限設定が拒否に設定されているフォルダがあるため、名前変更ができません。ご契約者（管理者）にお問い合わせください。", applyAppModes: new[] { AppMode.OEM })]
		E_PROJ0000_110019__名前変更__OEMアクセス制限,

		#endregion 名前変更

		#region オンライン削除

		[MessageDescription("E_PROJ0000_110020", "指定されたフォルダ内に権限設定がアクセス拒否または閲覧のみに設定されているフォルダがあるため、削除ができません。「フレッツ・あずけ～る」の契約者（管理者）にお問い合わせください。", applyAppModes: new[] { AppMode.PRO, AppMode.PC, AppMode.VPN })]
		E_PROJ0000_110020__オンライン削除__フレッツアクセス制限,

		[MessageDescription("E_PROJ0000_110021", "指定されたフォルダ内に権限設定がアクセス拒否または閲覧のみに設定されているフォルダがあるため、削除ができません。ご契約者（管理者）にお問い合わせください。", applyAppModes: new[] { AppMode.OEM })]
		E_PROJ0000_110021__オンライン削除__OEMアクセス制限,

		#endregion オンライン削除

		#region フォルダ作成

		[MessageDescription("E_PROJ0000_110022", "入力されたフォルダ名はすでに存在しています。違う名前で再度入力してください。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROJ0000_110022__フォルダ作成__重複登録,

		[MessageDescription("E_PROJ0000_110023", "指定されたフォルダ内にアクセス制限設定が拒否に設定されているフォルダがあるため、フォルダの新規作成ができません。「フレッツ・あずけ～る」の契約者（管理者）にお問い合わせください。", applyAppModes: new[] { AppMode.PRO, AppMode.PC, AppMode.VPN })]
		E_PROJ0000_110023__フォルダ作成__フレッツアクセス制限,

		[MessageDescription("E_PROJ0000_110024", "指定されたフォルダ内にアクセス制限設定が拒否に設定されているフォルダがあるため、フォルダの新規作成ができません。ご契約者（管理者）にお問い合わせください。", applyAppModes: new[] { AppMode.OEM })]
		E_PROJ0000_110024__フォルダ作成__OEMアクセス制限,

		#endregion フォルダ作成

		#region アップロード

		[MessageDescription("E_PROJ0000_110025", "アップロード先に同名かつ編集中のファイルがあるためバックアップできません。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROJ0000_110025__アップロード__MSO編集中,

		[MessageDescription("E_PROJ0000_110026", "「閲覧のみ」に設定されているため、一部のフォルダ・ファイルでバックアップできませんでした。保存先フォルダの権限をご確認のうえ、再度実行してください。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROJ0000_110026__アップロード__MSO閲覧のみ,

		[MessageDescription("E_PROJ0000_110027", "アップロード先に同名かつ編集中のファイルがあるためバックアップできませんでした。\n時間をおいて再度実行いただくか、名前を変更してアップロードしてください。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROJ0000_110027__アップロード__MSO複数編集中,
		#endregion アップロード

		#region 移動

		/// <summary>
		/// Move counterpart of E_PROJ0000_110007, refusing a move when too many source files are
		/// selected.
		/// </summary>
		[MessageDescription("E_PROJ0000_110028", "移動元に選択されたファイル数が多いため、移動できません。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROJ0000_110028__移動__移動元ファイル数上限超過,

		#endregion 移動

		#region コピー

		/// <summary>
		/// Refuses a copy whose destination is a subfolder of the source. The move version is the
		/// member YouCannotMoveYourselfToAnyOfThe further down.
		/// </summary>
		[MessageDescription("E_PROJ0000_110029", "コピー元のフォルダのサブフォルダは、コピー先に指定できません。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROJ0000_110029__コピー__禁止動作,

		#endregion コピー

		#region ダウンロード

		/// <summary>
		/// Path-too-long refusal for downloads, shown with DialogButtonType.None rather than
		/// OnlyOK.
		/// </summary>
		[MessageDescription("E_PROJ0000_110030", "フォルダ／ファイルのパスが長すぎるため、ダウンロードできません。", true, false, false, DialogButtonType.None)]
		E_PROJ0000_110030__ダウンロード__パス長超過,

		#endregion ダウンロード

		#region 複数要因

		/// <summary>
		/// {0} sits after a bullet character and is followed by \n. For example, formatting with
		/// "disk full" yields the first line, then a line "・disk full", then a trailing line break.
		/// The next entry has the same layout for moves.
		/// </summary>
		[MessageDescription("E_PROJ0000_110031", "フォルダ・ファイルのコピーに失敗しました。\n・{0}\n")]
		E_PROJ0000_110031__コピー__複数要因,

		[MessageDescription("E_PROJ0000_110032", "フォルダ・ファイルの移動に失敗しました。\n・{0}\n")]
		E_PROJ0000_110032__移動__複数要因,

		#endregion 複数要因

		#endregion UI050

		#region UI090

		#region コピー中にログアウトボタン押下時

		[MessageDescription("W_COMMON_110007", "現在コピー処理中です。\nログアウトした場合、コピー処理は中断されますがログアウトしてもよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_COMMON_110007__コピー中__コピー中にログアウト,

		#endregion コピー中にログアウトボタン押下時

		#region 移動中にログアウトボタン押下時

		[MessageDescription("W_COMMON_110008", "現在移動処理中です。\nログアウトした場合、移動処理は中断されますがログアウトしてもよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_COMMON_110008__移動中__移動中にログアウト,

		#endregion 移動中にログアウトボタン押下時

		#endregion UI090

		#region UI100

		#region 移動

		/// <summary>
		/// The third flag is true here, as it also is for E_COMMON_090010, E_COMMON_090011,
		/// I_SVC_090003 and W_PROJ0800_110001. The button type is None.
		/// </summary>
		[MessageDescription("I_PROJ0000_110001", "移動先フォルダに同名のファイルが存在した場合、ファイル名に連番が追加されます。", false, true, true, DialogButtonType.None)]
		I_PROJ0000_110001__移動__連番付与確認,

		#endregion 移動

		#endregion

		#region フォルダ一覧・ファイル操作

		/// <summary>
		/// The member name I10118 does not match the identifier string E_PROJ0000_110042. Code that
		/// needs the identifier has to read it from the attribute rather than derive it from the
		/// member name. The same holds for the other members in this region.
		/// </summary>
		[MessageDescription("E_PROJ0000_110042", "フォルダ・ファイルの移行処理中のため、この操作は行えません。\n時間をおいて再度お試しください。", true, true, false, DialogButtonType.OnlyOK)]
		I10118,

		[MessageDescription("E_PROJ0000_110043", "フォルダ・ファイルが他のサービスへ移行中のため、この操作は行えません。", true, true, false, DialogButtonType.OnlyOK)]
		I10120,

		[MessageDescription("E_PROJ0000_110044", "移行用のフォルダのため、この操作は行えません。", true, true, false, DialogButtonType.OnlyOK)]
		I10121,

		[MessageDescription("E_PROJ0000_110045", "圧縮処理中のファイルが含まれているため、この操作は行えません。\n時間をおいて再度お試しください。", true, true, false, DialogButtonType.OnlyOK)]
		FileIsBeingCompressed,

		[MessageDescription("E_PROJ0000_110046", "移動元のフォルダのサブフォルダは、移動先に指定できません。", true, true, false, DialogButtonType.OnlyOK)]
		YouCannotMoveYourselfToAnyOfThe,

		[MessageDescription("E_PROJ0000_110047", "移動元と同じフォルダには移動できません。", true, true, false, DialogButtonType.OnlyOK)]
		CannotMoveToSameFolder,

		[MessageDescription("E_PROJ0000_110048", "この場所にはフォルダを作成できません。", true, true, false, DialogButtonType.OnlyOK)]
		NewFolderCreateAtRoomRoot,

		/// <summary>
		/// Sits in the folder-list region but carries an E_PROJ0300 identifier, the prefix used by
		/// the upload messages. The text refuses backup because the destination folder has reached
		/// its limit on folders and files.
		/// </summary>
		[MessageDescription("E_PROJ0300_110008", "保存先のフォルダ内のフォルダ・ファイル数が上限に達しているため、バックアップできません。", true, true, false, DialogButtonType.OnlyOK)]
		ERR_USE_LIMIT_FLD_FILES,

		/// <summary>
		/// First of three download refusals that concern allowed hosts: access from a host that is
		/// not allowed, no allowed host set, and too many registered hosts.
		/// </summary>
		[MessageDescription("E_PROJ0800_110002", "許可されていないホストからのアクセスのため、ダウンロードできません。", true, true, false, DialogButtonType.OnlyOK)]
		ER118,

		[MessageDescription("E_PROJ0800_110003", "アクセスを許可するホストが設定されていないため、ダウンロードできません。", true, true, false, DialogButtonType.OnlyOK)]
		ER120,

		[MessageDescription("E_PROJ0800_110004", "アクセスを許可するホストの登録数が上限を超えているため、ダウンロードできません。", true, true, false, DialogButtonType.OnlyOK)]
		ER121,

		[MessageDescription("E_PROJ0000_100006", "プレビューを作成中です。しばらくしてから再度お試しください。", true, true, false, DialogButtonType.OnlyOK)]
		MESSAGE_CODE_404_05,

		#endregion

		#region 同期フォルダ

		/// <summary>
		/// Sync-folder group. Several entries here state fixed limits in their text, 5000 members
		/// and 5000 folders, which only change by editing the wording.
		/// </summary>
		[MessageDescription("E_PROM0000_110001", "同期フォルダ作成者の都合により、この操作は行えません。\n同期フォルダ作成者にお問い合わせください。")]
		E_PROM0000_110001__同期フォルダ__作成者都合,

		[MessageDescription("E_PROM0000_110002", "同期フォルダ容量上限を超えているため、この操作は行えません。\n同期フォルダ容量上限を変更するか、ファイルのダウンロードや削除を実行して、容量を確保してください。")]
		E_PROM0000_110002__同期フォルダ__設定容量超過,

		[MessageDescription("E_PROM0000_110003", "退会処理中のため、この操作は行えません。")]
		E_PROM0000_110003__同期フォルダ__退会処理中,

		[MessageDescription("E_PROM0000_110004", "ご契約いただいているプランでは、この操作は行えません。")]
		E_PROM0000_110004__同期フォルダ__プラン変更無料,

		[MessageDescription("E_PROM0000_110005", "メンバーに設定できるのは5000名までです。")]
		E_PROM0000_110005__同期フォルダ__メンバー5000超過,

		/// <summary>
		/// Two format items: {0} takes the field name and {1} takes the forbidden characters. For
		/// example, ("Name", "/") produces "Nameに/は使えません。". Fewer arguments than items makes
		/// String.Format throw a FormatException.
		/// </summary>
		[MessageDescription("E_PROM0000_110006", "{0}に{1}は使えません。", hasClipButton: false)]
		E_PROM0000_110006__同期フォルダ__禁止文字エラー,

		/// <summary>
		/// {0} is the field name and {1} the maximum length. For example, ("Name", 50) yields
		/// "Nameは50文字以内で入力してください。".
		/// </summary>
		[MessageDescription("E_PROM0000_110007", "{0}は{1}文字以内で入力してください。", hasClipButton: false)]
		E_PROM0000_110007__同期フォルダ__文字数エラー,

		[MessageDescription("E_PROM0000_110008", "{0}は半角数字で入力してください。", hasClipButton: false)]
		E_PROM0000_110008__同期フォルダ__半角数字エラー,

		[MessageDescription("E_PROM0000_110009", "同名の同期フォルダが既に存在します。別の同期フォルダ名を指定してください。")]
		E_PROM0000_110009__同期フォルダ__同名重複,

		[MessageDescription("E_PROM0000_110010", "入力された容量上限値がご契約の容量を超過しています。プランを変更するか、ご契約の容量以下を入力してください。")]
		E_PROM0000_110010__同期フォルダ__契約残量超過,

		[MessageDescription("E_PROM0000_110011", "同期フォルダ数は5000までです。他の同期フォルダを削除またはメンバー離脱してください。")]
		E_PROM0000_110011__同期フォルダ__フォルダ5000超過,

		[MessageDescription("E_PROM0000_110012", "指定のログインIDは参加メンバーに設定できません。")]
		E_PROM0000_110012__同期フォルダ__メンバー不正,

		/// <summary>
		/// A single format item {0} for the field name, with the same literal sample address as the
		/// email-format messages above.
		/// </summary>
		[MessageDescription("E_PROM0000_110013", "{0}はメールアドレス形式（aaa@bb.ccc等）で入力してください。", hasClipButton: false)]
		E_PROM0000_110013__同期フォルダ__メアド形式不正,

		/// <summary>
		/// Refuses deletion while an Office file inside the sync folder is being edited. It uses
		/// OnlyOK buttons.
		/// </summary>
		[MessageDescription("E_PROM0000_110014", "同期フォルダ内のOfficeファイルが編集中のため、削除はできません。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROM0000_110014__同期フォルダ__MSO編集中,

		#endregion 同期フォルダ

		#region SVC

		[MessageDescription("E_SVC_090001", "バックアップに必要な空き容量がありません。\nプランを変更するか、ファイルのダウンロードや削除を実行して、空き容量を確保してください。", true, false, false, DialogButtonType.OnlyOK)]
		E_SVC_090001__自動バックアップ失敗__バックアップに必要な空き容量不足,

		/// <summary>
		/// Mixes positional flags and DialogButtonType with the named applyAppModes argument. Here
		/// the array lists PC, PRO, VPN in a different order from the earlier PRO, PC, VPN lists,
		/// and the OEM wording follows.
		/// </summary>
		[MessageDescription("E_SVC_090003", "フレッツ・あずけ～るの契約が無いため、この操作は行えません。", true, false, false, DialogButtonType.OnlyOK, applyAppModes: new[] { AppMode.PC, AppMode.PRO, AppMode.VPN })]
		E_SVC_090003__自動バックアップ失敗__フレッツあずける契約無し,

		[MessageDescription("E_SVC_090004", "ご契約が無いため、この操作は行えません。", true, false, false, DialogButtonType.OnlyOK, applyAppModes: new[] { AppMode.OEM })]
		E_SVC_090004__自動バックアップ失敗__契約無し,

		/// <summary>
		/// Refuses changes to the automatic-backup settings while an automatic backup is running.
		/// </summary>
		[MessageDescription("E_COMMON_090034", "現在、自動バックアップを実行中のため設定変更できません。\n自動バックアップ終了後に再度設定を行ってください。", false, true, false, DialogButtonType.OnlyOK)]
		E_COMMON_090034__自動バックアップ中__自動バックアップ中に自動バックアップの設定変更,

		[MessageDescription("W_COMMON_090003", "現在バックアップ処理中です。\nログアウトした場合、バックアップ処理は中断されますがログアウトしてもよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_COMMON_090003__自動バックアップ中__自動バックアップ中にログアウト,

		/// <summary>
		/// Escaped as \\ and \" inside the literal, so the user sees \ / : * ? " &lt; &gt; | with
		/// an ASCII quote. The text also covers a leading period.
		/// </summary>
		[MessageDescription("E_PROB0100_090005", "フォルダ名に禁止文字（\\ / : * ? \" < > | ）が含まれているか、フォルダ名の先頭に「.」が付いております。\nフォルダ名から禁止文字を省いて、再度フォルダ指定をお願いいたします。")]
		E_PROB0100_090005__バックアップ元設定__フォルダ名不正,

		[MessageDescription("E_SVC_090005", "バックアップ元のフォルダ名に禁止文字（\\ / : * ? \" < > | ）を検出しました。\n禁止文字を名称に含んだフォルダはバックアップされておりませんので、バックアップ状況画面の詳細ボタンからご確認ください。", true, false, false, DialogButtonType.None)]
		E_SVC_090005__自動バックアップ失敗__フォルダ名に禁止文字_バックアップ状況詳細確認通知,


		/// <summary>
		/// Tells the user that folders and files without permission are skipped by automatic
		/// backup, and points to the history screen for details.
		/// </summary>
		[MessageDescription("E_SVC_090006", "権限が無いフォルダ・ファイルが存在します。 権限が無いフォルダ・ファイルについては自動バックアップできませんので、自動バックアップ履歴画面から詳細をご確認ください。", true, false, false, DialogButtonType.None)]
		E_SVC_090006__自動バックアップ失敗__権限が無いフォルダおよびファイルが存在,

		/// <summary>
		/// Uses DialogButtonType.TransitionView, which also appears for E_SVC_100001 and
		/// E_COMMON_140002. Each of these texts points the user to a details screen.
		/// </summary>
		[MessageDescription("E_COMMON_090048", "バックアップできなかったフォルダまたはファイルがあります。\nバックアップ状況詳細画面にてご確認ください。", true, false, false, DialogButtonType.TransitionView)]
		E_COMMON_090048__自動バックアップ失敗__バックアップ状況詳細確認通知,

		[MessageDescription("E_SVC_090008", "バックアップ先のフォルダの指定が不正、もしくは削除されている可能性があります。\n再度ご確認ください。", true, false, false, DialogButtonType.OnlyOK)]
		E_SVC_090008__自動バックアップ失敗__バックアップ先のフォルダの指定が不正または削除済,

		/// <summary>
		/// Network-drive failures follow in the order the texts describe. First the drive is not
		/// recognised. Then the UNC name cannot be obtained. Then reconnection fails after the UNC
		/// name was obtained, and finally the drive is reachable but the path is not found.
		/// </summary>
		[MessageDescription("E_COMMON_090053", "指定されたパスのドライブは認識できません。")]
		E_COMMON_090053__ネットワークドライブ接続__ドライブにアクセスできない,

		[MessageDescription("E_COMMON_090054", "指定されたパスのネットワークドライブに接続できません。再接続を試みましたがコンピュータのドライブ設定からUNC名を取得できません。")]
		E_COMMON_090054__ネットワークドライブ接続__ドライブのUNCパス名が取得できない,

		[MessageDescription("E_COMMON_090055", "指定されたパスのネットワークドライブに接続できません。再接続を試みましたが失敗しました。", true, false, false, DialogButtonType.OnlyOK)]
		E_COMMON_090055__ネットワークドライブ接続__UNC名は取得できたが再接続に失敗,

		[MessageDescription("E_COMMON_090056", "ネットワークドライブに接続できますが、指定されたパスが見つかりません。", true, false, false, DialogButtonType.OnlyOK)]
		E_COMMON_090056__ネットワークドライブ接続__ドライブにはアクセスできるがパスが間違っている,

		/// <summary>
		/// UNC-share failure while authenticating. Its wording asks the user to recheck a folder
		/// that may be invalid or deleted.
		/// </summary>
		[MessageDescription("E_SVC_090021", "指定されたパスの共有フォルダに接続できません。フォルダの指定が不正、もしくは削除されている可能性があります。再度ご確認ください。", true, false, false, DialogButtonType.OnlyOK)]
		E_SVC_090021__UNC変換失敗__共有フォルダのネットワーク認証時に失敗,

		[MessageDescription("E_SVC_090009", "フォルダまたはファイル属性の取得に失敗しました。", true, false, false, DialogButtonType.None)]
		E_SVC_090009__自動バックアップ失敗__フォルダまたはファイル属性の取得に失敗,

		/// <summary>
		/// Catch-all error for automatic backup, with a short text and DialogButtonType.None.
		/// </summary>
		[MessageDescription("E_SVC_090010", "自動バックアップ処理中に予期せぬエラーを検知しました。", true, false, false, DialogButtonType.None)]
		E_SVC_090010__自動バックアップ失敗__自動バックアップ処理中にExcptionを検知,

		[MessageDescription("E_SVC_100001", "復元できなかったフォルダまたはファイルがあります。\n復元状況詳細画面にてご確認ください。", true, false, false, DialogButtonType.TransitionView)]
		E_SVC_100001__復元__フォルダファイル復元失敗,

		[MessageDescription("E_SVC_100002", "復元元フォルダ、または復元先フォルダの指定が不正、もしくは削除されている可能性があります。\n再度ご確認ください。", true, false, false, DialogButtonType.None)]
		E_SVC_100002__復元__復元元復元先フォルダ不正,

		/// <summary>
		/// Refuses startup because the tool is running under another OS user, and asks the user to
		/// wait until it exits there.
		/// </summary>
		[MessageDescription("E_SVC_090024", "大変申し訳ございませんが、別OSユーザにて実行中のため、専用ツールを起動できません。\n別OSユーザによるツール終了までお待ちください。")]
		E_SVC_090024__起動エラー_別OSユーザがツール実行中,

		/// <summary>
		/// Four delete failures follow: invalid target, out of memory, communication error and
		/// system error. All share the same flags and OnlyOK.
		/// </summary>
		[MessageDescription("E_SVC_100003", "不正、もしくは存在しないフォルダ・ファイルが指定されているため、削除に失敗しました。削除するフォルダ・ファイルをご確認の上、もう一度お試しください。", true, false, false, DialogButtonType.OnlyOK)]
		E_SVC_100003__削除__削除フォルダファイル不正,

		[MessageDescription("E_SVC_100004", "メモリ不足のため、削除に失敗しました。大変申し訳ございませんが、一度に削除するファイル数を減らして再度お試しください。", true, false, false, DialogButtonType.OnlyOK)]
		E_SVC_100004__削除__メモリ不足,

		[MessageDescription("E_SVC_100005", "通信エラーが発生したため、削除に失敗しました。大変申し訳ございませんが、時間をおいて再度お試しください。", true, false, false, DialogButtonType.OnlyOK)]
		E_SVC_100005__削除__通信エラー,

		[MessageDescription("E_SVC_100006", "システムエラーが発生したため、削除に失敗しました。大変申し訳ございませんが、時間をおいて再度お試しください。何度も続く場合は、お手数ですがサポートセンターへお問い合わせください。", true, false, false, DialogButtonType.OnlyOK)]
		E_SVC_100006__削除__システムエラー,
		#endregion

		#region 共通

		[MessageDescription("E_COMMON_090000", "通信エラーが発生しました。")]
		E_COMMON_090000__通信失敗エラー__通信エラーが発生,

		[MessageDescription("E_COMMON_090001", "発行元が不明な証明書のためアクセスできません。")]
		E_COMMON_090001__通信失敗エラー__通信先サーバーの証明書が発行元不明,

		[MessageDescription("E_COMMON_090002", "ファイルのオープンに失敗しました。")]
		E_COMMON_090002__ファイル操作エラー__ファイルのオープンに失敗,

		[MessageDescription("E_COMMON_090004", "ファイルの書き込みに失敗しました。")]
		E_COMMON_090004__ファイル操作エラー__ファイルの書き込みに失敗,

		[MessageDescription("E_COMMON_090007", "不正、もしくは存在しないフォルダ・ファイルが指定されています。")]
		E_COMMON_090007__ファイル操作エラー__存在しないフォルダおよびファイルが指定,

		/// <summary>
		/// Unlike the file errors above it, this entry passes explicit flags and OnlyOK.
		/// </summary>
		[MessageDescription("E_COMMON_090008", "ファイルまたはフォルダにアクセスする権限がありません。", true, false, false, DialogButtonType.OnlyOK)]
		E_COMMON_090008__ファイル操作エラー__ファイルおよびフォルダに対するアクセス権限がない,

		/// <summary>
		/// Three exclusive-control failures follow, for initialisation, disposal and unlock. They
		/// share flags and OnlyOK.
		/// </summary>
		[MessageDescription("E_COMMON_090038", "排他処理の初期化に失敗しました。", true, false, false, DialogButtonType.OnlyOK)]
		E_COMMON_090038__ファイル操作エラー__排他制御の初期化に失敗,

		[MessageDescription("E_COMMON_090039", "排他処理の破棄に失敗しました。", true, false, false, DialogButtonType.OnlyOK)]
		E_COMMON_090039__ファイル操作エラー__排他処理の破棄に失敗,

		[MessageDescription("E_COMMON_090041", "排他処理のアンロックに失敗しました。", true, false, false, DialogButtonType.OnlyOK)]
		E_COMMON_090041__ファイル操作エラー__排他処理のアンロックに失敗,

		/// <summary>
		/// This entry and the next differ by a PRO or OEM suffix in the member name and by whether
		/// the text names the service. Neither carries applyAppModes, so the attribute does not
		/// tell them apart by mode.
		/// </summary>
		[MessageDescription("E_COMMON_090051", "フレッツ・あずけ～るの自動バックアップが未実行、または実行中に中断されたか、あるいはバックアップするフォルダが存在しないエラーが発生した可能性があります。\n自動バックアップ状況の画面にて確認してください。", true, false, false, DialogButtonType.OnlyOK)]
		E_COMMON_090051__履歴チェック__実行されなかった自動バックアップが存在する状態でPCを起動_PRO,

		[MessageDescription("E_COMMON_090052", "自動バックアップが未実行、または実行中に中断されたか、あるいはバックアップするフォルダが存在しないエラーが発生した可能性があります。\n自動バックアップ状況の画面にて確認してください。", true, false, false, DialogButtonType.OnlyOK)]
		E_COMMON_090052__履歴チェック__実行されなかった自動バックアップが存在する状態でPCを起動_OEM,

		/// <summary>
		/// Long three-line warning asking the user to turn off sleep, because automatic backup does
		/// not run while the computer sleeps.
		/// </summary>
		[MessageDescription("E_COMMON_090010", "コンピュータにスリープ設定がされています。\n自動バックアップを行う場合、自動バックアップが実行されないため、スリープ設定を解除してください。\nまた、自動バックアップ以外のその他の操作についても、実行中にスリープモードになると正しく結果を受けられない場合があるため、ご注意ください。", true, false, true, DialogButtonType.OnlyOK)]
		E_COMMON_090010__スリープチェック__ツールUI起動時にパソコンにスリープ設定がされている,

		[MessageDescription("E_COMMON_090011", "コンピュータがスリープ状態から復帰しました。\nスリープ中に自動バックアップが実行されなかった可能性があります。\n詳細は、バックアップ状況をご確認ください。", true, false, true, DialogButtonType.OnlyOK)]
		E_COMMON_090011__スリープチェック__スリープ復帰時に未実行のバックアップ履歴が存在する,

		[MessageDescription("I_SVC_090001", "コンピュータがスリープ状態に移行します。", true, false, false, DialogButtonType.OnlyOK)]
		I_SVC_090001__スリープチェック__コンピュータがスリープ状態に移行,

		[MessageDescription("I_SVC_090002", "コンピュータがスリープ状態から復帰しました。", true, false, false, DialogButtonType.OnlyOK)]
		I_SVC_090002__スリープチェック__コンピュータがスリープ状態から復帰,

		/// <summary>
		/// Mode pairs about restricted security-folder access continue through here. The same idea
		/// is split into login, backup, restore and delete variants, each with a PC, PRO, VPN entry
		/// and an OEM entry.
		/// </summary>
		[MessageDescription("E_COMMON_090027", "大変申し訳ございません。現在、セキュリティフォルダへのアクセスが制限されています。「フレッツ・あずけ～る」ご契約者（管理者）へお問い合わせください。", applyAppModes: new[] { AppMode.PC, AppMode.PRO, AppMode.VPN })]
		E_COMMON_090027__端末認証エラー__ログイン後に端末認証によるセキュリティフォルダアクセスが拒否に設定,

		[MessageDescription("E_COMMON_090028", "大変申し訳ございません。現在、セキュリティフォルダへのアクセスが制限されています。ご契約者（管理者）へお問い合わせください。", applyAppModes: new[] { AppMode.OEM })]
		E_COMMON_090028__端末認証エラー__ログイン後に端末認証によるセキュリティフォルダアクセスが拒否に設定,

		[MessageDescription("E_SVC_090012", "現在、セキュリティフォルダへのアクセスが制限されているため、バックアップを中断しました。「フレッツ・あずけ～る」ご契約者（管理者）へお問い合わせください。", true, false, false, DialogButtonType.None, applyAppModes: new[] { AppMode.PC, AppMode.PRO, AppMode.VPN })]
		E_SVC_090012__バックアップ中断__セキュリティフォルダへのアクセス制限,

		[MessageDescription("E_SVC_090013", "現在、セキュリティフォルダへのアクセスが制限されているため、バックアップを中断しました。ご契約者（管理者）へお問い合わせください。", true, false, false, DialogButtonType.None, applyAppModes: new[] { AppMode.OEM })]
		E_SVC_090013__バックアップ中断__セキュリティフォルダへのアクセス制限,

		[MessageDescription("E_SVC_100007", "現在、セキュリティフォルダへのアクセスが制限されているため、復元を中断しました。「フレッツ・あずけ～る」ご契約者（管理者）へお問い合わせください。", true, false, false, DialogButtonType.None, applyAppModes: new[] { AppMode.PC, AppMode.PRO, AppMode.VPN })]
		E_SVC_100007__復元__セキュリティフォルダへのアクセス制限OEM以外,

		[MessageDescription("E_SVC_100008", "現在、セキュリティフォルダへのアクセスが制限されているため、復元を中断しました。ご契約者（管理者）へお問い合わせください。", true, false, false, DialogButtonType.None, applyAppModes: new[] { AppMode.OEM })]
		E_SVC_100008__復元__セキュリティフォルダへのアクセス制限OEM,

		/// <summary>
		/// Same wording as E_COMMON_090037 further down. The separate identifiers keep the two
		/// origins distinct while users see identical text.
		/// </summary>
		[MessageDescription("E_COMMON_090012", "システムエラーが発生しました。\n大変申し訳ございませんが、時間をおいて再度お試しください。", true, true, false, DialogButtonType.OnlyOK)]
		E_COMMON_090012__システムエラー__予期せぬエラーが発生,

		[MessageDescription("E_COMMON_090013", "メモリ不足です。", true, false, false, DialogButtonType.OnlyOK)]
		E_COMMON_090013__システムエラー__メモリ不足が発生,
		/// <summary>
		/// Maintenance notice. The text keeps spaces between sentences instead of \n line breaks.
		/// </summary>
		[MessageDescription("E_COMMON_090015", "大変申し訳ございません。 現在、メンテナンス中となります。 しばらく時間をおいてから再度お試しください。", true, true, false, DialogButtonType.OnlyOK)]
		E_COMMON_090015__システムエラー__メンテナンス中,

		[MessageDescription("E_COMMON_090044", "メールを送信できませんでした。設定内容をご確認願います。", true, true, false, DialogButtonType.OnlyOK)]
		E_COMMON_090044__メール送信失敗__メール送信時の例外を検知,

		[MessageDescription("E_COMMON_090045", "通信エラーが発生したため、メールを送信できませんでした。大変申し訳ございませんが、時間をおいて再度お試しください。", true, true, false, DialogButtonType.OnlyOK)]
		E_COMMON_090045__メール送信失敗__メール送信中に送信完了前に通信が切断,

		/// <summary>
		/// Mail-sent notice with the third flag set to true, unlike the mail-failure entries just
		/// above.
		/// </summary>
		[MessageDescription("I_SVC_090003", "メール送信が完了しました。", true, false, true, DialogButtonType.OnlyOK)]
		I_SVC_090003__メール送信完了__正常にメール送信が完了,

		/// <summary>
		/// Extension-setting checks follow: forbidden characters, repeated commas, repeated dots,
		/// segment length and total count.
		/// </summary>
		[MessageDescription("W_PROF0120_090001", "拡張子設定(手動入力)に禁止文字（\\ / : * ? \" < > |）が含まれております。", hasClipButton: false)]
		W_PROF0120_090001__システムエラー__拡張子設定に禁止文字を含む,

		[MessageDescription("W_PROF0120_090002", "拡張子設定(手動入力)に「,(カンマ)」が連続しています｡", hasClipButton: false)]
		W_PROF0120_090002__システムエラー__拡張子設定にカンマが連続で続いている,

		[MessageDescription("W_PROF0120_090003", "拡張子設定(手動入力)に「.(ドット)」が連続しています｡", hasClipButton: false)]
		W_PROF0120_090003__システムエラー__拡張子設定にドットが連続で続いている,

		[MessageDescription("W_PROQ0010_090001", "ログアウトしますか？", true, true, false, DialogButtonType.YesNo)]
		W_PROQ0010_090001__ログアウト__ログアウトボタンを押下,

		/// <summary>
		/// The check named here triggers at 261 or more characters between two commas. A segment of
		/// 260 characters falls below it.
		/// </summary>
		[MessageDescription("W_PROF0120_090004", "拡張子設定(手動入力)の「,（カンマ）」間の文字数が261文字以上入力があります。", hasClipButton: false)]
		W_PROF0120_090004__システムエラー__カンマ間の文字列の文字数が261文字以上存在している,

		/// <summary>
		/// The text states two limits: 100 extensions, or 400 characters in total. For example, 101
		/// short extensions exceed the count, and 50 extensions adding up to 410 characters exceed
		/// the length.
		/// </summary>
		[MessageDescription("W_PROF0120_090005", "除外ファイル拡張子設定が登録上限を超えています｡チェックボックス及び手動入力から登録できる拡張子は100個､または400文字分までです｡", hasClipButton: false)]
		W_PROF0120_090005__システムエラー__除外ファイル拡張子設定が登録上限を超えている,

		[MessageDescription("E_COMMON_090037", "システムエラーが発生しました。\n大変申し訳ございませんが、時間をおいて再度お試しください。", true, true, false, DialogButtonType.OnlyOK)]
		E_COMMON_090037__システムエラー__予期せぬエラーが発生,

		/// <summary>
		/// Warning when the login ID or password is left empty. W_COMMON_070003 near the end covers
		/// empty required fields more generally.
		/// </summary>
		[MessageDescription("W_COMMON_000001", "ログインIDとパスワードを入力してください。", true, true, false, DialogButtonType.OnlyOK)]
		W_COMMON_000001__システムエラー__ログインIDまたはパスワードが未入力,

		/// <summary>
		/// Tells the user that the log level is being switched to the troubleshooting level and
		/// that log files will grow.
		/// </summary>
		[MessageDescription("I_LVPROF0400_090001", "ログ出力レベルをトラブル対応用に設定します｡ログファイルの容量が増加します｡", true, true, false, DialogButtonType.OnlyOK)]
		I_LVPROF0400_090001__ログ出力設定__ログ出力レベル設定をトラブル対応用に切り替え,
		#endregion 共通


		#region バージョンアップ対応

		[MessageDescription("E_LVPROR0100_000001", "タスクスケジューラに登録した自動バックアップの削除に失敗しました｡タスクスケジューラを直接削除ください｡", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROR0100_000001__自動バックアップ設定__タスクスケジューラに登録した自動バックアップの削除に失敗,

		[MessageDescription("I_LVPROR0100_000001", "これまでお使いの専用ツールの自動バックアップ設定をOFFにしました｡", true, true, false, DialogButtonType.OnlyOK)]
		I_LVPROR0100_000001__自動バックアップ設定__専用ツールの自動バックアップ設定をOFF,

		[MessageDescription("E_LVPROR0100_000003", "設定情報を引き継ぐことが出来ません。お手数ですが「引き継がない」ボタンよりお進みください。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROR0100_000003__設定引継ぎ__設定情報の引き継ぎに失敗,

		[MessageDescription("I_PROE0110_000001", "エラー情報の出力が完了しました。", true, true, false, DialogButtonType.OnlyOK)]
		I_PROE0110_000001__バックアップ状況詳細__エラー情報の出力完了,

		[MessageDescription("I_PROE0110_000002", "削除ファイル一覧の出力が完了しました。", true, true, false, DialogButtonType.OnlyOK)]
		I_PROE0110_000002__バックアップ状況詳細__削除ファイル一覧の出力完了,

		/// <summary>
		/// Rejects non-digit input such as "80a". The next entry rejects numbers outside 0 to
		/// 65535, the full 16-bit port range, so 65536 fails.
		/// </summary>
		[MessageDescription("W_PROF0410_090001", "ポートは半角数字で入力してください。", true, true, false, DialogButtonType.OnlyOK)]
		W_PROF0410_090001__ネットワークのプロキシ設定__ポート番号の不正__半角数字のみ,

		[MessageDescription("W_PROF0410_090002", "ポートは0～65535の間で入力してください。", true, true, false, DialogButtonType.OnlyOK)]
		W_PROF0410_090002__ネットワークのプロキシ設定__ポート番号の不正__指定の範囲内のみ,

		/// <summary>
		/// 260 characters is the displayed path limit for backup targets. E_SVC_090023 and
		/// E_SVC_100009 repeat the same number for backup and restore.
		/// </summary>
		[MessageDescription("E_PROB0110_090004", "バックアップ対象フォルダのパス長は260文字以下に設定してください｡", true, true, false, DialogButtonType.OnlyOK)]
		E_PROB0110_090004__バックアップ設定失敗__ファイル指定失敗_パス長超過,

		[MessageDescription("E_LVPROH0100_090001", "現在、自動バックアップを実行中のためアップデートできません。\n自動バックアップ終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROH0100_090001__手動アップデート__自動バックアップ中はアップデート不可,

		[MessageDescription("E_COMMON_090043", "予期せぬエラーのため設定を変更できませんでした。\nメニュー画面から再度設定変更をお願いします。", true, true, false, DialogButtonType.OnlyOK)]
		E_COMMON_090043__共通__サービスが停止している為設定変更できない,

		/// <summary>
		/// Its AppMode array lists PRO and VPN, and the next entry lists OEM. Both texts contain a
		/// space before and after \n, which shows as extra spaces around the line break.
		/// </summary>
		[MessageDescription("E_COMMON_090046", "大変申し訳ございません。現在、セキュリティフォルダへのアクセスが制限されています。 \n 「フレッツ・あずけ～る」ご契約者（管理者）へお問い合わせください。", true, true, false, DialogButtonType.OnlyOK, applyAppModes: new[] { AppMode.PRO , AppMode.VPN})]
		E_COMMON_090046__ログイン_セキュリティフォルダへのアクセス制限,

		[MessageDescription("E_COMMON_090047", "大変申し訳ございません。現在、セキュリティフォルダへのアクセスが制限されています。 \n ご契約者（管理者）へお問い合わせください。", true, true, false, DialogButtonType.OnlyOK, applyAppModes: new[] { AppMode.OEM })]
		E_COMMON_090047__ログイン_セキュリティフォルダへのアクセス制限,
		[MessageDescription("E_SVC_090023", "パス長が260文字を超えるファイルが存在します｡該当のファイルについては自動バックアップできませんので、自動バックアップ履歴画面から詳細をご確認ください。", true, false, false, DialogButtonType.None)]
		E_SVC_090023__自動バックアップ失敗__ファイルパス長が260文字を超過,

		/// <summary>
		/// Refuses to take over settings because the earlier tool's version is not supported. It
		/// asks the user to update that tool and run an automatic backup first.
		/// </summary>
		[MessageDescription("E_COMMON_090049", "これまでお使いの専用ツールのバージョンは本ツールへの設定引継ぎに対応しておりません。\n引継ぎを行いたい場合は、これまでお使いの専用ツールのバージョンアップ及び自動バックアップを実施頂いた後に、再度お試し下さい。", true, true, false, DialogButtonType.OnlyOK)]
		E_COMMON_090049__引継ぎ処理_対応バージョン未満,

		[MessageDescription("I_PROF0200_090001", "警告表示の非表示設定をリセットしました｡", true, true, false, DialogButtonType.OnlyOK)]
		I_PROF0200_090001__お知らせ通知_警告表示の非表示リセット,

		[MessageDescription("I_LVPROR0100_000002", "自動バックアップの設定の引き継ぎに成功しました｡", true, true, false, DialogButtonType.OnlyOK)]
		I_LVPROR0100_000002__自動バックアップ設定__設定引継ぎ成功,

		/// <summary>
		/// Warning that the earlier tool is still running, with a W_ prefix and OnlyOK buttons
		/// rather than YesNo.
		/// </summary>
		[MessageDescription("W_LVPROR0100_090003", "これまでお使いの専用ツールが動作しています｡ツールを終了するかタスクスケジューラに登録されているバックアップが完了後に再度引継ぎを実行ください｡", true, true, false, DialogButtonType.OnlyOK)]
		W_LVPROR0100_090003__自動バックアップ設定__既存ツール動作中,

		[MessageDescription("E_LVPROR0100_090003", "引継ぎ設定が失敗しました。大変申し訳ございませんが、再度引継ぎ設定をお試しください。 再実施後も設定引継ぎが失敗する場合は、サポートセンタにお問い合わせ、もしくは本ツールで新たにバックアップ設定を実施していただきますようお願いします。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROR0100_090003__引継ぎ処理_既存ツールファイル読み込みエラー,
		
		[MessageDescription("I_LVPROR0100_090003", "自動バックアップの設定・履歴の引き継ぎに成功しました｡", true, true, false, DialogButtonType.OnlyOK)]
		I_LVPROR0100_090003__引継ぎ処理_設定および履歴データ引き継ぎ処理に成功した場合,

		[MessageDescription("I_LVPROR0100_090004", "これまでお使いの専用ツールの自動バック設定を変更できなかったため必ず自動バックアップ設定をOFFにしてください。", true, true, false, DialogButtonType.OnlyOK)]
		I_LVPROR0100_090004__自動バックアップ設定__専用ツールの自動バックアップ設定をOFFに出来なかった場合,

		[MessageDescription("I_LVPROR0100_090005", "これまでお使いの専用ツールのタスクスケジューラを削除しました｡", true, false, false, DialogButtonType.None)]
		I_LVPROR0100_090005__自動バックアップ設定__専用ツールの自動バックアップタスクスケジューラを削除した場合,

		[MessageDescription("I_LVPROR0100_090006", "これまでお使いの専用ツールのタスクスケジューラが登録されていません｡", true, false, false, DialogButtonType.None)]
		I_LVPROR0100_090006__自動バックアップ設定__専用ツールの自動バックアップタスクスケジューラが登録されていない場合,

		/// <summary>
		/// 90 days is the displayed cut-off. The next entry and I_LVPROE0210_100002 state the same
		/// limit for deleted-file lists and for restore errors.
		/// </summary>
		[MessageDescription("I_LVPROE0110_090001", "90日以前に実施したバックアップのエラー情報は出力できません。", true, true, false, DialogButtonType.OnlyOK)]
		I_LVPROE0110_090001__バックアップ状況一覧_90日以上に実施したバックアップ詳細画面でエラー情報を出力するを押下した場合,

		[MessageDescription("I_LVPROE0110_090002", "90日以前に実施したバックアップの削除ファイル情報は出力できません。", true, true, false, DialogButtonType.OnlyOK)]
		I_LVPROE0110_090002__バックアップ状況一覧_90日以上に実施したバックアップ詳細画面で削除ファイル一覧を出力を押下した場合,

		/// <summary>
		/// Wrong user name or password for a mapped network drive. The wording mirrors the
		/// login-failure message at the top.
		/// </summary>
		[MessageDescription("E_COMMON_090050", "ネットワークドライブの割り当て時に設定したユーザ名またはパスワードが間違えています。\nユーザ名とパスワードを再度ご確認のうえ、入力してください。", true, true, false, DialogButtonType.OnlyOK)]
		E_COMMON_090050__ネットワークドライブのユーザ名またはパスワードが間違えている場合,

		[MessageDescription("E_LVPROF0100_090001", "前回バックアップデータのチェックと補正を実行中です｡処理が完了するまでお待ちください。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROF0100_090001__データ補正中に手動バックアップを実行した場合,

		[MessageDescription("E_LVPROH0100_100001", "現在、復元を実行中のためアップデートできません。\n復元終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROH0100_100001__手動アップデート__復元中はアップデート不可,

		[MessageDescription("E_LVPROH0100_100002", "現在、削除を実行中のためアップデートできません。\n削除終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROH0100_100002__手動アップデート__削除中はアップデート不可,

		/// <summary>
		/// Please-wait text for a running automatic backup, placed here rather than in the earlier
		/// concurrency group.
		/// </summary>
		[MessageDescription("E_PROJ0000_100005", "自動バックアップ中です。しばらくお待ちください。", hasClipButton: false)]
		E_PROJ0000_100005__サービス機能__自動バックアップ中メッセージ,

		[MessageDescription("I_LVPROE0210_100001", "エラー情報の出力が完了しました。", true, true, false, DialogButtonType.OnlyOK)]
		I_LVPROE0210_100001__復元状況詳細__エラー情報の出力完了,

		[MessageDescription("I_LVPROE0210_100002", "90日以前に実施した復元のエラー情報は出力できません。", true, true, false, DialogButtonType.OnlyOK)]
		I_LVPROE0210_100002__復元状況詳細_90日以前に実施した復元のエラー情報を出力するを押下した場合,

		[MessageDescription("E_SVC_100009", "パス長が260文字を超えるファイルが存在します｡該当のファイルについては復元できませんので、復元履歴画面から詳細をご確認ください。", true, false, false, DialogButtonType.None)]
		E_SVC_100009__復元__復元失敗ファイルパス長が260文字を超過,

		[MessageDescription("E_SVC_100010", "現在、セキュリティフォルダへのアクセスが制限されているため、削除を中断しました。「フレッツ・あずけ～る」ご契約者（管理者）へお問い合わせください。", true, false, false, DialogButtonType.OnlyOK, applyAppModes: new[] { AppMode.PC, AppMode.PRO, AppMode.VPN })]
		E_SVC_100010__削除__セキュリティフォルダへのアクセス制限OEM以外,

		[MessageDescription("E_SVC_100011", "現在、セキュリティフォルダへのアクセスが制限されているため、削除を中断しました。ご契約者（管理者）へお問い合わせください。", true, false, false, DialogButtonType.OnlyOK, applyAppModes: new[] { AppMode.OEM })]
		E_SVC_100011__削除__セキュリティフォルダへのアクセス制限OEM,

		[MessageDescription("E_SVC_100012", "現在、復元を実行中のため", true, false, false, DialogButtonType.OnlyOK)]
		E_SVC_100012__自動バックアップスキップ__復元中,

		[MessageDescription("E_SVC_100013", "現在、削除を実行中のため", true, false, false, DialogButtonType.OnlyOK)]
		E_SVC_100013__自動バックアップスキップ__削除中,

		/// <summary>
		/// Restore refusal when the monthly transfer limit has been exceeded, asking the user to
		/// try again later.
		/// </summary>
		[MessageDescription("E_SVC_100014", "月間の通信量の上限を超えているため、復元できませんでした。\n大変申し訳ございませんが、時間をおいて再度お試しください。", true, false, false, DialogButtonType.OnlyOK)]
		E_SVC_100014__復元__通信量上限超過,

		[MessageDescription("W_COMMON_100003", "現在復元処理中です。\nログアウトした場合、復元処理は中断されますがログアウトしてもよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_COMMON_100003__復元中__復元中にログアウト,

		[MessageDescription("W_COMMON_100004", "現在削除処理中です。\nログアウトした場合、削除処理は中断されますがログアウトしてもよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_COMMON_100004__削除中__削除中にログアウト,


		#endregion バージョンアップ対応

		#region Ver1.3独自対応

		/// <summary>
		/// Ver1.3 please-wait messages for online delete, rename and folder creation. Their delete
		/// text matches E_PROJ0000_100003 under a different identifier.
		/// </summary>
		[MessageDescription("E_PROJ0000_110033", "削除中です。しばらくお待ちください。", hasClipButton: false)]
		E_PROJ0000_110033__同時操作__オンライン削除中,

		[MessageDescription("E_PROJ0000_110034", "名前変更中です。しばらくお待ちください。", hasClipButton: false)]
		E_PROJ0000_110034__同時操作__名前変更中,

		[MessageDescription("E_PROJ0000_110035", "フォルダ作成中です。しばらくお待ちください。", hasClipButton: false)]
		E_PROJ0000_110035__同時操作__フォルダ作成中,

		/// <summary>
		/// Exit confirmations for the same three operations follow, then the matching logout
		/// confirmations. They keep the true and false first-flag split seen earlier.
		/// </summary>
		[MessageDescription("W_COMMON_110009", "現在削除処理中です。\nツールを終了した場合、削除処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		W_COMMON_110009__オンライン削除__削除処理中断確認,

		[MessageDescription("W_COMMON_110010", "現在名前変更処理中です。\nツールを終了した場合、名前変更処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		W_COMMON_110010__名前変更__名前変更処理中断確認,

		[MessageDescription("W_COMMON_110011", "現在フォルダ作成処理中です。\nツールを終了した場合、フォルダ作成処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		W_COMMON_110011__フォルダ作成__フォルダ作成処理中断確認,

		[MessageDescription("W_COMMON_110012", "現在削除処理中です。\nログアウトした場合、削除処理は中断されますがログアウトしてもよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_COMMON_110012__オンライン削除中__削除中にログアウト,

		[MessageDescription("W_COMMON_110013", "現在名前変更処理中です。\nログアウトした場合、名前変更処理は中断されますがログアウトしてもよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_COMMON_110013__名前変更中__名前変更中にログアウト,

		[MessageDescription("W_COMMON_110014", "現在フォルダ作成処理中です。\nログアウトした場合、フォルダ作成中処理は中断されますがログアウトしてもよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_COMMON_110014__フォルダ作成中__フォルダ作成中にログアウト,
		
		/// <summary>
		/// Same texts as E_PROJ0300_110003 and E_PROJ0300_110004 from the upload group. These
		/// entries add explicit flags and OnlyOK, and are not tied to uploads.
		/// </summary>
		[MessageDescription("E_COMMON_110001", "フレッツ・あずけ～るの契約が無いため、この操作は行えません。", true, true, false, DialogButtonType.OnlyOK, applyAppModes: new[] { AppMode.PRO, AppMode.PC, AppMode.VPN })]
		E_COMMON_110001__共通__フレッツ契約なし,
		[MessageDescription("E_COMMON_110002", "ご契約が無いため、この操作は行えません。", true, true, false, DialogButtonType.OnlyOK, applyAppModes: new[] { AppMode.OEM })]
		E_COMMON_110002__共通__OEM契約なし,

		/// <summary>
		/// Seven update refusals follow, one for each operation in progress. Only the operation
		/// name changes between them.
		/// </summary>
		[MessageDescription("E_LVPROH0100_110001", "現在、コピーを実行中のためアップデートできません。\nコピー終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROH0100_110001__手動アップデート__コピー中はアップデート不可,

		[MessageDescription("E_LVPROH0100_110002", "現在、移動を実行中のためアップデートできません。\n移動終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROH0100_110002__手動アップデート__移動中はアップデート不可,

		[MessageDescription("E_LVPROH0100_110003", "現在、ダウンロードを実行中のためアップデートできません。\nダウンロード終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROH0100_110003__手動アップデート__ダウンロード中はアップデート不可,

		[MessageDescription("E_LVPROH0100_110004", "現在、アップロードを実行中のためアップデートできません。\nアップロード終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROH0100_110004__手動アップデート__アップロード中はアップデート不可,

		[MessageDescription("E_LVPROH0100_110005", "現在、削除を実行中のためアップデートできません。\n削除終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROH0100_110005__手動アップデート__オンライン削除中はアップデート不可,

		[MessageDescription("E_LVPROH0100_110006", "現在、名前変更を実行中のためアップデートできません。\n名前変更終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROH0100_110006__手動アップデート__名前変更中はアップデート不可,

		[MessageDescription("E_LVPROH0100_110007", "現在、フォルダ作成を実行中のためアップデートできません。\nフォルダ作成終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROH0100_110007__手動アップデート__フォルダ作成中はアップデート不可,


		/// <summary>
		/// Every flag is false with OnlyOK. The text explains that updated sync folders are marked
		/// with a badge in their settings information.
		/// </summary>
		[MessageDescription("I_LVPROG0270_110001", "契約者間同期フォルダ内の同期フォルダが更新されました。\n（更新された同期フォルダは契約者間同期フォルダ直下の同期フォルダの設定情報にバッジ表示されます）", false, false, false, DialogButtonType.OnlyOK)]
		I_LVPROG0270_110001__同期フォルダ__更新通知本文,
		#endregion Ver1.3独自対応

		#region Ver1.4 同時操作制御強化対応


		#region 同時操作規制

		/// <summary>
		/// Covers the case where several operations are running at once. The per-operation
		/// please-wait texts above cover a single running operation.
		/// </summary>
		[MessageDescription("E_PROJ0000_110036", "複数の処理を実行中です。しばらくお待ちください。", hasClipButton: false)]
		E_PROJ0000_110036__同時操作__複数実行中,

		[MessageDescription("E_PROJ0000_110037", "契約者間同期フォルダ設定中です。しばらくお待ちください。", hasClipButton: false)]
		E_PROJ0000_110037__同時操作__契約者間同期設定中,

		[MessageDescription("E_PROJ0000_110038", "アップデート中です。しばらくお待ちください。", hasClipButton: false)]
		E_PROJ0000_110038__同時操作__アップデート中,

		#endregion 同時操作規制

		[MessageDescription("E_LVPROE0210_110001", "未完了ファイルを再度復元することに失敗しました。\n大変申し訳ございませんが、復元元から復元の再実施をお願いします。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROE0210_110001__復元リトライ__リトライ対象外CSVファイル,

		[MessageDescription("E_LVPROH0100_110008", "現在、複数の処理を実行中のためアップデートできません。\n処理終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		E_LVPROH0100_110008__手動アップデート__複数実行中はアップデート不可,

		/// <summary>
		/// Exit confirmation when a restore and other operations run together. It warns that
		/// everything will be interrupted.
		/// </summary>
		[MessageDescription("W_COMMON_110015", "現在、復元と他の処理を実行中です。\nツールを終了した場合、現在実行中の処理はすべて中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		W_COMMON_110015__復元と複数実行中__複数実行中中断確認,

		[MessageDescription("W_COMMON_110016", "現在、複数の処理を実行中です。\nログアウトした場合、現在実行中の処理はすべて中断されますがログアウトしてもよろしいですか？", false, true, false, DialogButtonType.YesNo)]
		W_COMMON_110016__複数実行中__複数実行中にログアウト,

		/// <summary>
		/// Download confirmation that overwrites files of the same name. The third flag is true.
		/// </summary>
		[MessageDescription("W_PROJ0800_110001", "保存先へ同名のファイルがあればすべて上書き保存で行います。\nダウンロードを実行してよろしいですか？", false, true, true, DialogButtonType.YesNo)]
		W_PROJ0800_110001__ダウンロード__上書き確認,


		/// <summary>
		/// Same {0} bullet layout as the copy and move multi-cause messages above, here for upload
		/// and online delete.
		/// </summary>
		[MessageDescription("E_PROJ0000_110039", "フォルダ・ファイルのアップロードに失敗しました。\n・{0}\n")]
		E_PROJ0000_110039__アップロード__複数要因,

		[MessageDescription("E_PROJ0000_110040", "フォルダ・ファイルの削除に失敗しました。\n・{0}\n")]
		E_PROJ0000_110040__オンライン削除__複数要因,

		/// <summary>
		/// Here {0} follows a path label rather than a bullet, so the argument is expected to be a
		/// local path.
		/// </summary>
		[MessageDescription("E_PROJ0000_110041", "コンピュータ上のフォルダ・ファイルの切り取り削除に失敗しました。\nパス：{0}\n")]
		E_PROJ0000_110041__アップロード__切り取り削除失敗,

		/// <summary>
		/// Informs the user that the server is still copying a large number of files, and asks them
		/// to check the destination folder later.
		/// </summary>
		[MessageDescription("I_PROJ0000_110002", "ファイル・フォルダのコピー処理をシステム側で実行中ですが、ファイル数が多いため時間を要しております。\n時間をおいて、コピー先のフォルダをご確認ください。", true, true, false, DialogButtonType.OnlyOK)]
		I_PROJ0000_110002__コピー__502エラー発生,

		#endregion Ver1.4 同時操作制御強化対応


		#region サービスからのバックアップ先、バックアップ元がNoneの場合

		/// <summary>
		/// Both the backup destination and the source are unset or invalid. The next entry covers
		/// the source alone.
		/// </summary>
		[MessageDescription("E_PROF0100_120001", "バックアップに必要な情報が設定されていないため自動バックアップを実施できません。\nバックアップ先のフォルダ、バックアップするフォルダの設定をご確認ください。", hasClipButton: false)]
		E_PROF0100_120001__バックアップエラー__バックアップ先とバックアップ元のフォルダの指定が不正もしくは削除済,

		[MessageDescription("E_PROF0100_120002", "バックアップするフォルダの指定が不正、もしくは削除されている可能性があります。\n再度ご確認ください。", hasClipButton: false)]
		E_PROF0100_120002__バックアップエラー__バックアップ元のフォルダの指定が不正もしくは削除済,

		#endregion サービスからのバックアップ先、バックアップ元がNoneの場合

		#region Ver1.4.0
		[MessageDescription("E_COMMON_130001", "選択したフォルダは復元先フォルダに指定できません。\nネットワークドライブの割り当てを設定していただくか、もしくは他のフォルダを指定してください。", hasClipButton: false)]
		E_COMMON_130001__復元__ネットワークドライブの割り当て設定なし,
		/// <summary>
		/// 30GB is the file-size limit as shown to the user. The text has to change if the accepted
		/// size changes.
		/// </summary>
		[MessageDescription("E_SVC_140001", "バックアップ可能ファイルサイズ（30GB）を超過しているためバックアップできません。", true, false, false, DialogButtonType.None)]
		E_SVC_140001__バックアップ__ファイルサイズ超過エラー,
		[MessageDescription("E_SVC_140002", "該当ファイル・フォルダのバックアップ処理を中断しました。", true, false, false, DialogButtonType.None)]
		E_SVC_140002__バックアップ__キャンセルによる中断,

		/// <summary>
		/// Communication error whose wording adds a request to check the internet connection,
		/// unlike the plain E_COMMON_090000.
		/// </summary>
		[MessageDescription("E_COMMON_140001", "通信エラーが発生しました。\nインターネット接続の状況をご確認ください。", true, true, false, DialogButtonType.OnlyOK)]
		E_COMMON_140001__通信失敗エラー__ネット接続未確立の疑い,
		[MessageDescription("E_COMMON_140002", "バックアップ結果のメール送信に失敗しました。\nご利用通信環境の状況をご確認ください。\nメール通知設定画面にて正常にテストメールが送信できることもご確認ください。", true, false, false, DialogButtonType.TransitionView)]
		E_COMMON_140002__サービス__メール送信失敗,
		/// <summary>
		/// Mail-authentication failure. The text suggests that the mail service may no longer
		/// support basic authentication.
		/// </summary>
		[MessageDescription("E_COMMON_140003", "メールを送信できませんでした。\nユーザー名・パスワードが間違っているか、ご利用のメールは基本認証のサポートが終了している可能性があります。\n設定内容をご確認願います。", true, true, false, DialogButtonType.OnlyOK)]
		E_COMMON_140003__メール送信失敗__認証失敗,




		#endregion

		#region 同期フォルダ・通知・タスクトレイ

		/// <summary>
		/// From here the identifier string equals the member name exactly, so in this group the
		/// name alone gives the identifier.
		/// </summary>
		[MessageDescription("ERR_SYNC_FOLDER_CANNOT_LEAVE", "同期フォルダの作成者は脱退できません。", true, true, false, DialogButtonType.OnlyOK)]
		ERR_SYNC_FOLDER_CANNOT_LEAVE,

		[MessageDescription("ERR_SYNC_FOLDER_DELETE_LOCKED", "他のユーザーがごみ箱を操作中のため、同期予約を解除できません。\n時間をおいて再度お試しください。", true, true, false, DialogButtonType.OnlyOK)]
		ERR_SYNC_FOLDER_DELETE_LOCKED,

		[MessageDescription("ERR_WORKDIR_NOSPACE", "サーバーの作業領域に空きがないため、処理できませんでした。\n時間をおいて再度お試しください。", true, true, false, DialogButtonType.OnlyOK)]
		ERR_WORKDIR_NOSPACE,

		/// <summary>
		/// License retrieval failure, asking the user to try again later.
		/// </summary>
		[MessageDescription("MI0129", "ライセンス情報の取得に失敗しました。\n時間をおいて再度お試しください。", true, true, false, DialogButtonType.OnlyOK)]
		MI0129,

		[MessageDescription("PreProcessIsInProgressWhenUpdate", "現在、前処理を実行中のためアップデートできません。\n前処理終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		PreProcessIsInProgressWhenUpdate,

		[MessageDescription("UpdateCheckIsInProgressWhenUpdate", "現在、更新確認を実行中のためアップデートできません。\n更新確認終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		UpdateCheckIsInProgressWhenUpdate,

		[MessageDescription("UsageCheckIsInProgressWhenUpdate", "現在、使用量確認を実行中のためアップデートできません。\n使用量確認終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		UsageCheckIsInProgressWhenUpdate,

		[MessageDescription("SearchIsInProgressWhenUpdate", "現在、検索を実行中のためアップデートできません。\n検索終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		SearchIsInProgressWhenUpdate,

		[MessageDescription("CleanupingIsInProgressWhenUpdate", "現在、クリーンアップを実行中のためアップデートできません。\nクリーンアップ終了後に再度アップデートを行ってください。", true, true, false, DialogButtonType.OnlyOK)]
		CleanupingIsInProgressWhenUpdate,

		/// <summary>
		/// The Q entries are exit confirmations whose texts name the running work. Q000 and Q002
		/// share identical text. The others name automatic backup, authentication, restore,
		/// settings change or history retrieval, alone or combined, and Q999 covers several at
		/// once.
		/// </summary>
		[MessageDescription("Q000", "現在認証処理を実行中です。\nツールを終了した場合、実行中の処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		Q000,

		[MessageDescription("Q002", "現在認証処理を実行中です。\nツールを終了した場合、実行中の処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		Q002,

		[MessageDescription("Q003", "現在自動バックアップ処理を実行中です。\nツールを終了した場合、実行中の処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		Q003,

		[MessageDescription("Q004", "現在自動バックアップ処理と認証処理を実行中です。\nツールを終了した場合、実行中の処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		Q004,

		[MessageDescription("Q005", "現在復元処理を実行中です。\nツールを終了した場合、実行中の処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		Q005,

		[MessageDescription("Q006", "現在復元処理と自動バックアップ処理を実行中です。\nツールを終了した場合、実行中の処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		Q006,

		[MessageDescription("Q007", "現在復元処理、自動バックアップ処理と認証処理を実行中です。\nツールを終了した場合、実行中の処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		Q007,

		[MessageDescription("Q008", "現在設定の変更処理を実行中です。\nツールを終了した場合、実行中の処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		Q008,

		[MessageDescription("Q300", "現在バックアップ履歴の取得処理を実行中です。\nツールを終了した場合、実行中の処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		Q300,

		[MessageDescription("Q301", "現在バックアップ履歴の取得処理と認証処理を実行中です。\nツールを終了した場合、実行中の処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		Q301,

		[MessageDescription("Q999", "現在複数の処理を実行中です。\nツールを終了した場合、実行中の処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		Q999,

		#endregion
		#region ツール終了確認 (GUI)

		/// <summary>
		/// The identifier strings follow the W_COMMON_1500xx pattern, while the member names
		/// describe the running work instead.
		/// </summary>
		[MessageDescription("W_COMMON_150001", "現在ストレージへのバックアップ処理中です。\nツールを終了した場合、バックアップ処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		AutoBackupProcessingStorage,

		/// <summary>
		/// Exit confirmation used when the connection to the automatic-backup function has been
		/// cut. It warns that everything running will be interrupted.
		/// </summary>
		[MessageDescription("W_COMMON_150002", "自動バックアップ機能との接続が切断されています。\nツールを終了した場合、現在実行中の処理はすべて中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		AutoBackupModuleIsDiconnected,

		[MessageDescription("W_COMMON_150003", "現在バックアップ処理中です。\nツールを終了した場合、バックアップ処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		AutoBackupProcessingBackup,

		[MessageDescription("W_COMMON_150004", "現在ローカルへのバックアップ処理中です。\nツールを終了した場合、バックアップ処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		AutoBackupProcessingLocal,

		[MessageDescription("W_COMMON_150005", "現在アーカイブファイルの作成中です。\nツールを終了した場合、アーカイブファイルの作成は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		CreatingAnArchiveFile,

		[MessageDescription("W_COMMON_150006", "現在アーカイブファイルから復元中です。\nツールを終了した場合、復元処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		RestoringFilesFromArchive,

		[MessageDescription("W_COMMON_150007", "現在バックグラウンドでファイルサイズを集計中です。\nツールを終了した場合、集計処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		CollectingFileSizeRunningInBackground,

		[MessageDescription("W_COMMON_150008", "現在アーカイブファイルから保護対象のみ復元中です。\nツールを終了した場合、復元処理は中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		RestoringFilesFromArchiveOnlyProtect,

		[MessageDescription("W_COMMON_150009", "現在、処理を実行中です。\nツールを終了した場合、現在実行中の処理はすべて中断されますがよろしいですか？", true, true, false, DialogButtonType.YesNo)]
		CancelOngoingExecution,

		#endregion ツール終了確認 (GUI)

		#region ログイン・設定画面が使い、既存に同じ意味のものがないメッセージ
		/// <summary>
		/// Login and settings messages that have no existing entry with the same meaning. All five
		/// use explicit flags and OnlyOK.
		/// </summary>
		[MessageDescription("W_COMMON_070001", "セキュリティフォルダへのアクセス権限がないため、自動バックアップを設定できません。\nご契約者（管理者）へお問い合わせください。", true, true, false, DialogButtonType.OnlyOK)]
		W_COMMON_070001__自動バックアップ設定__セキュリティフォルダへのアクセス権限なし,
		[MessageDescription("E_COMMON_070002", "テストメールの送信が完了していないため、設定を保存できませんでした。\nテストメールを送信してから「設定完了」ボタンを押下してください。", true, true, false, DialogButtonType.OnlyOK)]
		E_COMMON_070002__メール通知設定__テストメール未送信のため保存不可,
		[MessageDescription("W_COMMON_070003", "入力されていない項目があります。\n入力内容をご確認のうえ、再度ログインしてください。", true, true, false, DialogButtonType.OnlyOK)]
		W_COMMON_070003__ログイン失敗__必須項目が未入力,
		[MessageDescription("W_COMMON_070004", "メールアドレスの確認が完了していません。\n登録したメールアドレスに届いたメールをご確認のうえ、再度ログインしてください。", true, true, false, DialogButtonType.OnlyOK)]
		W_COMMON_070004__ログイン失敗__メールアドレス未確認,
		/// <summary>
		/// Last member, ending with a trailing comma that C# allows. Appending new members after it
		/// leaves every earlier underlying value unchanged, while inserting anywhere above shifts
		/// all values that follow. The text gives six days as the period during which a key used on
		/// another device cannot be registered.
		/// </summary>
		[MessageDescription("E_PROA0270_070001", "入力された端末認証キーは、過去6日以内に別の端末で使用されたため登録できません。\n時間をおいて再度お試しください。", true, true, false, DialogButtonType.OnlyOK)]
		E_PROA0270_070001__ログイン失敗__端末認証失敗_過去6日以内に他の端末で使用,
		#endregion
}
