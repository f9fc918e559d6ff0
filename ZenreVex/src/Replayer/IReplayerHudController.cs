using System;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The HUD over the replayer window, as ReplayerWindow uses it; the HUD part's
    /// ReplayerHudController implements it and ReplayerService.CreateHudController makes it.
    /// </summary>
    public interface IReplayerHudController : IDisposable
    {
        void OnHandStarted(Hand hand, string nicknameOnPrefferedSeat);
    }
}
