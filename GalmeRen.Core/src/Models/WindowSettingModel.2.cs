/*
 * Stores a mode number plus window width and height, serialized by MessagePack under string keys
 * equal to the property names. Copy copies all three values, and the object overload throws
 * InvalidCastException for null or any other type.
 */
using MessagePack;

namespace GalmeRen.Core.Models
{
    [MessagePackObject(keyAsPropertyName: false)]
    public class WindowSettingModel : ICopyable<WindowSettingModel>
    {
        [Key("Mode")]
        public int Mode { get; set; }

        [Key("WindowWidth")]
        public int WindowWidth { get; set; }

        [Key("WindowHeight")]
        public int WindowHeight { get; set; }

        public void Copy(WindowSettingModel from)
        {
            this.Mode = from.Mode;
            this.WindowWidth = from.WindowWidth;
            this.WindowHeight = from.WindowHeight;
        }

        public void Copy(object from)
        {
            if (from is not WindowSettingModel castCopyFrom)
            {
                throw new InvalidCastException();
            }
            this.Copy(castCopyFrom);
        }
    }
}
