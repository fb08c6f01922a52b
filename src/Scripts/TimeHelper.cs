// Wall-clock time in Unix epoch milliseconds
public static class TimeHelper
{
    public static long GetCurrentTimeMillis()
    {
        return System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}
