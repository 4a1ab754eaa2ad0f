/*
 * Formats a byte count as text with one unit, B, KB, MB, GB or TB, using 1024 as the step. Sizes
 * of 1024 or more get one decimal place, for example 1536 gives "1.5KB", while smaller values are
 * printed as whole bytes. Zero and negative counts fall into the first branch and print as bytes.
 */
namespace GalmeRen.Core.Utils
{
    public static class SizeUnitUtil
    {
        public static string GetSizeTextWithUnit(long size)
        {
            if (1024 > size)
            {
                return $"{size}B";
            }
            else if (1024 * 1024 > size)
            {
                return $"{(double)size / 1024:0.0}KB";
            }
            else if (1024 * 1024 * 1024 > size)
            {
                return $"{(double)size / 1024 / 1024:0.0}MB";
            }
            else if (Convert.ToInt64(1024) * 1024 * 1024 * 1024 > size)
            {
                return $"{(double)size / 1024 / 1024 / 1024:0.0}GB";
            }
            else
            {
                return $"{(double)size / 1024 / 1024 / 1024 / 1024:0.0}TB";
            }
        }
    }
}
