/*
 * Shows one filter-based statistic as a text cell in a stats table or HUD, with optional
 * opportunity counts, a value against the hero, colour ranges and hover or click popups. Update
 * turns the cell settings, the stat data and the view context into display state. The constructor
 * calls Update first, and GetRootView builds the TextBlock from that state through UpdateRootView.
 * OnFilterDataChanged and OnColoraDependancyFilterDataChanged recompute the state later and set
 * RequiresUpdate so the view is redrawn.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Hud;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class FilterCellContentViewLogical : FrameworkElementLogical
	{
		/// <summary>
		/// Hold the cell's row, column, rowSpan and columnSpan, and are passed unchanged to the
		/// note marker controller.
		/// </summary>
		private readonly int starsColor_r_b, starsColor_r_g, starsColor_r_r, starsColor_r_a;

		private readonly Filter filter;

		public FontOptions Font, VsHeroFont;

		public string StatValueString;
		public bool ShowOpportunities;
		public int Opportunities;
		public FontOptions OpportunitiesFontOptions;


		public bool ShowVsHeroStatValue, SubstituteByVsHero, ShowVsHeroOpportunities;
		public string StatValueStringVsHero;
		public int OpportunitiesVsHero;

		private StatCellContent statCellContent;
		private StatisticsViewData originalData;
		private StatisticsViewContext statContext;

		private double Opacity;

		private double lessThenOppsOpacity;
		private bool isCandidate;

		/// <summary>
		/// A stat cell at row and column of its stats table, spanning rowSpan and columnSpan (the
		/// note marker takes the same cell).
		/// </summary>
		public FilterCellContentViewLogical(StatCellContent statCellContent, StatisticsViewData data,
			StatisticsViewContext context, int row, int column, int rowSpan, int columnSpan)
		{
			filter = statCellContent.EntityId.GetFilter();
			starsColor_r_b = row;
			starsColor_r_g = column;
			starsColor_r_r = rowSpan;
			starsColor_r_a = columnSpan;
			Update(statCellContent, data, context);
		}

		/// <summary>
		/// Recolours both fonts from the value of the stat named by ColorRangesDependancyId, and
		/// leaves every other part of the display state alone.
		/// </summary>
		public void OnColoraDependancyFilterDataChanged()
		{
			var clr = ColorRangesHelper.GetColor(statCellContent.ColorRanges,
				originalData.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)
				            ?.StatValueDouble());
			// The && binds before the ||, so this returns when no range matched or when both fonts
			// already have that colour. If VsHeroFont is null, only the no-match case returns.
			if (clr == null || clr == Font.Foreground && clr == VsHeroFont?.Foreground) return;

			Font.Foreground = clr;
			if (VsHeroFont != null)
			{
				VsHeroFont.Foreground = clr;
			}

			RequiresUpdate = true;
		}

		public void OnFilterDataChanged()
		{
			// Reuses the stored data when it already holds StatData. Otherwise it clones the data
			// and attaches the stat looked up by this cell's EntityId, so the rebuild has the same
			// input as the default popup.
			Update(statCellContent, originalData.StatData != null
				? originalData
				: originalData.Clone().WithStatData(originalData.GameTypeStatData.GetStatData(statCellContent.EntityId)), statContext);

			RequiresUpdate = true;
		}

		public void Update(StatCellContent statCellContent, StatisticsViewData data,
			StatisticsViewContext context)
		{
			this.statCellContent = statCellContent;
			this.originalData = data;
			this.statContext = context;

			// Both fonts are cloned so that colour changes here never touch the shared cell
			// settings or FontOptions.Default. The hero font differs only by its underline.
			Font = (statCellContent.FontOptions ?? FontOptions.Default).Clone();
			VsHeroFont = Font.Clone();
			VsHeroFont.IsUnderlined = true;

			VerticalAlignment = statCellContent.VerticalAlignment;
			HorizontalAlignment = statCellContent.HorizontalAlignment;

			// When restrictions apply, filters that depend on the board or on hole cards become
			// candidates. Candidates show no data and get no default popup.
			isCandidate = statContext.IsRestrictionsApllied && filter != null &&
			              (filter.DependsOnBoard() || filter.DependsOnHoleCardsPs());
			// A locked filter without its pack is shown, and coloured, as a cell with no data.
			var newStatData = isCandidate || filter != null && filter.IsLocked && !context.IsPackPurchased(filter.PackId)
				? null
				: data.GameTypeStatData?.GetStatData(statCellContent.EntityId);

			if (newStatData != null && filter != null)
			{
				// Small samples are dimmed. For example, if the threshold is 10, a stat with 7
				// opportunities uses StatOpacityInCaseOfSmallSample, while one with 10 uses full
				// opacity.
				if (newStatData.Opportunities < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
				{
					Opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
				}
				else
				{
					Opacity = 1.0;
				}

				var statValue = StatValueHelper.GetStatValue(newStatData.Cases, newStatData.Opportunities);
				{
					StatValueString = statValue.ValueString;
					Opportunities = statValue.Opps;
					// Opportunities appear only up to MaxOppsToShowOpps. In a HUD they also need
					// the HUD setting, while outside a HUD that setting is ignored.
					ShowOpportunities = statValue.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps &&
					                    (!context.IsHud || ConfigHudDataView.I.ShowOpportunities);
					OpportunitiesFontOptions = new FontOptions
					{
						FontSize = ConfigDataViewGeneral.I.OppsFontSize,
						Foreground = ConfigDataViewGeneral.I.OppsForegroundBrush
					};
				}

				var vsHeroStatValue = StatValueHelper.GetStatValue(newStatData.VsHeroCases, newStatData.VsHeroOpps);
				{
					// The hero value needs a computed value, a cell that allows it, the
					// auto-vs-hero switch for HUD or popup, and at least the minimum opportunities
					// for that context.
					ShowVsHeroStatValue = vsHeroStatValue.Value.HasValue && !statCellContent.DoNotShowVsHeroStatInScopes &&
					                      (context.IsHud
						                      ? ConfigHudDataView.I.ShowAutoVsHero
						                      : ConfigPopupDataView.I.ShowAutoVsHero) &&
					                      vsHeroStatValue.Opps >=
					                      (context.IsHud
						                      ? ConfigHudDataView.I.MinOppsToShowAutoVsHero
						                      : ConfigPopupDataView.I.MinOppsToShowAutoVsHero);

					OpportunitiesVsHero = vsHeroStatValue.Opps;
				}

				// The hero value is dimmed by its own opportunity count, with the same threshold
				// as the main value.
				if (OpportunitiesVsHero < ConfigDataViewGeneral.I.MaxOppsToEnableStatOpacity)
				{
					lessThenOppsOpacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
				}
				else
				{
					lessThenOppsOpacity = 1.0;
				}

				// Substitution uses a separate minimum of opportunities and is never done in hero
				// statistics mode. When it is on, UpdateRootView shows only the hero value.
				SubstituteByVsHero =
					!statContext.IsHerosStatisticsMode &&
					vsHeroStatValue.Value.HasValue && !statCellContent.DoNotSubstituteByVsHeroStat &&
					(context.IsHud ? ConfigHudDataView.I.ShowAutoVsHero : ConfigPopupDataView.I.ShowAutoVsHero) &&
					vsHeroStatValue.Opps >=
					(context.IsHud
						? ConfigHudDataView.I.MinOppsToSubstituteByAutoVsHero
						: ConfigPopupDataView.I.MinOppsToSubstituteByAutoVsHero);

				ShowVsHeroOpportunities =
					vsHeroStatValue.Opps <= ConfigDataViewGeneral.I.MaxOppsToShowOpps &&
					(!context.IsHud || ConfigHudDataView.I.ShowOpportunities);

				StatValueStringVsHero = vsHeroStatValue.ValueString;
			}
			else
			{
				// Missing, candidate or locked-without-pack data shows "--", dimmed, with every
				// extra part turned off. The hero fields keep their earlier values but are not
				// displayed.
				StatValueString = "--";
				Opacity = ConfigDataViewGeneral.I.StatOpacityInCaseOfSmallSample;
				ShowOpportunities = false;
				ShowVsHeroStatValue = false;
				SubstituteByVsHero = false;
				ShowVsHeroOpportunities = false;
			}

			if (statCellContent.ColorRanges != null && statCellContent.ColorRanges.Count > 0)
			{
				// A dependency id of 0 colours each value by its own number. Under restrictions
				// only the first two ranges are used.
				if (statCellContent.ColorRangesDependancyId == 0)
				{
					Font.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApllied
						                    ? statCellContent.ColorRanges.Take(2).ToList()
						                    : statCellContent.ColorRanges,
						                    newStatData?.StatValue?.Value)
					                    ?? Font.Foreground;

					VsHeroFont.Foreground = ColorRangesHelper.GetColor(context.IsRestrictionsApllied
						                          ? statCellContent.ColorRanges.Take(2).ToList()
						                          : statCellContent.ColorRanges,
						                          newStatData?.VsHeroStatValue?.Value)
					                        ?? VsHeroFont.Foreground;
				}
				else if (!context.IsRestrictionsApllied)
				{
					// This branch is reached only without restrictions, and statContext is the
					// same context, so the full range list applies. Both fonts take the colour of
					// the dependency stat. With restrictions and a dependency id, the fonts keep
					// their configured colours.
					Font.Foreground = ColorRangesHelper.GetColor(statContext.IsRestrictionsApllied
						                    ? statCellContent.ColorRanges.Take(2).ToList()
							                    : statCellContent.ColorRanges,
						                    originalData.GameTypeStatData?.GetStatData(statCellContent.ColorRangesDependancyId)
							                                ?.StatValueDouble())
					                    ?? Font.Foreground;

					{
						VsHeroFont.Foreground = ColorRangesHelper.GetColor(statContext.IsRestrictionsApllied
							                          ? statCellContent.ColorRanges.Take(2).ToList()
								                          : statCellContent.ColorRanges,
							                          originalData.GameTypeStatData
							                                      ?.GetStatData(statCellContent.ColorRangesDependancyId)
							                                      ?.StatValueDouble())
						                        ?? VsHeroFont.Foreground;
					}
				}
			}
		}

		public override FrameworkElement UpdateRootView(FrameworkElement rootView)
		{
			var label = rootView as TextBlock;

			// Clearing first lets the same TextBlock be rebuilt on each update without old runs
			// piling up.
			label.Inlines.Clear();

			if (!statContext.IsRangeResearchReport)
			{
				// The range research report gets no note marker.
				StatNoteMarkerVisibilityController.SetStatNoteMarkerVisibilityController(label,
					new StatNoteMarkerVisibilityController(label,
						originalData,
						statCellContent.EntityId,
						starsColor_r_b,
						starsColor_r_g,
						starsColor_r_r,
						starsColor_r_a));
			}

			if (SubstituteByVsHero)
			{
				// The leading space separates the substituted value. Its opportunities follow
				// without scope brackets.
				label.Inlines.Add(
					new Run(" " + StatValueStringVsHero)
						.WithFontOptions(VsHeroFont)
						.WithForegroundOpacity(lessThenOppsOpacity));
				if (ShowVsHeroOpportunities)
				{
					label.Inlines.Add(
						new Run(OpportunitiesVsHero.ToString(CultureInfo.InvariantCulture))
							.WithFontOptions(OpportunitiesFontOptions)
							.WithForegroundOpacity(lessThenOppsOpacity));
				}
			}
			else
			{
				if (!ShowOpportunities && !ShowVsHeroStatValue)
				{
					// The plain case sets Text directly, which replaces the inlines. The
					// foreground is then rebuilt from its string form with Opacity applied,
					// because a whole-label text has no run to carry the opacity.
					label.Text = StatValueString;
					label.WithFontOptions(Font);
					label.Foreground = (label.Foreground?.ToString() ?? FontOptions.Default.Foreground).ToBrush(Opacity);
				}
				else
				{
					label.Inlines.Add(
						new Run(StatValueString)
							.WithFontOptions(Font)
							.WithForegroundOpacity(Opacity));
				}

				if (ShowOpportunities)
				{
					// With IsOpportunitiesInScopes the count is bracketed. For example, "25" and
					// 12 opportunities give "25(12)".
					label.Inlines.Add(
						new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null) +
						        Opportunities.ToString(CultureInfo.InvariantCulture) +
						        (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null))
							.WithFontOptions(OpportunitiesFontOptions)
							.WithForegroundOpacity(Opacity));
				}

				if (ShowVsHeroStatValue)
				{
					// The hero part is wrapped in brackets using the main font. For example,
					// "25(12)" with a hero value of 30 on 8 opportunities becomes "25(12)(30(8))".
					label.Inlines.Add(
						new Run("(")
							.WithFontOptions(Font)
							.WithForegroundOpacity(lessThenOppsOpacity));
					label.Inlines.Add(
						new Run(StatValueStringVsHero)
							.WithFontOptions(VsHeroFont)
							.WithForegroundOpacity(lessThenOppsOpacity));

					if (ShowVsHeroOpportunities)
					{
						label.Inlines.Add(
							new Run((ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? "(" : null) +
							        OpportunitiesVsHero.ToString(CultureInfo.InvariantCulture) +
							        (ConfigDataViewGeneral.I.IsOpportunitiesInScopes ? ")" : null))
								.WithFontOptions(OpportunitiesFontOptions)
								.WithForegroundOpacity(lessThenOppsOpacity));
					}

					label.Inlines.Add(
						new Run(")")
							.WithFontOptions(Font)
							.WithForegroundOpacity(lessThenOppsOpacity));
				}
			}
			return label;
		}

		public override FrameworkElement GetRootView()
		{
			var label = new TextBlock();

			// A hover popup opens the assigned window unless assigned popups are set to open on
			// click. The popup context is cloned with IsHud false, and the factory returns null
			// while HUD popups are disabled.
			if (statCellContent.IsPopupAssigned && statCellContent.AssignedPopupId != 0 &&
			    !ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
			{
				new PopupTreeController(label, () =>
					                        {
						                        if (statContext.IsHud && HudManager.IsPopupsDisabled)
							                        return null;
						                        return StatsTableCellPopupHelper.GetAssignedPopupWindow(
							                        statCellContent.AssignedPopupId,
							                        originalData,
							                        statContext.Clone().Do(x => x.IsHud = false),
							                        statCellContent.EntityId);
					                        }, ConfigStatsPopupGeneral.HoverDelay(statContext.IsHud));
			}
			else if (!isCandidate &&
			         (statCellContent.AssignedPopupId == 0 || !ConfigStatsPopupGeneral.I.HideDefaultPopupIfAssigned))
			{
				new PopupTreeController(label, () =>
					                        {
						                        if (statContext.IsHud && HudManager.IsPopupsDisabled)
							                        return null;
						                        return StatsTableCellPopupHelper.GetFilterStatPopupWindow(statCellContent,
								                        originalData.Clone()
								                                    .WithStatData(
									                                    originalData.GameTypeStatData.GetStatData(statCellContent.EntityId)),
								                        statContext.Clone().Do(x => x.IsHud = false));
					                        }, ConfigStatsPopupGeneral.HoverDelay(statContext.IsHud));
			}

			// With click opening, the assigned popup is bound to clicks, and hover falls back to
			// the default popup under the rule above.
			if (statCellContent.IsPopupAssigned && statCellContent.AssignedPopupId != 0 &&
			    ConfigStatsPopupGeneral.I.OpenAssignedPopupOnMouseClick)
			{
				StatsTableCellPopupHelper.AssignPopupOnClick(label, statCellContent.AssignedPopupId, originalData,
				                                             statContext.Clone().Do(x => x.IsHud = false), statCellContent.EntityId);
			}

			UpdateRootView(label);

			// The line height is fixed to the font size, so smaller opportunity runs do not change
			// the row height.
			label.LineHeight = Font.FontSize;
			label.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;

			return this.SetProperties(label);
		}

		/// <summary>
		/// Gives a compact text form. The substituted value or the hero value takes an "h" suffix,
		/// and the filter name, or "null", is shown in square brackets, for example "25 30h[name]".
		/// </summary>
		public override string ToString()
		{
			string s;
			{
				if (SubstituteByVsHero)
					s = StatValueStringVsHero + "h";
				else s = StatValueString + " " + (ShowVsHeroStatValue ? StatValueStringVsHero + "h" : null);
			}

			s = s + "[" + (filter != null ? filter.Name : "null") + "]";

			return s;
		}
	} //class
} //namespace
