using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Config;

namespace ZenreVex.Hud {
	/// <summary>
	/// Tracks whether one helper program's live table data and the auto-imported hands of its room are
	/// arriving, matching them by game number.
	/// </summary>
	public class ActionHelperIndicatorViewModel : ObservableObject {
		private bool isActive;
		private bool isHandsAutoImporting;
		public HashSet<long> ReceivedGameNumbers = new HashSet<long>();
		private string programAbbreviation;
		private string programName;
		private Rooms room;
		private readonly SideSoftware sideSoftware;

		private AutoImportWorker flashcardsWalker;
        private object lockAIH = new object();
        
        /// <summary>
        /// The indicator of one helper program: it follows the program's live hands (DynamicNewHandReceived) and the
        /// auto-imported hands of its room.
        /// </summary>
        public ActionHelperIndicatorViewModel(SideSoftware sideSoftware) {
            programAbbreviation = sideSoftware.ToAbbr();
            programName = sideSoftware.ToString();
            room = sideSoftware.ToRoom();
            this.sideSoftware = sideSoftware;
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported, true);
            Workflow.EventAggregator.GetEvent<DynamicNewHandReceived>().Subscribe(OnDynamicMessagesSequenceProcessed, true);
        }

        public bool IsActive {
			get { return isActive; }
			set {
				isActive = value;
				RaisePropertyChanged("IsActive");
			}
		}

		public bool IsHandsAutoImporting {
			get { return isHandsAutoImporting; }
			set {
				isHandsAutoImporting = value;
				RaisePropertyChanged("IsHandsAutoImporting");
			}
		}

		public string ProgramAbbreviation {
			get { return programAbbreviation; }
			set { programAbbreviation = value; }
		}

		public string ProgramName {
			get { return programName; }
			set { programName = value; }
		}

		public Rooms Room {
			get { return room; }
			set { room = value; }
		}
		
		/// <summary>
		/// A hero hand for this room whose game number was never seen in live data means live data
		/// is missing, so the indicator turns off. A matched number is removed so the set does not
		/// grow.
		/// </summary>
		public virtual void OnHandAutoImported(Hand hand) {
            // Shares the lock with the live data handler so checking and removing from the set
            // cannot interleave with adding to it.
            lock (lockAIH) {
                if (hand.Room == Room && hand.HasHero && AutoImportWorker.IsStarted) {
                    IsHandsAutoImporting = true;
                    if (ReceivedGameNumbers.Contains(hand.GameNumber)) {
                        ReceivedGameNumbers.Remove(hand.GameNumber);
                    }
                    else if (IsActive) { // it means that we didn't find dynamic message sequence. we need to turn off activity
                        LogSessions.Main.LogMessage("Turn off isActive for Room = " + Room);
                        IsActive = false;
                    }
                }
            }
		}
		
		/// <summary>
		/// Live data of this helper program turns the indicator on and records the game number for the later
		/// auto-imported hand to match.
		/// </summary>
		public virtual void OnDynamicMessagesSequenceProcessed(DynamicHandData msg) {
            lock (lockAIH) {
                if (msg != null && msg.SideSoftware == sideSoftware) {
                    IsActive = true;
                    if (!ReceivedGameNumbers.Contains(msg.GameNumber))
                        ReceivedGameNumbers.Add(msg.GameNumber);
                }
            }
		}
        
	}
}
