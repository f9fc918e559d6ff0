using System.Collections.Generic;
using System.Text;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One hand history's text with its lines (GetStrokes).
    /// </summary>
    public class HhStrokes
    {
        public StringBuilder Hh;

        public List<string> Strokes;
    }
}
