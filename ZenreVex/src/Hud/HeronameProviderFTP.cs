/*
 * Reads the hero name from the text after "Logged In As " in the title of a window with class
 * Qt5QWindowIcon whose title contains "Full Tilt".
 */
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Hud
{
	public class HeronameProviderFTP : IHeronameProvider
	{
		private string _heroname;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetHeroname() => _heroname ?? (_heroname = GetHeronameFromLobbyTitle());

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetHeronameFromLobbyTitle()
		{
			var ftLobby = WinApiHelper.GetWindowTitle(WinApiHelper.FindTable(x => x.Contains("Full Tilt"), "Qt5QWindowIcon"));
			if (!ftLobby.Contains("Logged In As ")) return null;

			return ftLobby.FromFirstToEnd("Logged In As ").Trim();
		}
	}
}
