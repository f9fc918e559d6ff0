namespace ZenreVex.Model
{
    /// <summary>
    /// A player's marker and whether it is the reg/fish default rather than one the user set.
    /// </summary>
    public class ColorMarkerResult
    {
        public ColorMarkerResult(ColorMarker colorMarker, bool isDefault)
        {
            ColorMarker = colorMarker;
            IsDefault = isDefault;
        }

        public ColorMarker ColorMarker { get; private set; }

        public bool IsDefault { get; private set; }
    }
}
