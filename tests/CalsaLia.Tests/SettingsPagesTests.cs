/*
 * Loads each settings page from its settings class and makes a change through the page. The page
 * is then saved, and a freshly loaded instance reads the file back. The game-type page writes its
 * changes into the GameType object, which the global game-type config then saves. The maintenance
 * page works on the registered filter repository, and a new repository shows the stored flag.
 * Untouched fields are also checked to come back with their earlier values.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The settings pages: each loads its settings class, takes a change and saves it into the
    /// settings file. The settings folder is global, so these run in the "ModelStore" collection.
    /// </summary>
    [Collection("ModelStore")]
    public class SettingsPagesTests : TempStoreTest
    {
        [Fact]
        public void NotesPageSavesItsChangesIntoTheSettingsFile()
        {
            var page = new ConfigNotesViewModel();
            // The page starts from the global settings' current colour.
            Assert.Equal(ConfigNotes.I.NotesForeground, page.NotesForeground.SelectedColor);

            page.NotesFontSize = 15;
            page.NotesForeground.SelectedColor = "#FF112233";
            page.Save();

            // A new instance loaded from the file shows what Save wrote, not the global one in
            // memory.
            var saved = new ConfigNotes().Load();
            Assert.Equal(15, saved.NotesFontSize);
            Assert.Equal("#FF112233", saved.NotesForeground);
            // A field the page did not change keeps the global value after the save.
            Assert.Equal(ConfigNotes.I.DateForeground, saved.DateForeground);
        }

        [Fact]
        public void GameTypePageKeepsOneLimitKindAndSavesTheGameType()
        {
            // Game type 7 starts as no-limit cash for 2 to 6 players, with the big blind unbounded
            // above.
            var option = new GameTypeOption { Id = 7, GameType = new GameType { IsNoLimit = true, IsCash = true, PlayersInHandRange = new Range(2, 6), BBAmountRange = new Range(0, double.PositiveInfinity) } };
            ConfigGameTypes.I.GameTypes.Add(option);

            var page = new GameTypeViewModel(ConfigGameTypes.I.GetGameType(7).GameType);
            // The players-in-hand range cannot be made open-ended on its right side.
            Assert.False(page.PlayersInHandRange.IsRightInfinityPossible);
            // Choosing limit clears no-limit, and choosing tourney clears cash, as the saved flags
            // below show.
            page.IsLimit = true;
            page.IsTourney = true;
            page.PlayersInHandRange.Right = 9;
            // GetModel writes the page's values into the GameType object, and only then does the
            // config save carry them.
            page.GetModel();
            ConfigGameTypes.I.Save();

            var saved = new ConfigGameTypes().Load().GetGameType(7).GameType;
            Assert.True(saved.IsLimit);
            Assert.False(saved.IsNoLimit);
            Assert.True(saved.IsTourney);
            Assert.False(saved.IsCash);
            Assert.Equal(9, saved.PlayersInHandRange.Right);
        }

        [Fact]
        public void HudGeneralPageSavesItsChangesIntoTheSettingsFile()
        {
            var page = new ConfigHudGeneralViewModel();
            Assert.Equal(ConfigHudGeneral.I.HudAreaGapX, page.HudAreaGapX);

            page.HudAreaGapX = 140;
            // The flag is flipped from whatever it was, so the saved value differs from the
            // starting one either way.
            page.IsHudLocked = !ConfigHudGeneral.I.IsHudLocked;
            page.Save();

            var saved = new ConfigHudGeneral().Load();
            Assert.Equal(140, saved.HudAreaGapX);
            Assert.Equal(page.IsHudLocked, saved.IsHudLocked);
        }

        [Fact]
        public void MaintenancePageHidesAFilterFromTheEditorAndSavesIt()
        {
            // The filter is saved into the store and the repository is registered, so the
            // maintenance view model can list it.
            var repository = new Repository<Filter>();
            repository.SaveObject(new Filter { Id = 3, Name = "F3" });
            Workflow.RegisterInstance(repository);

            var page = new ConfigMaintainanceViewModel { FiltersMaintainance = new FiltersMaintainaceViewModel() };
            var filters = page.FiltersMaintainance;
            // With no filter selected, the toggle cannot run.
            Assert.False(filters.ToggleHiddenInEditorCommand.CanExecute(null));
            filters.SelectedFilter = filters.Filters.Single(x => x.Id == 3);
            filters.ToggleHiddenInEditorCommand.Execute(null);

            // A new repository reads the flag from the store, which shows the toggle saved it and
            // did not just change the list.
            Assert.True(new Repository<Filter>().ListObjects.Single(x => x.Id == 3).IsHiddenInEditor);
            Assert.True(filters.Filters.Single(x => x.Id == 3).IsHiddenInEditor);
        }
    }
}
