using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ProtoBuf;
using ProtoBuf.Meta;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Hud {
	[Serializable]
	[ProtoContract]
	public class ConfigHudDeltas:SingleFileObject<ConfigHudDeltas> {
		private static ConfigHudDeltas configHudDeltas = null;
		[ProtoMember(1)]
		public List<HudUserDelta> HudUserDeltas = new List<HudUserDelta>();

		/// <summary>
		/// HudUserDelta.Delta is a WPF Point: its X and Y are registered as ModelModule.LoadProtoMetadata registers
		/// IntRect's, here because the model store also runs without WPF.
		/// </summary>
		static ConfigHudDeltas() {
			RuntimeTypeModel.Default.Add(typeof(Point), false).Add("X", "Y");
		}
		public static ConfigHudDeltas I {
			get {
				return configHudDeltas ?? (configHudDeltas = new ConfigHudDeltas().Load());
			}
		}

		public Point GetDelta(HudDeltaParams pars) {
			// With no matching entry the offset is (0,0), leaving the element at its default
			// place.
			return HudUserDeltas.FirstOrDefault(x => x.Hits(pars))?.Delta ?? new Point();
		}

		public override ConfigHudDeltas Load() {
			ConfigHudDeltas result = base.Load();
			result.RemoveUnusedDeltas();
			return result;
		}

		public void ShiftDelta(HudDeltaParams pars, Point delta) {
			HudUserDelta hudUserDelta = HudUserDeltas.FirstOrDefault(x => x.Hits(pars));
			if(hudUserDelta == null) {
				// IsReplayer is set only when the parameters come from the replayer and the
				// replayer is not synchronized with the real game.
				HudUserDeltas.Add(new HudUserDelta() {
					Delta = delta,
					ElementGuid = pars.ElementGuid,
					GameType = pars.GameType,
					Room = pars.Room,
					SeatNmb = pars.SeatNmb,
					TableSize = pars.TableSize,
					IsReplayer = (!ConfigReplayer.I.SynscronizeHUDWithRealGame && pars.IsReplayer)
				});
			}
			else {
				hudUserDelta.Delta = hudUserDelta.Delta.Shift(delta.X, delta.Y);
			}
		}

		public void RemoveUnusedDeltas() {
			IEnumerable<Guid> activeGuids = Workflow.Get<Repository<HudProfile>>()
				.ListObjects.SelectMany(x => x.Popup.GetAllStatPageItems())
				.Select(x => x.IdInPage);

			// Entries with SeatNmb 0 or below are kept even if their element is gone, and the file
			// is written only when something was removed.
			if(HudUserDeltas.RemoveAll(x => !activeGuids.Contains(x.ElementGuid) && x.SeatNmb > 0) > 0) Save();
		}
	}
}
