// Stand-ins for the ad and haptics SDKs, which are not here: no ad is ever shown or visible, remote
// flags answer their defaults, and the haptic device prints what it would play.
using System;

namespace ChartboostSDK
{
    public static class CBExternal
    {
        public static bool isAnyViewVisible() => false;
        public static void onBackPressed() { }
    }
}

public static class AdController
{
    public static bool GetAppbrainBool(string key, bool defaultValue) => defaultValue;
}

public class StartUpAdController
{
    public static StartUpAdController singleton;
    public bool IsAvailable() => false;
}

public class TouchSense
{
    public static TouchSense instance = new TouchSense();
    public void playBuiltinEffect(int effectId) => Console.WriteLine("haptic: effect " + effectId);
    public void stopPlayingBuiltinEffect() => Console.WriteLine("haptic: stop");
}
