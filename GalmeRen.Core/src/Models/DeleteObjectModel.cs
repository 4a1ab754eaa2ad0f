/*
 * Carries an object's id, name and EnumObjectType value as a plain settable data holder.
 */
using GalmeRen.Core.Commanders;

namespace GalmeRen.Core.Models;

public class DeleteObjectModel
{
    public string ObjectId { get; set; }

    public string ObjectName { get; set; }

    public EnumObjectType ObjectType { get; set; }
}
