/*
 * Supplies the hero name for one room: a name set in ConfigRooms wins; otherwise it is the last
 * non-null Heroname seen on an auto-imported hand of that room while AutoImportWorker was started.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Config;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public class HeroNameProviderFromAutoImport : IHeronameProvider
	{
		private Rooms _room;
		private string _heroname;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HeroNameProviderFromAutoImport(Rooms room)
		{
			Room = room;
			global::Common.Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnNewHand, true);
		}

		public Rooms Room
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => _room;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set => _room = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnNewHand(Hand hand)
		{
			// Changing Room later filters newer hands but keeps the name cached from the previous
			// room.
			if (hand.Room == Room)
			{
				if (hand.Heroname != null && AutoImportWorker.IsStarted)
				{
					_heroname = hand.Heroname;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetHeroname() => ConfigRooms.I.GetHeroname(Room) ?? _heroname;
	}
}
