/*
 * Exercises the HUD and popup editor's view models on a temp model store: display conditions and
 * popup profiles saved and loaded back, notes containers, border templates, undo/redo of
 * templatable values, and mass cloning of filter cells. Entities are saved through
 * MultyEntityExtensions and read back through new Repository instances, so each check goes through
 * storage. AssertSame compares object graphs field by field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using KellermanSoftware.CompareNetObjects;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;
using Xunit;
using Range = ZenreVex.Common.Range;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The HUD/popup editor's view models that run without WPF: display conditions, templates,
    /// undo/redo and mass clone. (The page, item, table and cell view models hold WPF values - Rect,
    /// Thickness - in their fields, so they do not load here.)
    /// </summary>
    [Collection("ModelStore")]
    public class EditorTests : TempStoreTest
    {
        public EditorTests()
        {
            // Repositories the view models look up in Workflow.
            Workflow.RegisterInstance(new Repository<Filter>());
            Workflow.RegisterInstance(new Repository<PopupProfile>());
            Workflow.RegisterInstance(new Repository<Template<BorderOptions>>());
        }

        private static void AssertSame(object expected, object actual)
        {
            // Compares private fields too, skips the listed members, and reports up to 10
            // differences in the failure message.
            var compare = new CompareLogic(new ComparisonConfig { MembersToIgnore = new List<string> { "PathDirectory", "VerticalAlignment", "HorizontalAlignment", "_items", "_version" }, ComparePrivateFields = true, MaxDifferences = 10 });
            var result = compare.Compare(expected, actual);
            Assert.True(result.AreEqual, result.DifferencesString);
        }

        [Fact]
        public void DisplayConditionsSetInTheEditorAreSavedAndLoadBackEqual()
        {
            // Saved first so the filter has the id the display options refer to.
            var filter = MultyEntityExtensions.SaveEntity(new Filter { Name = "3bet" });
            var vm = new DisplayOptionsViewModel(new DisplayOptions());
            var changes = 0;
            vm.Changed += () => changes++;
            vm.ShowOnRiver = false;
            vm.IsReg = true;
            vm.BigBlindRange.Left = 0.5;
            vm.HerosStacksizeRange.Right = 40;
            vm.PlayersPositions.Positions = Positions.BTN | Positions.CO;
            vm.IncludingFilters.Add(filter);
            // At least three of the edits above raised Changed.
            Assert.True(changes >= 3);

            var options = vm.GetModel(new DisplayOptions());
            Assert.False(options.IsDefault());
            Assert.Equal(new List<int> { filter.Id }, options.FiltersToHit);
            // Heroes' stack size is in big blinds unless the options say M.
            Assert.Equal(new Range(0, 40), options.HerosInitialStacksizeInBBRange);
            // A view model left untouched gives default options.
            Assert.True(new DisplayOptionsViewModel(new DisplayOptions()).GetModel(new DisplayOptions()).IsDefault());
            // The description names a flag that has no text of its own by the flag.
            Assert.Contains("IsReg", options.GetInitialDescriptionStrokes(options.GetAllProperties()));

            // Saved on an item and a cell of a popup profile, loaded back, and opened again in the
            // editor, the options come back unchanged.
            var table = new StatsTable();
            table.Cells.Add(new StatsTableCell { Content = new StatCellContent<Filter>(filter), DisplayOptions = options });
            var popup = new Popup();
            // The item gets its own copy of the options, and the cell above keeps the original.
            popup.StatPages.Add(new StatPage { Title = "Main", Items = { new StatPageItem { Bounds = new IntRect(2, 2, 100, 40), Content = table, DisplayOptions = options.CloneByProto() } } });
            var profile = MultyEntityExtensions.SaveEntity(new PopupProfile { Name = "P", Popup = popup });

            var loaded = new Repository<PopupProfile>().ListObjects.Single();
            AssertSame(profile, loaded);
            // Loading the stored options into a view model and taking its model again must give
            // the same options.
            AssertSame(options, new DisplayOptionsViewModel(loaded.Popup.StatPages[0].Items[0].DisplayOptions).GetModel(new DisplayOptions()));
        }

        [Fact]
        public void NotesContainerSavedFromTheEditorReopensAndOffersItsNoteGroupForQuickNotes()
        {
            // The page's AddNotesContainer puts a new NotesContainer into a page item, whose content
            // view model EditorFactory makes as here (EditorFactory and the page and item view models
            // load WPF types, so they do not run here); the properties panel sets the title.
            var content = new NotesContainerViewModel(new NotesContainer { NoteGroupTitle = "Notes" }, new UndoRedoManager(), null);
            content.NoteGroupTitle = "Preflop reads";
            var popup = new Popup();
            // The view model's model is stored as the item's content.
            popup.StatPages.Add(new StatPage { Title = "Main", Items = { new StatPageItem { Bounds = new IntRect(2, 2, 200, 100), Content = (ProtoObject)content.GetModelBase() } } });
            MultyEntityExtensions.SaveEntity(new PopupProfile { Name = "P", Popup = popup });

            // Reopened in the editor, the stored container has its title, and its id (the note group's)
            // stays.
            var stored = (NotesContainer)new Repository<PopupProfile>().ListObjects.Single().Popup.StatPages[0].Items[0].Content;
            var reopened = new NotesContainerViewModel(stored, new UndoRedoManager(), null);
            Assert.Equal("Preflop reads", reopened.NoteGroupTitle);
            // The container keeps its id across saving and reopening.
            Assert.Equal(content.Model.Id, reopened.GetModel().Id);

            // The note groups offered for a player come from the notes container in the saved
            // profile, here exactly one.
            var markerAndNote = new PlayerMarkerNoteViewModel(new NicknameRoom("Bex47", Rooms.PokerStars), null, null) { QuickNoteText = "limps a lot" };
            Assert.Equal("Preflop reads", Assert.Single(markerAndNote.NoteGroups).Key);
            Assert.True(markerAndNote.AddQuickNoteCommand.CanExecute(null));
        }

        /// <summary>
        /// Records the last custom value and the last template the dialog applied.
        /// </summary>
        private class BorderObserver : ITemplatedEntityDialogObserver<BorderOptions>
        {
            public BorderOptions Custom;
            public Template<BorderOptions> Template;

            public void OnApplyCustomEntityExecute(BorderOptions customValue) => Custom = customValue;

            public void OnApplyTemplateExecute(Template<BorderOptions> template) => Template = template;
        }

        [Fact]
        public void BorderTemplateIsSavedAppliedAndDeleted()
        {
            var observer = new BorderObserver();
            var dialog = new TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel>(observer, x => new BorderOptionsViewModel(x));
            dialog.SetSelectedCustomEntity(new BorderOptions { BorderType = BorderTypes.Outer, EdgeValue = 2, Color = "#FF0000FF" });

            // Editing the custom border applies it at once.
            dialog.CustomEntity.EdgeValue = 3;
            // Each edit of the custom border is passed to the observer at once.
            Assert.Equal(3, observer.Custom.EdgeValue);

            dialog.SaveToTemplatesCommand.Execute(null);
            // Saving adds exactly one template to storage, with the edited value.
            var stored = new Repository<Template<BorderOptions>>().ListObjects.Single();
            Assert.Equal(3, stored.Value.EdgeValue);

            // Clicking the template applies it through the observer.
            dialog.OnMouseClickOnItem(dialog.Templates.Items[0]);
            Assert.Equal(stored.Id, observer.Template.Id);
            Assert.Equal(BorderTypes.Outer, observer.Template.Value.BorderType);

            // Deleting removes the template from the list and from storage.
            dialog.DeleteTemplateCommand.Execute(dialog.Templates.Items[0]);
            Assert.Empty(dialog.Templates.Items);
            Assert.Empty(new Repository<Template<BorderOptions>>().ListObjects);
        }

        [Fact]
        public void UndoThenRedoRestoresEachState()
        {
            var manager = new UndoRedoManager();
            var background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(
                new Templatable<CellBackground>(new CellBackground { Color = "#FF000000" }), x => new CellBackgroundViewModel(x), manager);
            var template = new Template<CellBackground>(new CellBackground { Color = "#FF00FF00" }) { Id = 5 };
            // State text is the template id and then the custom colour, e.g. "0#FF000000" with no
            // template; "5#FF00FF00" shows template 5, whose value becomes the custom value.
            Func<string> state = () => $"{background.TemplateId}{background.Custom?.Color}";

            background.SetValuesUndoable(new CellBackground { Color = "#FFFF0000" }, null);
            // Two edits in one transaction are one step.
            using (new UndoTransaction(manager, "two edits"))
            {
                background.SetValuesUndoable(new CellBackground { Color = "#FF0000FF" }, null);
                background.SetValuesUndoable(null, template);
            }
            // The transaction's two edits leave one state in the history, so two undos go back to
            // the start.
            var states = new[] { "0#FF000000", "0#FFFF0000", "5#FF00FF00" };
            Assert.Equal(states[2], state());

            manager.Undo();
            Assert.Equal(states[1], state());
            manager.Undo();
            Assert.Equal(states[0], state());
            Assert.False(manager.HasUndoOperations);

            manager.Redo();
            Assert.Equal(states[1], state());
            manager.Redo();
            Assert.Equal(states[2], state());
            Assert.False(manager.HasRedoOperations);

            // A new edit after an undo drops the redo history.
            manager.Undo();
            // An edit after an undo makes a new branch; the undone state can no longer be redone.
            background.SetValuesUndoable(new CellBackground { Color = "#FFFFFFFF" }, null);
            Assert.False(manager.HasRedoOperations);
            Assert.Equal("0#FFFFFFFF", state());
        }

        [Fact]
        public void MassCloneClonesEachFilterOnceWithTheNewParameters()
        {
            // A preflop raise filter with AmountInBBLeft 2, saved so cells can refer to it by id.
            var filter = new Filter { Name = "Open" };
            var flop = new StreetFilterOptions { Street = Streets.Preflop };
            var raise = new ActionInFilter { Type = ActionTypes.Raise };
            raise.Pars.Add(ActionParameters.AmountInBBLeft, 2);
            flop.Actions.Add(raise);
            filter.Streets.Add(flop);
            MultyEntityExtensions.SaveEntity(filter);
            // Two cells share the same filter; the third holds text, not a filter.
            var cells = new List<StatsTableCell>
            {
                new StatsTableCell { Column = 0, Content = new StatCellContent<Filter>(filter) },
                new StatsTableCell { Column = 1, Content = new StatCellContent<Filter>(filter) },
                new StatsTableCell { Column = 2, Content = new TextCellContent("vpip") },
            };
            var result = new MassCloneDialogResult { CloneByParameters = true, ApplyDisplayConditions = true, NameSuffix = " 3bb",
                DisplayOptions = new DisplayOptions { IsFish = true } };
            result.Parameters[ActionParameters.AmountInBBLeft] = 3;

            var clones = new MassCloneHelper().CloneCells(cells, result, false);

            // Both filter cells point to the same clone, so there is one distinct id.
            var ids = clones.Take(2).Select(x => ((StatCellContent<Filter>)x.Content).EntityId).Distinct().ToList();
            var clone = Assert.Single(ids).GetFilter();
            Assert.NotEqual(filter.Id, clone.Id);
            Assert.Equal("Open 3bb", clone.Name);
            // The clone has the new parameter value, while the stored original keeps 2.
            Assert.Equal(3, clone.Streets[0].Actions[0].Pars[ActionParameters.AmountInBBLeft]);
            Assert.Equal(2, filter.Id.GetFilter().Streets[0].Actions[0].Pars[ActionParameters.AmountInBBLeft]);
            Assert.True(clones[0].DisplayOptions.IsFish);
            // The text cell is copied without the display conditions applied to filter cells.
            Assert.Null(clones[2].DisplayOptions);
        }
    }
}
