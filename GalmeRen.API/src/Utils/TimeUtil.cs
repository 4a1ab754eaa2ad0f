/*
 * Converts Unix time in seconds, given as text, to a local DateTime.
 */
namespace GalmeRen.API.Utils;

public static class TimeUtil
{
    public static DateTime UnixTimeToDateTime(string unixTimeStr)
    {
        // Any failure, such as null, non-numeric text or an out-of-range value, returns
        // DateTime.MinValue instead of throwing. Example: "0" gives the Unix epoch in local time.
        try
        {
            return UnixTimeToDateTime(long.Parse(unixTimeStr));
        }
        catch
        {
            return DateTime.MinValue;
        }
    }

    private static DateTime UnixTimeToDateTime(long unixTime)
    {
        return DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;
    }

}
