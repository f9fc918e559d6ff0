using Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Poker;
using System;

namespace ZenreVex.Database
{
    public class PlayerNotesProvider
    {
        private readonly KeyValueCache<NicknameRoom, PlayerNotes> notesCache =
            new KeyValueCache<NicknameRoom, PlayerNotes>(10, TimeSpan.FromMinutes(2), new PlayerNotesSaveLoad());
        private readonly object notesLock = new object();

        public PlayerNotes GetNotes(NicknameRoom player)
        {
            lock (notesLock)
            {
                var notes = notesCache.GetItem(player);
                if (notes == null)
                {
                    notes = new PlayerNotes { Player = player };
                    notesCache.AddToCache(player, notes);
                }

                return notes;
            }
        }

        public bool HasNotes(NicknameRoom player)
        {
            lock (notesLock)
            {
                var notes = notesCache.GetItem(player);
                return notes != null && !notes.IsEmpty();
            }
        }

        public void SaveNotes(PlayerNotes notes)
        {
            lock (notesLock)
            {
#if !DEBUG
                new PlayerNotesSaveLoad().SaveNotes(notes);
#endif
                global::Common.Workflow.EventAggregator.GetEvent<PlayerNotesSaved>().Publish(notes);
            }
        }
    }
}
