/*
 * Converts an AdOrientation to the integer used on the Java side: Vertical gives 1 and Horizontal
 * gives 2.
 */
using System;

namespace FenvaDex.Union
{
    internal static class AdOrientationAndroid
    {
        public static int ToAndroid(this AdOrientation orientation)
        {
            switch (orientation)
            {
                case AdOrientation.Vertical:
                    return 1;
                case AdOrientation.Horizontal:
                    return 2;
                default:
                    // Any other value, such as an undefined cast, throws instead of passing an
                    // unknown code on.
                    throw new NotSupportedException(
                        string.Format("Unknown AdOrientation:{0}", orientation));
            }
        }
    }
}
