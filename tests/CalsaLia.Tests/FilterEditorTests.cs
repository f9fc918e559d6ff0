using System;
using System.IO;
using System.Linq;
using Common;
using KellermanSoftware.CompareNetObjects;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.FilterEditor;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// The filter editor's view models and the entity editors registered by CommonModule, saving
    /// through the model store; and the saved filter deciding whether a processed hand hits it.
    /// </summary>
    [Collection("ModelStore")]
    public class FilterEditorTests : IDisposable
    {
        private readonly string root = Path.Combine(Path.GetTempPath(), "calsalia-filter-" + Guid.NewGuid().ToString("N"));

        public FilterEditorTests()
        {
            PathsProvider.DataDirectory = Path.Combine(root, "data");
            ModelModule.LoadProtoMetadata();
            Workflow.RegisterInstance(new Repository<Filter>());
            Workflow.RegisterInstance(new Repository<Badge>());
            Workflow.RegisterInstance(new Repository<ExpressionStat>());
            new CommonModule().Initialize();
        }

        public void Dispose()
        {
            if (Directory.Exists(root))
                Directory.Delete(root, true);
        }

        private static Hand ParseAndProcess(string file)
        {
            var hand = HandsFromFilesProvider.GetHandsFromFile(Path.Combine(AppContext.BaseDirectory, "Data", "Hands", file)).Single();
            hand.Process(null);
            return hand;
        }

        /// <summary>
        /// Stands for the user in the entity dialog: edits the view model and confirms or cancels.
        /// </summary>
        private class UserDialog : IMultiEntityDialogService
        {
            public Action<object> Edit = x => { };
            public bool Confirm = true;

            public bool ShowDialog(object viewModel)
            {
                Edit(viewModel);
                return Confirm;
            }
        }

        [Fact]
        public void FilterBuiltInTheEditorIsSavedLoadedAndHitsTheHandsThatFit()
        {
            // A preflop raise by the player facing one raiser, at an effective stack of 50 to 150 BB.
            // Rows and actions are added, selected and removed through the window's commands.
            var editor = new FilterViewModel(new Filter());
            editor.Name = "3bet";
            var tab = editor.ActionsTab;
            var preflop = tab.PreflopOptions;
            for (int i = 0; i < 3; i++)
                tab.AddActionRowCommand.Execute(preflop);
            foreach (var row in preflop.ActionRows)
                tab.AddActionCommand.Execute(row);
            tab.AddActionCommand.Execute(preflop.ActionRows[1]);
            Assert.False(tab.IsDefault);
            var villainsRaise = preflop.ActionRows[0].Actions.Single();
            villainsRaise.FilterActionType = FilterActionTypes.Raise;
            tab.SelectCommand.Execute(preflop.ActionRows[1].Actions[0]);
            var playersRaise = tab.SelectedAction;
            Assert.Same(preflop.ActionRows[1], tab.SelectedActionRow);
            tab.RemoveActionCommand.Execute(preflop.ActionRows[1].Actions[1]);
            tab.SelectCommand.Execute(preflop.ActionRows[2].Actions[0]);
            tab.RemoveActionRowCommand.Execute(preflop.ActionRows[2]);
            Assert.Null(tab.SelectedAction);
            playersRaise.FilterActionType = FilterActionTypes.Raise;
            playersRaise.IsHerosAction = true;
            // A street's line is kept in the filter even while its actions have no parameters.
            var unbounded = editor.GetModel(new Filter());
            Assert.True(unbounded.Streets.Single().Actions.All(x => x.Pars.Count == 0));
            playersRaise.EffStacksizeRange.Left = 50;
            playersRaise.EffStacksizeRange.Right = 150;
            Assert.False(playersRaise.IsDefault);

            var saved = MultyEntityExtensions.SaveEntity(editor.GetModel());
            var loaded = new Repository<Filter>().ListObjects.Single();
            Assert.True(new CompareLogic().Compare(saved, loaded).AreEqual);
            Assert.Same(saved, Workflow.Get<ISearchEntityService<Filter>>().Search("3B").Single());
            var streets = loaded.Streets.Single();
            Assert.Equal(Streets.Preflop, streets.Street);
            Assert.Equal(new[] { 0, 1 }, streets.Actions.Select(x => x.Row));
            Assert.Equal(50, streets.Actions[1].Pars[ActionParameters.EffStacksizeInBBLeft]);
            Assert.Equal(150, streets.Actions[1].Pars[ActionParameters.EffStacksizeInBBRight]);

            // Loaded back into the editor, the action gives the same parameters into another model.
            var reloaded = new FilterViewModel(loaded).ActionsTab.PreflopOptions.ActionRows[1].Actions.Single();
            Assert.Equal(ActionTypes.Raise, reloaded.GetModel(new ActionInFilter()).Type);
            Assert.Equal(streets.Actions[1].Pars, reloaded.GetModel(new ActionInFilter()).Pars);

            var threeBet = ParseAndProcess("stars_cash_3bet.txt");
            Assert.True(loaded.Hits(threeBet, "Hero"));
            Assert.False(loaded.Reaches(threeBet, "Alice", out _));
            Assert.False(loaded.Hits(ParseAndProcess("stars_cash.txt"), "Hero"));
            // A limp before the raise is passed over.
            Assert.True(loaded.Hits(ParseAndProcess("party_cash_2010.txt"), "Hero"));

            // Out of the effective stack range the 3-bet is no opportunity; out of a size range (the player's choice) it is.
            streets.Actions[1].Pars[ActionParameters.EffStacksizeInBBLeft] = 120;
            Assert.False(loaded.Reaches(threeBet, "Hero", out _));
            streets.Actions[1].Pars[ActionParameters.EffStacksizeInBBLeft] = 50;
            streets.Actions[1].Pars[ActionParameters.AmountInBBLeft] = 20;
            Assert.False(loaded.Hits(threeBet, "Hero"));
            Assert.True(loaded.Reaches(threeBet, "Hero", out _));

            // A bound on the pot before the action is saved too.
            reloaded.PotBeforeActionRange.Left = 2;
            Assert.Equal(2, reloaded.GetModel(new ActionInFilter()).Pars[ActionParameters.PotBeforeActionLeft]);
        }

        [Fact]
        public void BadgeAndExpressionStatAreMadeAndEditedThroughTheirEditors()
        {
            var dialog = new UserDialog();
            Workflow.RegisterInstance<IMultiEntityDialogService>(dialog);

            dialog.Edit = x => { ((BadgeViewModel)x).Name = "Fish"; ((BadgeViewModel)x).Expression.Value = "[VPIP] > 40"; };
            var badge = Workflow.Get<IMultiEntityEditorService<Badge>>().Edit(null);
            Assert.Equal(1, badge.Id);
            Assert.Equal("Fish", new Repository<Badge>().ListObjects.Single().Name);

            dialog.Edit = x => { ((ExpressionStatViewModel)x).Name = "WTSD-WSD"; ((ExpressionStatViewModel)x).Expression.Value = "[VPIP] - 10"; };
            var stat = Workflow.Get<IMultiEntityEditorService<ExpressionStat>>().Edit(null);
            dialog.Edit = x => ((ExpressionStatViewModel)x).Description = "edited";
            var edited = Workflow.Get<IMultiEntityEditorService<ExpressionStat>>().Edit(stat);
            Assert.Equal(stat.Id, edited.Id);
            Assert.Null(stat.Description);
            Assert.Equal("edited", new Repository<ExpressionStat>().ListObjects.Single().Description);

            // What the editors set is kept: the cells show the stat's own value and the badge by its condition
            // (stats are filters by name, in percent).
            var vpip = new Filter { Id = stat.Id, Name = "VPIP" };
            Workflow.Get<Repository<Filter>>().ListObjects.Add(vpip);
            var data = new GameTypeStatData { FilterStatDatas = { [stat.Id] = new StatData { Cases = 1, Opportunities = 2 } } };
            var expression = new Repository<ExpressionStat>().ListObjects.Single().Expression;
            Assert.Equal(40, expression.GetValue(data, _ => false));
            Assert.True(new Repository<Badge>().ListObjects.Single().Hits(data, _ => false));
            // A locked filter's value passes only with its pack, as its own cell's does.
            vpip.PackId = "pk1";
            Assert.True(double.IsNaN(expression.GetValue(data, _ => false)));
            Assert.Equal(40, expression.GetValue(data, x => x == "pk1"));

            // Cancelled: nothing is saved.
            dialog.Confirm = false;
            dialog.Edit = x => ((BadgeViewModel)x).Name = "Reg";
            Assert.Null(Workflow.Get<IMultiEntityEditorService<Badge>>().Edit(badge));
            Assert.Equal("Fish", new Repository<Badge>().ListObjects.Single().Name);
        }
    }
}
