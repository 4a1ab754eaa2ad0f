/*
 * Maps a restore_point XML element, keeping its target_date child as unparsed text.
 */
using System;
using System.Xml.Serialization;

namespace GalmeRen.API.Models.FileSystemObject
{
    [Serializable]
    [XmlRoot("restore_point")]
    public record RestorePoint
    {
        [XmlElement("target_date")]
        public string TargetDate { get; set; }
    }
}
