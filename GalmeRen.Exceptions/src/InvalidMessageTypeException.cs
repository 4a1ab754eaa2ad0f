/*
 * Uses the message ID both as the base message and to choose CauseMessage from the ID's second
 * underscore-separated part, compared in lower case. 'common' leaves CauseMessage empty, 'svc'
 * asks for toast output instead of a dialog, and any other value asks for dialog output instead of
 * a toast.
 */
using System.Runtime.CompilerServices;

namespace GalmeRen.Exceptions;

/// <summary>
/// ユーザに対し、通知すべきメッセージでタイプが逆のもの（トースト出力時に、ダイアログが指定されているときや、ダイアログ出力時にトーストが指定されているとき）に指定する。
/// </summary>
public class InvalidMessageTypeException : GalmeRenAppException
{
    public InvalidMessageTypeException(
        string messageId,
        [CallerFilePath] string callerFilePath = "",
        [CallerMemberName] string callerMemberName = "",
        [CallerLineNumber] int callerLineNumber = 0
    ) : base(messageId, callerFilePath, callerMemberName, callerLineNumber)
    {
        // An ID without an underscore gives a one-element array, so parts[1] throws
        // IndexOutOfRangeException; for example, 'E_SVC_001' yields 'SVC'.
        string[] parts = messageId.Split("_");
        if (parts[1].ToLower() != "common")
        {
            if (parts[1].ToLower() == "svc")
            {
                CauseMessage = "対象メッセージID[" + messageId + "]はダイアログ出力が許容されていません。トースト出力を行ってください。";
            }
            else
            {
                CauseMessage = "対象メッセージID[" + messageId + "]はトースト出力が許容されていません。ダイアログ出力を行ってください。";
            }
        }
    }
}
