namespace ZenreVex.Model
{
    /// <summary>
    /// One allowed size of a preflop diagram: the 13x13 grid's edge and how it is drawn.
    /// </summary>
    public class PreflopDiagramSize
    {
        public int Id;

        /// <summary>The diagram's edge in pixels (13 cells).</summary>
        public double Edge;

        public PreflopDiagramSizes Type;

        public double CornerRadius;

        /// <summary>Whether the cells show the hands' abbreviations.</summary>
        public bool ShowCardMarkers => Type == PreflopDiagramSizes.Abbreviations;

        public PreflopDiagramSize(int id, double edge, PreflopDiagramSizes type, double cornerRadius)
        {
            Id = id;
            Edge = edge;
            Type = type;
            CornerRadius = cornerRadius;
        }
    }
}
