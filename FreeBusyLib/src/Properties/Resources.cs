/*
 * The library's own images. The clock-face art of the appointment tool tip is missing, so both
 * faces are blank 120 by 120 placeholders, made when asked for.
 */
using System.Drawing;

namespace FreeBusyLib.Properties
{
    internal class Resources
    {
        internal static Bitmap clockBlankAM
        {
            get { return new Bitmap(120, 120); }
        }

        internal static Bitmap clockBlankPM
        {
            get { return new Bitmap(120, 120); }
        }
    }
}
