// Stand-in for the Android vibration helper Vibration: there is no vibrator here, so both calls do nothing.
public static class Vibration
{
    public static void Vibrate(long milliseconds)
    {
    }

    public static void Cancel()
    {
    }
}
