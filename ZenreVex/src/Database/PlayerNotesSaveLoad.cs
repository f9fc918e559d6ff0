/*
 * Reads and writes one player's notes as a file named from the nickname and room abbreviation,
 * using a SaveLoadObjectProto serializer. LoadItem lets a key-value cache pull notes on demand.
 * SaveNotes writes them back, but when the notes are empty it removes any existing file instead of
 * writing one.
 */
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;

namespace ZenreVex.Database
{
    public class PlayerNotesSaveLoad : IItemLoader<NicknameRoom, PlayerNotes>
    {
        private readonly object loadingSaveLock = new object();

        public PlayerNotes LoadItem(NicknameRoom player)
        {
            var path = GetPath(player);
            SaveLoadObjectBase sl = new SaveLoadObjectProto();
            return sl.TryLoadObject<PlayerNotes>(path);
        }

        public void SaveNotes(PlayerNotes notes)
        {
            // Only saves take this lock; LoadItem reads without it.
            lock (loadingSaveLock)
            {
                if (notes.IsEmpty())
                {
                    FileHelper.RemoveIfExists(GetPath(notes.Player));
                    return;
                }
                
                SaveLoadObjectBase sl = new SaveLoadObjectProto();
                sl.SaveObject(GetPath(notes.Player), notes);
            }
        }

        public String GetPath(NicknameRoom player)
        {
            return System.IO.Path.Combine(PathsProvider.GetAbsoluteDir<PlayerNotes>(),
                   GetFileName(player) + PathsProvider.GetExtension<PlayerNotes>());
        }

        public String GetFileName(NicknameRoom player)
        {
            // A comma separates nickname from room abbreviation, and restricted file-name
            // characters are replaced afterwards.
            return FileHelper.ReplaceRestrictedCharsInFileName(player.Nickname + "," + player.Room.ToAbbr());
        }
    }
}
