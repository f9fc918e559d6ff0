/*
 * Prism pub/sub event carrying an untyped object payload.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
    public class PlayersrRepositoryReloaded : CompositePresentationEvent<object>
    {

    }
}
