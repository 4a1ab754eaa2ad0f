/*
 * Serves as the base for the app's exceptions. The message constructor prefixes the caller's file
 * name, member and line, so a path ending in Foo.cs gives 'Foo.cs: Load(42) - text'. CauseMessage
 * stays empty unless a subclass sets it.
 */
using System.Runtime.CompilerServices;

namespace GalmeRen.Exceptions;

/// <summary>
/// アプリ独自例外の基底。発生元（ファイル・メンバー・行）をメッセージに含め、原因メッセージ（CauseMessage）を持つ。
/// </summary>
public class GalmeRenAppException : Exception
{
    public GalmeRenAppException()
    {
    }

    public GalmeRenAppException(
        string message,
        [CallerFilePath] string callerFilePath = "",
        [CallerMemberName] string callerMemberName = "",
        [CallerLineNumber] int callerLineNumber = 0
    ) : base($"{Path.GetFileName(callerFilePath)}: {callerMemberName}({callerLineNumber}) - {message}")
    {
    }

    public string CauseMessage { get; protected set; } = "";
}
