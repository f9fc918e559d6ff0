/*
 * Prism pub/sub event whose payload is a PlayerColorMarker.
 */
using Microsoft.Practices.Prism.Events;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    public class ColorMarkerChanged : CompositePresentationEvent<PlayerColorMarker>
    {

    }
}
