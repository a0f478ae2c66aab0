/*
 * Bit flags: Interstitial is 1, Video is 2, so both together give 3.
 */
namespace Advertising.Enums
{
    public static class AutoPreload
    {

        public static readonly int Interstitial = 1;

        public static readonly int Video = 1 << 1;
    }
}
