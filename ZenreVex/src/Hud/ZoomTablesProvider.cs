/*
 * Remembers which table windows have shown zoom hands in a dictionary keyed by window handle.
 * OnNewHand fills the dictionary from auto-imported hands and IsZoomTable reads it, both under a
 * lock on the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using Common;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
	public class ZoomTablesProvider
	{
		private IFindTable _findZoomTable;
		private Dictionary<IntPtr, bool> _dictTablesAndTypes;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ZoomTablesProvider()
		{
			_dictTablesAndTypes = new Dictionary<IntPtr, bool>();
			_findZoomTable = Workflow.Get<IFindTable>();
			Workflow.EventAggregator.GetEvent<ZenreVex.Import.HandAutoImported>().Subscribe(OnNewHand, true);
		}

		#region Handle new hands with type properties

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnNewHand(Hand hand)
		{
			if (hand.IsZoom)
			{
				var dict = _dictTablesAndTypes;
				var lockTaken = false;
				try
				{
					Monitor.Enter(dict, ref lockTaken);

					// A zoom hand without a handle gets one from IFindTable, and that handle is
					// written back into the hand.
					if (hand.TableHwnd == IntPtr.Zero)
					{
						hand.TableHwnd = _findZoomTable.FindTable(hand);
					}

					// Only the first hand per handle is stored, and only when the handle is a live
					// window; since only zoom hands get here, each stored value is true.
					if (hand.TableHwnd != IntPtr.Zero && !_dictTablesAndTypes.ContainsKey(hand.TableHwnd))
					{
						if (WinApiHelper.IsWindow(hand.TableHwnd))
						{
							_dictTablesAndTypes.Add(hand.TableHwnd, hand.IsZoom);
						}
					}
				}
				finally
				{
					if (lockTaken) Monitor.Exit(dict);
				}
			}
		}

		#endregion Handle new hands with type properties

		#region Get methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool? IsZoomTable(IntPtr tableHwnd)
		{
			lock (_dictTablesAndTypes)
			{
				// Unknown handles return null, not false.
				if (_dictTablesAndTypes.TryGetValue(tableHwnd, out var result))
					return result;
				return null;
			}
		}

		#endregion Get methods
	}
}
