/*
 * Stores the auto-update and debug-log flags, serialized by MessagePack under string keys equal to
 * the property names. Copy(object) throws InvalidCastException for null or any other type;
 * otherwise both flags are copied.
 */
using MessagePack;

namespace GalmeRen.Core.Models
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class ToolSettingModel : ICopyable<ToolSettingModel>
    {
        [Key("IsEnableAutoUpdate")]
        public bool IsEnableAutoUpdate { get; set; }

        [Key("IsEnableDebugLog")]
        public bool IsEnableDebugLog { get; set; }

        public void Copy(object from)
        {
            if (from is not ToolSettingModel castedFrom)
            {
                throw new InvalidCastException();
            }
            this.Copy(castedFrom);
        }

        public void Copy(ToolSettingModel from)
        {
            this.IsEnableAutoUpdate = from.IsEnableAutoUpdate;
            this.IsEnableDebugLog = from.IsEnableDebugLog;
        }
    }
}
