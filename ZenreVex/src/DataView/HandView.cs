/*
 * Lays a hand out as a StackPanel of text rows. The rows are the optional filter group line, the
 * room, game number and blinds line, one line per player with known cards, and one line per
 * street. Colours and font sizes come from a ConfigHandView. ActionRun makes the hero's runs stand
 * out, CardRun colours cards by suit, and Amount formats every pot and bet size. The showCards
 * flag only hides card runs; the action text stays.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A hand drawn as text in the hand view settings (ConfigHandView): the filter group it was
    /// noted for, the table line, the known hole cards, and each street's board and actions, one
    /// row per street. Notes keep hands as these views; Hand is the hand shown.
    /// </summary>
    public class HandView : UserControl
    {
        public Hand Hand { get; private set; }

        private readonly string heroName;
        private readonly FilterGroup filterGroup;
        private readonly ConfigHandView config;

        /// <param name="isInNote">In a note the view has no background of its own.</param>
        /// <param name="showCards">Shows hole cards and board cards.</param>
        public HandView(Hand hand, string heroName, FilterGroup filterGroup = null, ConfigHandView config = null,
            bool isInNote = false, bool showCards = true)
        {
            Hand = hand;
            this.heroName = heroName;
            this.filterGroup = filterGroup;
            // A null config falls back to ConfigHandView.I. Everything after this line reads the
            // field, not the parameter.
            this.config = config ?? ConfigHandView.I;

            if (!isInNote)
                Background = this.config.BackgroundColor.ToBrush();

            var rows = new StackPanel { Margin = new Thickness(2) };
            if (filterGroup != null)
                rows.Children.Add(Row(new Run(filterGroup.Abbreviation).WithFontOptions(Font(this.config.GroupColor, this.config.GroupFontSize))));
            // InvariantCulture keeps a dot as the decimal separator, so blinds of 0.5 and 1 show
            // as "0.5/1".
            rows.Children.Add(Row(new Run(string.Format(CultureInfo.InvariantCulture, "{0} #{1} {2}/{3}", hand.Room, hand.GameNumber, hand.SBAmount, hand.BBAmount))
                .WithFontOptions(Font(this.config.InfoColor, this.config.InfoFontSize))));

            if (showCards)
            {
                foreach (var player in hand.Players.Where(x => x.IsCardsKnown))
                {
                    // The name is built with ActionRun, so the hero's cards line gets the hero
                    // font size and bold like his actions.
                    var inlines = new List<Inline> { ActionRun(player.Position + " " + player.Nickname + ": ", player.Nickname) };
                    inlines.AddRange(player.PocketCards.Cards.Select(CardRun));
                    rows.Children.Add(Row(inlines.ToArray()));
                }
            }

            // A null StreetDatas is treated as a hand with no streets.
            foreach (var streetData in hand.StreetDatas ?? new List<StreetData>())
            {
                var inlines = new List<Inline> { new Run(streetData.Street + " ").WithFontOptions(Font(this.config.InfoColor, this.config.InfoFontSize)) };
                if (showCards)
                    inlines.AddRange(streetData.BoardCards.Select(CardRun));
                // When amounts are hidden, Amount returns null and the pot shows as empty
                // parentheses.
                inlines.Add(new Run(" (" + Amount(streetData.InitialPot) + ") ").WithFontOptions(Font(this.config.PotColor, this.config.PotFontSize)));
                foreach (var action in streetData.Actions)
                    inlines.Add(ActionRun(action.Position + " " + action.ShortAbbr + (action.Amount > 0 ? " " + Amount(action.Amount) : null) + "  ", action.Nickname));
                rows.Children.Add(Row(inlines.ToArray()));
            }

            Content = rows;
        }

        private static TextBlock Row(params Inline[] inlines)
        {
            return new TextBlock().WithInlines(inlines);
        }

        private static FontOptions Font(string color, double size)
        {
            return new FontOptions { Foreground = color, FontSize = size };
        }

        private Run ActionRun(string text, string nickname)
        {
            // The hero is matched by exact, case-sensitive nickname equality.
            var isHero = nickname == heroName;
            // Action text is always black; only the size and the weight differ for the hero.
            var run = new Run(text).WithFontOptions(Font("#FF000000", isHero ? config.HerosActionFontSize : config.ActionFontSize));
            if (isHero && config.IsHerosActionBold)
                run.FontWeight = FontWeights.Bold;
            return run;
        }

        private Run CardRun(Card card)
        {
            string color;
            switch (card.Suit)
            {
                case Suits.Hearts: color = config.HeartsColor; break;
                case Suits.Spades: color = config.SpadesColor; break;
                case Suits.Diamonds: color = config.DiamondsColor; break;
                // Clubs and any other suit value take ClubsColor.
                default: color = config.ClubsColor; break;
            }
            return new Run(card + " ").WithFontOptions(Font(color, config.ActionFontSize));
        }

        /// <summary>
        /// In big blinds, in money, or not at all, as the settings say.
        /// </summary>
        private string Amount(double amount)
        {
            if (config.ToNotShowAmount)
                return null;
            // In big blinds, an amount of 3 with a big blind of 2 gives "1.5bb". A big blind of 0
            // falls through to money, which avoids dividing by zero. In money, 12.5 shows as
            // "12.5" and 4 shows as "4".
            if (config.AmountInBB && Hand.BBAmount > 0)
                return (amount / Hand.BBAmount).ToString("0.#", CultureInfo.InvariantCulture) + "bb";
            return amount.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
