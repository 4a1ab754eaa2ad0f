/*
 * Groups four private string properties for a tag, readable only inside this class.
 */
namespace GalmeRen.API.Models.FileSystemObject;

public class TagDataModel {

    private string TagName { get; set; }

    private string ConvTagName { get; set; }

    private string ConvTagName2 { get; set; }

    private string UseTime { get; set; }

}
