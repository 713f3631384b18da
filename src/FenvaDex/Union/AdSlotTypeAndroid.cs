/*
 * Converts an AdSlotType to the integer used on the Java side, covering eight slot types with
 * codes from 1 to 9.
 */
using System;

namespace FenvaDex.Union
{
    internal static class AdSlotTypeAndroid
    {
        public static int ToAndroid(this AdSlotType type)
        {
            switch (type)
            {
                case AdSlotType.Banner:
                    return 1;
                case AdSlotType.InteractionAd:
                    return 2;
                case AdSlotType.Splash:
                    return 3;
                case AdSlotType.CachedSplash:
                    return 4;
                case AdSlotType.Feed:
                    return 5;
                case AdSlotType.RewardVideo:
                    // No case returns 6, so the codes jump from Feed at 5 to RewardVideo at 7.
                    return 7;
                case AdSlotType.FullScreenVideo:
                    return 8;
                case AdSlotType.DrawFeed:
                    return 9;
                default:
                    // Enum values without a case throw NotSupportedException naming the value.
                    throw new NotSupportedException(
                        string.Format("Unknown AdSlotType: {0}", type));
            }
        }
    }
}
