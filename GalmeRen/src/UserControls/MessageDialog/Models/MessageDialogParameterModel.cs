/*
 * Holds the options a message dialog is opened with: button set, level, optional title, id and
 * message texts, and whether a do-not-redisplay checkbox is shown.
 */
using GalmeRen.Core.Const;
using GalmeRen.Const;

namespace GalmeRen.UserControls.MessageDialog.Models;

public record MessageDialogParameterModel
{
    public DialogButtonType DialogButtonType { get; set; }
    public MessageDialogLevel Level { get; set; }
    public string? Title { get; set; }
    public string? Id { get; set; }
    public string? Message { get; set; }
    public bool ShowDoNotRedisplayCheckBox { get; set; }
}
