/*
 * Maps each helper program to a short label and to the poker room it works with, and groups
 * programs into Pacific and caption sets. Values without a case throw NotImplementedException.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.Hud {
    public static class SideSoftwareExtensions {
	    public static string ToAbbr(this SideSoftware ss) {
		    switch (ss) {
			    case SideSoftware.StarsHelper:
				    return "SH";
			    case SideSoftware.SessionLord:
				    return "SL";
			    case SideSoftware.PacificCaption:
				    return "888C";
			    case SideSoftware.PartyCaption:
				    return "PC";
			    case SideSoftware.IPokerTools:
				    return "IPT";
			    // Both Pacific variants share the 888C label, so the label does not tell them
			    // apart.
			    case SideSoftware.PacificCaption2:
				    return "888C";
			    case SideSoftware.FullTiltCaption:
				    return "FTC";
		    }
		    throw new NotImplementedException();
	    }
	    
	    public static bool IsPacific(this SideSoftware ss) {
		    return ss == SideSoftware.PacificCaption2 || ss == SideSoftware.PacificCaption;
	    }

	    /// <summary>
	    /// PartyCaption is not included here, so it is not treated as a caption program.
	    /// </summary>
	    public static bool IsCaption(this SideSoftware ss) {
		    return ss == SideSoftware.PacificCaption2 || ss == SideSoftware.PacificCaption || ss == SideSoftware.FullTiltCaption;
	    }

		public static Rooms ToRoom(this SideSoftware sideSoftware) {
			// Two programs can share a room: StarsHelper and SessionLord both yield PokerStars.
			switch (sideSoftware) {
				case SideSoftware.StarsHelper:
				case SideSoftware.SessionLord:
					return Rooms.PokerStars;
				case SideSoftware.PartyCaption:
					return Rooms.PartyPoker;
				case SideSoftware.PacificCaption:
				case SideSoftware.PacificCaption2:
					return Rooms.Pacific;
				case SideSoftware.IPokerTools:
					return Rooms.IPoker;
				case SideSoftware.FullTiltCaption:
					return Rooms.FullTiltPoker;
				default:
					throw new NotImplementedException();
			}
		}
	}
}
