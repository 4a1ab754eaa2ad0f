自動バックアップの結果をお知らせします。

・バックアップ元 : {rval path}
・開始日時 : {rval start_datetime}
・終了日時 : {rval end_datetime}
・対象ファイル･フォルダ数 : {rval num}
・合計サイズ : {rval size}
・未完了 : {rval err_num}
・バックアップステータス : (対象ファイル･フォルダ数)
完了：{rval doneStatus}
差分なし:{rval NoDifferenceStatus}
未完了(中断)：{rval cancelledStatus}
未完了(容量不足)：{rval capacityShortageStatus}
未完了(禁止文字検出)：{rval forbiddenCharactersStatus}
未完了(アクセス不可)：{rval inaccessibleStatus}
未完了(通信エラー)：{rval communicationErrorStatus}
未完了(メモリ不足)：{rval insufficientMemoryStatus}
未完了(設定内容不正)：{rval illegalSettingsStatus}
未完了(パス長超過)：{rval pathLengthTooLongStatus}
未完了(不慮の事態)：{rval unexpectedSituationStatus}
詳細については､添付のcsvファイル､またはツールを起動しバックアップ状況詳細画面にてご確認ください。
