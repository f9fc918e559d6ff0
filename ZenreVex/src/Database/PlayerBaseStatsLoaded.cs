/*
 * Prism pub/sub event whose only payload is an int.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
    public class PlayerBaseStatsLoaded : CompositePresentationEvent<int>
    {
    }
}
