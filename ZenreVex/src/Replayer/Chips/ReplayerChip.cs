/*
 * Plain value type pairing a chip value with a file name.
 */
namespace ZenreVex.Replayer.Chips
{
    public struct ReplayerChip
    {
        public double Value;
        public string FileName;
    }
}
