/*
 * Checks that filters, HUD profiles and popup profiles survive a save and reload through their
 * repositories, that the LockConfig tool turns plain user entities into a pack folder, and that
 * settings objects read back what was saved. The constructor points PathsProvider.DataDirectory,
 * SingleFileObject.Directory and the process's current directory into a fresh temp root. Dispose
 * restores the current directory and deletes that root. These are process-wide statics, so the
 * collection below runs without parallelization. MakeFilter and MakePopup build object graphs with
 * nested collections, dictionaries and nested popups, and AssertSame compares them member by
 * member.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClientServerCommon;
using Common;
using KellermanSoftware.CompareNetObjects;
using LockConfig;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Config;
using Xunit;

namespace CalsaLia.Tests
{
    /// <summary>
    /// DisableParallelization keeps this collection from running alongside the other collections,
    /// because its tests change static folders and Environment.CurrentDirectory.
    /// </summary>
    [CollectionDefinition("ModelStore", DisableParallelization = true)]
    public class ModelStoreCollection
    {
    }

    /// <summary>
    /// The model store, the settings and the pack tool, each test with its own data, settings and
    /// working folders.
    /// </summary>
    [Collection("ModelStore")]
    public class ModelStoreTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own root named by a
        /// fresh Guid in "N" form.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "calsalia-model-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured when the field is initialised, before the constructor changes it, so Dispose
        /// can put it back.
        /// </summary>
        private readonly string oldCurrentDirectory = Environment.CurrentDirectory;

        /// <summary>
        /// The work folder is created before it becomes the current directory, because LockConfig
        /// writes its pack folder relative to it. The proto metadata is loaded before any test
        /// saves or loads an entity.
        /// </summary>
        public ModelStoreTests()
        {
            PathsProvider.DataDirectory = Path.Combine(root, "data");
            SingleFileObject.Directory = Path.Combine(root, "config");
            Directory.CreateDirectory(Path.Combine(root, "work"));
            Environment.CurrentDirectory = Path.Combine(root, "work");
            ModelModule.LoadProtoMetadata();
        }

        /// <summary>
        /// The current directory is moved back out of root before the delete, because on Windows a
        /// folder that is the process's current directory cannot be removed.
        /// </summary>
        public void Dispose()
        {
            Environment.CurrentDirectory = oldCurrentDirectory;
            Directory.Delete(root, true);
        }

        /// <summary>
        /// One flop street holding a raise by BTN or CO with an amount parameter, plus one hand
        /// option. This gives a round trip a flags enum, nested lists and two dictionaries to
        /// carry.
        /// </summary>
        private static Filter MakeFilter(int id, bool isBase = false, string packId = null)
        {
            var filter = new Filter { Id = id, Name = "F" + id, IsBase = isBase, PackId = packId, IsStreetsOR = true };
            var flop = new StreetFilterOptions { Street = Streets.Flop };
            // Positions is combined as flags, so BTN | CO has to come back as the same combined
            // value.
            var action = new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = true, Positions = Positions.BTN | Positions.CO, PlayerId = 2 };
            action.Pars.Add(ActionParameters.AmountInBBLeft, 2.5);
            flop.Actions.Add(action);
            filter.Streets.Add(flop);
            filter.HandOptions.Add(HandOptionParameters.AnteLeft, 1);
            return filter;
        }

        /// <summary>
        /// One page with two items: a stats table and a preflop diagram. The table has a filter
        /// cell carrying font, background, a border template and padding, and a second cell whose
        /// content is a whole nested popup. That nesting brings the totals to 3 cells (two outer,
        /// one inner) and 3 page items (two outer, one inner).
        /// </summary>
        private static Popup MakePopup()
        {
            var table = new StatsTable();
            table.Cells.Add(new StatsTableCell
            {
                Column = 1, Row = 2, ColumnSpan = 2,
                Content = new StatCellContent<Filter>(MakeFilter(7)) { FontOptions = new FontOptions { FontSize = 11, Foreground = "#FFFF0000" } },
                Background = new Templatable<CellBackground>(new CellBackground { Color = "#FF00FF00" }),
                Border = new Templatable<BorderOptions> { TemplateId = 3 },
                Padding = new SerializableThickness(1, 2, 3, 4)
            });
            // Using a popup as a cell's content checks that GetAllCells and GetAllStatPageItems
            // walk into nested popups.
            var nested = new Popup { TabsPlacement = PopupTabsPlacement.LeftTop };
            var nestedTable = new StatsTable();
            nestedTable.Cells.Add(new StatsTableCell { Content = new TextCellContent("vpip") });
            nested.StatPages.Add(new StatPage { Title = "inner", Items = { new StatPageItem { Content = nestedTable } } });
            table.Cells.Add(new StatsTableCell { Row = 1, Content = nested });

            var popup = new Popup();
            popup.StatPages.Add(new StatPage
            {
                Title = "Main",
                Items =
                {
                    new StatPageItem { Bounds = new IntRect(10, 20, 300, 40), Border = new BorderOptions { BorderType = BorderTypes.Outer, EdgeValue = 2 }, Content = table },
                    new StatPageItem { Bounds = new IntRect(0, 70, 100, 100), Content = new PreflopDiagramOptions { FilterId = 7, SizeId = 2 } }
                }
            });
            return popup;
        }

        /// <summary>
        /// Deep comparison that includes private fields and skips the three listed members. It
        /// reports up to 10 differences in the failure message.
        /// </summary>
        private static void AssertSame(object expected, object actual)
        {
            var compare = new CompareLogic(new ComparisonConfig { MembersToIgnore = new List<string> { "PathDirectory", "VerticalAlignment", "HorizontalAlignment" }, ComparePrivateFields = true, MaxDifferences = 10 });
            var result = compare.Compare(expected, actual);
            Assert.True(result.AreEqual, result.DifferencesString);
        }

        [Fact]
        public void FilterHudAndPopupProfilesSaveAndLoadBackEqual()
        {
            // Id 0 marks the filter as not yet stored.
            var filter = MakeFilter(0);
            var hud = new HudProfile { Name = "Hud", Popup = MakePopup() };
            var popup = new PopupProfile { Name = "Popup", Description = "d", Popup = MakePopup() };
            // A repository for each type is registered before SaveEntity is called for that type.
            Workflow.RegisterInstance(new Repository<Filter>());
            Workflow.RegisterInstance(new Repository<HudProfile>());
            Workflow.RegisterInstance(new Repository<PopupProfile>());

            MultyEntityExtensions.SaveEntity(filter);
            MultyEntityExtensions.SaveEntity(hud);
            MultyEntityExtensions.SaveEntity(popup);

            // A new entity gets the next free Id; fresh repositories read the files back.
            Assert.Equal(1, filter.Id);
            // New Repository instances, not the registered ones, so the entities have to come from
            // the files on disk.
            AssertSame(filter, new Repository<Filter>().ListObjects.Single());
            AssertSame(hud, new Repository<HudProfile>().ListObjects.Single());
            AssertSame(popup, new Repository<PopupProfile>().ListObjects.Single());
            // The cell content must come back as StatCellContent<Filter> itself, not as a base
            // content type.
            Assert.IsType<StatCellContent<Filter>>(((StatsTable)new Repository<HudProfile>().ListObjects[0].Popup.StatPages[0].Items[0].Content).Cells[0].Content);
            // Cells and items of the nested popup count too.
            Assert.Equal(3, hud.Popup.GetAllCells().Count);
            Assert.Equal(3, hud.Popup.GetAllStatPageItems().Count);
        }

        /// <summary>
        /// Writes five files of one entity kind straight into its data folder, named 0 to 4 with
        /// the kind's extension. Id 1 is marked base, id 2 belongs to another pack, ids 3 and 4 are
        /// plain, and a second id 4 goes into a "sub" subfolder. With these five files, LockConfig
        /// should pack exactly ids 3 and 4.
        /// </summary>
        private void SaveUserEntities<T>(Func<int, T> make) where T : MultiEntity
        {
            var items = new[] { make(1), make(2), make(3), make(4), make(4) };
            items[0].IsBase = true;
            items[1].PackId = "other";
            items[4].Name = "same id as the fourth";
            var dir = PathsProvider.GetAbsoluteDir<T>();
            for (var i = 0; i < items.Length; i++)
                new SaveLoadObjectProto().SaveObject(Path.Combine(dir, i == 4 ? "sub" : "", i + PathsProvider.GetExtension<T>()), items[i]);
        }

        [Fact]
        public void LockConfigPacksThePlainEntitiesOfEachKind()
        {
            // A 32-byte key holding 1..32 and a 16-byte IV holding 1..16 are set on the
            // ConfigPacks singleton before locking.
            ConfigPacks.I.Key = Enumerable.Range(1, 32).Select(x => (byte)x).ToArray();
            ConfigPacks.I.IV = Enumerable.Range(1, 16).Select(x => (byte)x).ToArray();
            SaveUserEntities(x => MakeFilter(x));
            SaveUserEntities(x => new HudProfile { Id = x, Name = "H" + x, Popup = MakePopup() });
            SaveUserEntities(x => new PopupProfile { Id = x, Name = "P" + x, Popup = MakePopup() });

            var result = LockConfigHelper.LockConfig(new LockConfigOptions
            {
                PackId = "pk1", PackName = "Pack", MaxBb = 50, MaxBuyIn = 1000,
                HideFiltersInEditor = true, HideAutoDescriptions = true, HideDisplayOptionsInHudEditor = true
            });

            // Base, locked and repeated Ids are left out.
            Assert.Equal(2, result.FiltersLocked);
            Assert.Equal(2, result.HudProfilesLocked);
            Assert.Equal(2, result.PopupProfilesLocked);

            // The pack folder is created in the current (work) directory and named
            // PackName[PackId].
            var pack = Path.Combine(root, "work", "Pack[pk1]");
            var filterFiles = Directory.GetFiles(pack + PathsProvider.GetRelativeDir<Filter>(), "*" + PathsProvider.GetExtensionLocked<Filter>());
            Assert.Equal(2, filterFiles.Length);
            // The locked filter file does not deserialize as plain protobuf. Decrypting with
            // PacksProvider's key and IV and then deserializing gives back the filter, stamped
            // with the pack id and name.
            var bytes = File.ReadAllBytes(filterFiles[0]);
            Assert.ThrowsAny<Exception>(() => ProtoHelper.Deserialize<Filter>(bytes));
            Assert.ThrowsAny<Exception>(() => SymmetricCryptHelper.Descrypt(bytes, new byte[32], new byte[16]));
            var filter = ProtoHelper.Deserialize<Filter>(SymmetricCryptHelper.Descrypt(bytes, PacksProvider.Key, PacksProvider.IV));
            Assert.Equal(new[] { "pk1", "Pack" }, new[] { filter.PackId, filter.PackName });
            // The MaxBb and MaxBuyIn options are written into the filter's hand options as the two
            // hidden-right entries.
            Assert.Equal(50, filter.HandOptions[HandOptionParameters.BBHiddenRight]);
            Assert.Equal(1000, filter.HandOptions[HandOptionParameters.BuyInHiddenRight]);
            Assert.True(filter.IsAutoDescriptionHidden && filter.IsHiddenInEditor);

            // Profiles are loaded through SaveLoadObjectProto.LoadObject, while the filters above
            // were decrypted by hand.
            var huds = Directory.GetFiles(pack + PathsProvider.GetRelativeDir<HudProfile>()).Select(x => new SaveLoadObjectProto().LoadObject<HudProfile>(x)).ToList();
            var popups = Directory.GetFiles(pack + PathsProvider.GetRelativeDir<PopupProfile>()).Select(x => new SaveLoadObjectProto().LoadObject<PopupProfile>(x)).ToList();
            // Id 1 (base) and id 2 (other pack) are dropped, and the repeated id 4 is packed only
            // once, which leaves {3, 4}.
            Assert.Equal(new[] { 3, 4 }, huds.Select(x => x.Id).OrderBy(x => x));
            // HideHudsPopupsInEditor is off in this first run, so profiles stay visible in the
            // editor. Every cell and page item, including those in the nested popup, gets its
            // display options hidden.
            foreach (var profile in huds.Cast<IHasPopup>().Concat(popups))
            {
                Assert.Equal("pk1", ((MultiEntity)profile).PackId);
                Assert.False(((MultiEntity)profile).IsHiddenInEditor);
                Assert.All(profile.Popup.GetAllCells(), x => Assert.True(x.IsDisplayOptionsHidden));
                Assert.All(profile.Popup.GetAllStatPageItems(), x => Assert.True(x.IsDisplayOptionsHidden));
            }

            // Hiding whole profiles takes precedence over hiding display options; a new run
            // replaces the earlier pack.
            LockConfigHelper.LockConfig(new LockConfigOptions { PackId = "pk1", PackName = "Pack", HideHudsPopupsInEditor = true, HideDisplayOptionsInHudEditor = true });
            var hud = new SaveLoadObjectProto().LoadObject<HudProfile>(Directory.GetFiles(pack + PathsProvider.GetRelativeDir<HudProfile>())[0]);
            Assert.True(hud.IsHiddenInEditor);
            Assert.All(hud.Popup.GetAllCells(), x => Assert.False(x.IsDisplayOptionsHidden));
            // The path from the first run is read again, so the second run wrote its filter to the
            // same file. That run gave no MaxBb, so no BBHiddenRight entry remains.
            filter = ProtoHelper.Deserialize<Filter>(SymmetricCryptHelper.Descrypt(File.ReadAllBytes(filterFiles[0]), PacksProvider.Key, PacksProvider.IV));
            Assert.False(filter.HandOptions.ContainsKey(HandOptionParameters.BBHiddenRight));
        }

        [Fact]
        public void SettingSavedIsReadBack()
        {
            // Values equal to the type's default must survive over non-default initial values.
            new ConfigHudGeneral { EnableHudScaling = false, HudAreaGapX = 0, IsHudLocked = true }.Save();

            // A fresh object loads from the settings folder under SingleFileObject.Directory.
            var config = new ConfigHudGeneral().Load();
            Assert.False(config.EnableHudScaling);
            Assert.Equal(0, config.HudAreaGapX);
            // HudAreaGapY was not set on the saved object and comes back as 50.
            Assert.Equal(50, config.HudAreaGapY);
            Assert.True(config.IsHudLocked);
        }

        [Fact]
        public void LockConfigMainRefusesAMissingPackNameOrKeyBeforeMakingAnything()
        {
            // A first run: no key saved.
            ConfigPacks.I.Key = null;
            ConfigPacks.I.IV = null;
            // A 16-byte IV in base64, for the case where only the key has the wrong length.
            var iv = Convert.ToBase64String(new byte[16]);
            // A pack id with no pack name is refused.
            Assert.NotEqual(0, LockConfig.Program.Main(new[] { "pk1" }));
            // --max-bb with no value after it is refused.
            Assert.NotEqual(0, LockConfig.Program.Main(new[] { "pk1", "Pack", "--max-bb" }));
            // Exit code 2 covers three cases: no key given with none saved, a key with no IV, and
            // a 5-byte key.
            Assert.Equal(2, LockConfig.Program.Main(new[] { "pk1", "Pack" }));
            Assert.Equal(2, LockConfig.Program.Main(new[] { "pk1", "Pack", "--key", Convert.ToBase64String(new byte[32]) }));
            Assert.Equal(2, LockConfig.Program.Main(new[] { "pk1", "Pack", "--key", Convert.ToBase64String(new byte[5]), "--iv", iv }));
            // Nothing is written to the work folder and no ConfigPacks file is saved, so every
            // check runs before the tool creates anything.
            Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(root, "work")));
            Assert.False(File.Exists(ConfigPacks.FilePath));
        }

        [Fact]
        public void LockConfigMainPacksADataFolderWithFiltersOnly()
        {
            // Only a filter is stored, so there are no HUD or popup folders to pack.
            new SaveLoadObjectProto().SaveObject(Path.Combine(PathsProvider.GetAbsoluteDir<Filter>(), "1" + PathsProvider.GetExtension<Filter>()), MakeFilter(1));
            var key = Enumerable.Range(1, 32).Select(x => (byte)x).ToArray();

            Assert.Equal(0, LockConfig.Program.Main(new[] { "pk1", "Pack", "--key", Convert.ToBase64String(key), "--iv", Convert.ToBase64String(new byte[16]) }));
            Assert.Single(Directory.GetFiles(Path.Combine(root, "work", "Pack[pk1]") + PathsProvider.GetRelativeDir<Filter>()));
            // A key passed on the command line is saved to the ConfigPacks file, which a fresh
            // Load reads back.
            Assert.Equal(key, new ConfigPacks().Load().Key);
        }
    }
}
