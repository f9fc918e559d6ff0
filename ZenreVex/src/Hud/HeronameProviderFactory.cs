using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// One hero-name provider per room: PokerStars and Full Tilt read the client's lobby title, the other rooms take
    /// the name from the settings or from auto-imported hands.
    /// </summary>
    public static class HeronameProviderFactory
    {
        private static readonly Dictionary<Rooms, IHeronameProvider> Providers = new Dictionary<Rooms, IHeronameProvider>();

        public static IHeronameProvider GetHeronameProvider(Rooms room)
        {
            lock (Providers)
            {
                IHeronameProvider provider;
                if (!Providers.TryGetValue(room, out provider))
                {
                    switch (room)
                    {
                        case Rooms.PokerStars:
                            provider = new HeroNameProviderPS();
                            break;
                        case Rooms.FullTiltPoker:
                            provider = new HeronameProviderFTP();
                            break;
                        default:
                            provider = new HeroNameProviderFromAutoImport(room);
                            break;
                    }

                    Providers.Add(room, provider);
                }

                return provider;
            }
        }
    }
}
