/*
 * Request body for moving a file system object; the attributes map each property to a body key
 * ("file_id[]", "auto_delete_warning") with indexes 0 and 1.
 */
using GalmeRen.API.Attributes;

namespace GalmeRen.API.Models.FileSystemObject;

#pragma warning disable CS1591

public record MoveObjectRequestModel : RequestModelBase<MoveObjectRequestModel>
{
    #region Properties

    [RequestBodyParameterKey(0, "file_id[]", false, false)]
    public string FileId { get; set; }

    [RequestBodyParameterKey(1, "auto_delete_warning", false, false)]
    public int AutoDeleteWarning { get; set; }

    #endregion
}
