/*
 * Maps a folder entry in XML onto a mutable record. XmlSerializer reads the "folder" root and
 * fills each property from the snake_case element named in its attribute, so those names must
 * match the incoming XML exactly.
 */
using System;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject;

[Serializable]
[XmlRoot("folder")]
public record FolderModel {
  [XmlElement("account_id")] public string AccountId { set; get; }
  [XmlElement("file_id")] public string FileId { set; get; }
  [XmlElement("file_path")] public string FilePath { set; get; }
  [XmlElement("file_id_path")] public string FileIdPath { set; get; }
  [XmlElement("file_path_with_nickname")] public string FilePathWithNickname { set; get; }
  /// <summary>
  /// Integer elements are parsed during deserialization. Text that is not a valid integer makes it
  /// fail, and an absent element leaves 0.
  /// </summary>
  [XmlElement("file_type")] public int FileType { set; get; }
  [XmlElement("parent_file_type")] public int ParentFileType { set; get; }
  [XmlElement("storage_sub_folder")] public int StorageSubFolder { set; get; }
  [XmlElement("storage_folder")] public string StorageFolder { set; get; }
  [XmlElement("folder_name")] public string FolderName { set; get; }
  /// <summary>
  /// Times are kept as raw strings, so their format is never checked while reading.
  /// </summary>
  [XmlElement("save_time")] public string SaveTime { set; get; }
  [XmlElement("thumb_url")] public string ThumbUrl { set; get; }
  [XmlElement("share_status")] public int ShareStatus { set; get; }
  [XmlElement("nickname")] public string Nickname { set; get; }
  [XmlElement("login_id")] public string LoginId { set; get; }
  [XmlElement("auto_delete")] public int AutoDelete { set; get; }
  [XmlElement("auto_delete_propriety")] public int AutoDeletePropriety { set; get; }
  [XmlElement("auto_delete_date")] public string AutoDeleteDate { set; get; }
  [XmlElement("auto_delete_state")] public int AutoDeleteState { set; get; }
}
