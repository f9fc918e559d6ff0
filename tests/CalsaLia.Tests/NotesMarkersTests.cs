/*
 * Checks player notes through PlayerNotesSaveLoad and PlayerNotesProvider, and colour markers
 * through ColorMarkersProvider and ConfigColorMarkers. Each test takes a fresh database from the
 * shared fixture and points the data and settings folders at its own temp root. Dispose restores
 * the settings folder and removes the root if anything created it. Most checks build a second
 * provider or repository, so results have to come from storage rather than from an instance's
 * cache.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Player notes and colour markers, with the data and settings folders in a temp folder.
    /// </summary>
    [Collection("Database")]
    public class NotesMarkersTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "calsalia-notes-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor replaces it, so Dispose can restore it.
        /// </summary>
        private readonly string oldConfigDirectory = SingleFileObject.Directory;
        /// <summary>
        /// The same nickname on Pacific is used below to show that the room is part of a player's
        /// identity.
        /// </summary>
        private readonly NicknameRoom player = new NicknameRoom("Bex47", Rooms.PokerStars);

        public NotesMarkersTests(OwnDatabaseFixture fixture)
        {
            // The database is reset before the folders are set.
            fixture.UseFreshDatabase();
            PathsProvider.DataDirectory = Path.Combine(root, "data");
            SingleFileObject.Directory = Path.Combine(root, "config");
        }

        public void Dispose()
        {
            SingleFileObject.Directory = oldConfigDirectory;
            // Not every test writes files, so the root may never have been created.
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        [Fact]
        public void SavedNotesAreReadBackAndEmptyNotesRemoveTheFile()
        {
            var saveLoad = new PlayerNotesSaveLoad();
            var groupId = Guid.NewGuid();
            saveLoad.SaveNotes(new PlayerNotes
            {
                Player = player,
                Notes = new List<Note> { new Note { NoteGroupId = groupId, NoteGroupName = "Preflop notes", NoteBoxData = new NoteBoxData { DocumentsXaml = "<FlowDocument/>", NotedHands = { new NotedHand { Hh = "hh", OffsetIndex = 3 } } } } }
            });

            // A new provider reads the saved file rather than anything held by saveLoad.
            var provider = new PlayerNotesProvider();
            Assert.True(provider.HasNotes(player));
            var notes = provider.GetNotes(player);
            Assert.Equal(player, notes.Player);
            var note = Assert.Single(notes.Notes);
            Assert.Equal(groupId, note.NoteGroupId);
            Assert.Equal(3, note.NoteBoxData.NotedHands[0].OffsetIndex);
            // Empty notes only looked at are no notes.
            var other = new NicknameRoom("Bex47", Rooms.Pacific);
            provider.GetNotes(other);
            Assert.False(provider.HasNotes(other));

            // Saving a notes object with no notes deletes the player's file, and a fresh provider
            // then reports no notes.
            notes.Notes.Clear();
            saveLoad.SaveNotes(notes);
            Assert.False(File.Exists(saveLoad.GetPath(player)));
            Assert.False(new PlayerNotesProvider().HasNotes(player));

            // A file that cannot be read gives empty notes.
            Directory.CreateDirectory(Path.GetDirectoryName(saveLoad.GetPath(player)));
            File.WriteAllText(saveLoad.GetPath(player), "not protobuf");
            Assert.Empty(new PlayerNotesProvider().GetNotes(player).Notes);
        }

        [Fact]
        public void MarkerSetByUserIsKeptAndOthersGetTheFishDefault()
        {
            var provider = new ColorMarkersProvider(new ColorMarkersRepository(), new RegHelper_EveryoneFish());
            // The third marker in the configured list.
            var red = ConfigColorMarkers.I.ColorMarkers[2];
            PlayerColorMarker published = null;
            Action<PlayerColorMarker> onChanged = x => published = x;
            // The handler captures the published marker. It is unsubscribed at the end of the test
            // so later tests do not feed it.
            Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Subscribe(onChanged);

            provider.SetMarker(player, red);

            Assert.Equal(player, published.Player);
            // A second provider over a new repository shows the marker was stored, not just
            // cached.
            var again = new ColorMarkersProvider(new ColorMarkersRepository(), new RegHelper_EveryoneFish());
            var result = again.GetMarker(player, new GameTypeOption());
            Assert.Equal(red.Id, result.ColorMarker.Id);
            Assert.False(result.IsDefault);

            // A player with no marker of their own gets a default marker that is not a reg marker.
            var other = again.GetMarker(new NicknameRoom("qelvo", Rooms.PokerStars), new GameTypeOption());
            Assert.True(other.IsDefault);
            Assert.False(other.ColorMarker.IsReg);

            // A marker whose id left the config falls back to the default.
            provider.SetMarker(player, new ColorMarker { Color = "#FF000000" });
            Assert.True(provider.GetMarker(player, new GameTypeOption()).IsDefault);
            // The user's choice stays stored even though GetMarker falls back to the default.
            Assert.NotNull(provider.GetMarkerSetByUser(player));
            Workflow.EventAggregator.GetEvent<ColorMarkerChanged>().Unsubscribe(onChanged);
        }

        private class EveryoneReg : IRegHelper
        {
            /// <summary>
            /// Reports every player as a reg.
            /// </summary>
            public bool IsReg(string nickname, Rooms room, GameTypeOption gameType) => true;
        }

        [Fact]
        public void SavedMarkersConfigChangesTheRegDefault()
        {
            var provider = new ColorMarkersProvider(new ColorMarkersRepository(), new EveryoneReg());
            var config = ConfigColorMarkers.I;
            var oldMarkers = config.ColorMarkers;
            try
            {
                // Only the first of the two new markers is flagged IsReg. Since every player
                // counts as a reg, the default becomes that marker.
                config.ColorMarkers = new List<ColorMarker> { new ColorMarker { Color = "#FF000001", IsReg = true }, new ColorMarker { Color = "#FF000002" } };
                config.Save();

                Assert.Equal("#FF000001", provider.GetMarker(player, new GameTypeOption()).ColorMarker.Color);
            }
            finally
            {
                // ConfigColorMarkers.I is shared across tests, so the original list is saved back
                // even if the assert fails.
                config.ColorMarkers = oldMarkers;
                config.Save();
            }
        }
    }
}
