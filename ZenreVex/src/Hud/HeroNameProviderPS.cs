/*
 * Finds the logged-in hero name from PokerStars window titles. The lobby title is checked once
 * first. If that gives nothing, every window of the PokerStars process is polled every 100 ms
 * until a title yields a name or the time budget runs out, and null is returned then.
 */
using System;
using System.Threading;
using Common;

namespace ZenreVex.Hud
{
    public class HeroNameProviderPS : IHeronameProvider
    {
        #region Members

        private string _herename;

        #endregion

        #region Static

        /// <summary>
        /// Shared by all instances. The poll count is this value divided by 100 with integer
        /// division, so 3000 gives 30 attempts and anything under 100 gives none.
        /// </summary>
        public static int TimeoutToFindHeronameMs = 3000;

        #endregion

        #region IHero2Provider

        public string GetHeroname()
        {
            string herename = GetHeronameFromLobbyTitle();

            if (!String.IsNullOrWhiteSpace(herename))
                return herename;

            var timeout = 100;
            var attempts = 0;

            while (attempts < TimeoutToFindHeronameMs / timeout)
            {
                foreach (IntPtr activeWindow in WinApiHelper.GetWindowsByProcess("PokerStars"))
                {
                    var rootWindowTitle = activeWindow.GetWindowTitle();

                    // Case-sensitive match with a capital I, unlike the lobby check below. The
                    // break leaves only the window loop, and the name is tested after it.
                    if (rootWindowTitle.Contains("Logged In as "))
                    {
                        herename = rootWindowTitle.FromFirstToEnd("Logged In as ").Trim();
                        break;
                    }
                }

                if (!String.IsNullOrWhiteSpace(herename))
                    return herename;

                Thread.Sleep(timeout);
                attempts++;
            }

            return null;
        }

        public string GetHeronameFromLobbyTitle()
        {
            string lobbyTitle = WinApiHelper.FindTable(x => x.Contains("PokerStars Lobby"), "#32770").GetWindowTitle();
            // Matches a lowercase i, so a title with the other casing yields null here.
            if (lobbyTitle.Contains("Logged in as "))
            {
                return lobbyTitle.FromFirstToEnd("Logged in as ").Trim();
            }
            return null;
        }


        #endregion
    }
}
