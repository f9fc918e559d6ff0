/*
 * Accumulates one poker statistic as cases out of opportunities. Alongside the counts it keeps a
 * profit total, mean and spread, vs-hero and showdown counters, and optional nested breakdowns:
 * preflop and postflop diagrams, board groups, next actions, bet sizing and date buckets. Update
 * feeds one checked filter result into all of these at once, and AddData merges another instance
 * into this one. Nested parts stay null until something first needs them; the Get accessors create
 * them on demand, so code that reads the fields directly must allow for null. The ProtoMember
 * numbers are the protobuf-net wire keys of the fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
	//Класс обычной статистики
	[ProtoContract]
    public class StatData
	{
		/// <summary>
		/// Number of hits where the stat's action happened; it is also the denominator of
		/// WonHandStatValue and WentToSdStatValue.
		/// </summary>
		[ProtoMember( 1 )]
		public int Cases;

		/// <summary>
		/// Number of hits where the action was possible; Update returns early without counting
		/// anything when this would not grow.
		/// </summary>
		[ProtoMember( 2 )]
		public int Opportunities;

		[ProtoMember( 3 )]
		public PreflopDiagramDataMemoryLight PreflopDiagramData;

		[ProtoMember( 4 )]
		public PostflopDiagramDataMemoryLight PostflopDiagramData;

		/// <summary>
		/// The vs-hero counters are ushort, so compound additions wrap past 65535 in an unchecked
		/// context.
		/// </summary>
		[ProtoMember( 5 )]
		public ushort VsHeroCases;

		[ProtoMember( 6 )]
		public ushort VsHeroOpps;

		/// <summary>
		/// AddData matches these buckets to another instance's buckets by StartDate only.
		/// </summary>
		[ProtoMember( 7 )]
		public List< StatDataPeriodical > StatDatasByPreriod;

		/// <summary>
		/// AddData matches these entries to another instance's entries by BoardGroupId.
		/// </summary>
		[ProtoMember( 8 )]
		public List< BoardGroupStatData > BoardStatDatas;

		[ProtoMember( 9 )]
		public NextActionStatDataSet NextActionsStatDatas;

		[ProtoMember(10)]
		public ushort WonHandCases;

		//запуска на ривере
		[ProtoMember(11)]
		public ushort WentToSdCases;

		//выигрышей на ривере
		[ProtoMember(12)]
		public ushort WonHandAtSdCases;

		[ProtoMember( 13 )]
		public BetSizingDataSet BetSizingDataSet;

		/// <summary>
		/// Running sum of per-hand profit over case hits.
		/// </summary>
		[ProtoMember( 14 )]
		public float ActionProfit;

		/// <summary>
		/// Mean profit per case, kept up to date one hand at a time in Update and combined with
		/// weights in AddData.
		/// </summary>
		[ProtoMember( 15 )]
		public float ActionProfitAverage;

		/// <summary>
		/// Holds a standard deviation, because both CalculateDispersion overloads return a square
		/// root.
		/// </summary>
		[ProtoMember( 16 )]
		public float ActionProfitDispersion;

		/// <summary>
		/// Merges another instance into this one and returns this; nested parts missing here are
		/// cloned from the source, so the two instances never share them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatData AddData(StatData statData)
		{
			if (statData.PreflopDiagramData != null)
			{
				if (this.PreflopDiagramData == null)
					this.PreflopDiagramData = statData.PreflopDiagramData.Clone();
				else
					this.PreflopDiagramData.AddData(statData.PreflopDiagramData);
			}

			if (statData.PostflopDiagramData != null)
			{
				if (this.PostflopDiagramData == null)
					this.PostflopDiagramData = statData.PostflopDiagramData.Clone();
				else
					this.PostflopDiagramData.AddData(statData.PostflopDiagramData);
			}

			if (statData.BoardStatDatas != null)
			{
				if (BoardStatDatas == null)
					BoardStatDatas = statData.BoardStatDatas.Select(x => x.Clone()).ToList();
				else
				{
					// Each source board group either merges into the entry with the same
					// BoardGroupId or is appended as a clone.
					foreach (var otherBoardStatData in statData.BoardStatDatas)
					{
						var boardStatData = BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == otherBoardStatData.BoardGroupId);

						if (boardStatData == null)
						{
							BoardStatDatas.Add(otherBoardStatData.Clone());
							continue;
						}

						boardStatData.AddData(otherBoardStatData);
					}
				}
			}

			if (statData.NextActionsStatDatas != null)
			{
				if (NextActionsStatDatas == null)
					NextActionsStatDatas = statData.NextActionsStatDatas.Clone();
				else
					NextActionsStatDatas.AddData(statData.NextActionsStatDatas);
			}

			if (statData.BetSizingDataSet != null)
			{
				if(this.BetSizingDataSet == null)
					this.BetSizingDataSet = statData.BetSizingDataSet.Clone();
				else
					this.BetSizingDataSet.AddData(statData.BetSizingDataSet);
			}

			if (statData.StatDatasByPreriod != null)
			{
				if (StatDatasByPreriod == null)
					StatDatasByPreriod = statData.StatDatasByPreriod.Select(x => x.Clone()).ToList();
				else
				{
					foreach (var otherStatDataByPeriod in statData.StatDatasByPreriod)
					{
						var statDataByPeriod = StatDatasByPreriod.FirstOrDefault(x => x.StartDate == otherStatDataByPeriod.StartDate);

						if(statDataByPeriod == null)
							StatDatasByPreriod.Add(otherStatDataByPeriod.Clone());
						else
							statDataByPeriod.AddData(otherStatDataByPeriod);
					}
				}
			}
			// ActionProfit is summed even when neither side has any cases.
			ActionProfit += statData.ActionProfit;
			// The mean and spread must be combined before Cases is summed below, because both
			// formulas need the old counts. Example: 2 cases with mean 1 merged with 2 cases with
			// mean 3 gives avr = (3*2 + 1*2) / 4 = 2.
			if (statData.Cases + this.Cases > 0)
			{
				double avr = (statData.ActionProfitAverage * statData.Cases + ActionProfitAverage * this.Cases) / ( statData.Cases + this.Cases );
				// ActionProfitAverage here is still this instance's old mean, which the pooled
				// formula needs; it is overwritten only on the next line.
				ActionProfitDispersion = CalculateDispersion( ActionProfitDispersion, ActionProfitAverage, Cases, statData.ActionProfitDispersion, statData.ActionProfitAverage, statData.Cases, avr);
				ActionProfitAverage = (float)avr;
			}
			Cases += statData.Cases;
			Opportunities += statData.Opportunities;
			VsHeroCases += statData.VsHeroCases;
			VsHeroOpps += statData.VsHeroOpps;

			WonHandCases += statData.WonHandCases;
			WentToSdCases += statData.WentToSdCases;
			WonHandAtSdCases += statData.WonHandAtSdCases;
			return this;
		}


        /// <summary>
        /// Adds only the plain counters; profit values and nested breakdowns are left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData IncrementExpressionsVariables(StatData statData)
        {
            Cases += statData.Cases;
            Opportunities += statData.Opportunities;
            VsHeroCases += statData.VsHeroCases;
            VsHeroOpps += statData.VsHeroOpps;

            WonHandCases += statData.WonHandCases;
            WentToSdCases += statData.WentToSdCases;
            WonHandAtSdCases += statData.WonHandAtSdCases;
            return this;
        }

		/// <summary>
		/// Adds one new profit value to a running mean and standard deviation over casesLast
		/// earlier values. Example: casesLast 1, averageLast 2, dispLast 0, profitCurr 4 gives
		/// averageCurr 3, c_x 1 and sqrt(1/2 * (1*(0+1) + 1)) = 1, which is the spread of the
		/// values 2 and 4.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static float CalculateDispersion(double dispLast, int casesLast, double profitCurr, double averageLast, out float averageCurr)
		{
			averageCurr = (float)(1d / (casesLast + 1d) * (averageLast * casesLast + profitCurr));
			double c_x = averageCurr - averageLast;
			return (float)Math.Sqrt(1d / (casesLast + 1d) * (casesLast * (dispLast * dispLast + c_x * c_x) + Math.Pow(profitCurr - averageCurr, 2)));
		}

		/// <summary>
		/// Pools two groups, each given as count, mean and standard deviation, around the combined
		/// mean newAverage. Example: two groups of 2 with means 1 and 3 and spread 0, newAverage 2:
		/// (0+2+0+18 - 2*2*8 + 4*4) / 4 = 1, so the result is 1.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static float CalculateDispersion(double disp1, double average1, int cases1, double disp2, double average2, int cases2, double newAverage)
		{
			return (float)Math.Sqrt(1d / (cases1 + cases2) * (Math.Pow(disp1, 2) * cases1 + Math.Pow(average1, 2) * cases1 + 
				Math.Pow(disp2, 2) * cases2 + Math.Pow(average2, 2) * cases2 - 2 * newAverage * (cases1 * average1 + cases2 * average2) +
				(cases1 + cases2) * Math.Pow(newAverage, 2)));
		}

        //Обновляем стату (добавление или удаление)
        [MethodImpl(MethodImplOptions.NoInlining)]
		public StatData Update(CheckFilterData checkData, bool insert = true)
		{
			//если статистика не находит вообще ни одного места, где инкрементировать - выходим, чтобы избежать засорения памяти
			if (!checkData.HitCaseOpp.Opp)
				return this;

			//если статистика - результат действия - инкрементируем профит
			if (checkData.HitedAction != null)
			{
				//считаем профит
				if (checkData.HitCaseOpp.Case)
				{
					// Cases is only increased at the end of Update, so the count used below is the
					// number of cases before this hand.
					ActionProfit += (float)checkData.ActionProfit;

					if (checkData.HitedAction.Type != ActionTypes.None)
					{
						if ( Cases == 0 )
						{
							// On the first case the running ActionProfit total becomes the mean,
							// and the spread restarts at 0.
							ActionProfitAverage = ActionProfit;
							ActionProfitDispersion = 0;
						}
						else
						{
							// The out argument writes the new mean straight into
							// ActionProfitAverage.
							ActionProfitDispersion = CalculateDispersion(ActionProfitDispersion, Cases, checkData.ActionProfit, ActionProfitAverage, out ActionProfitAverage );
						}
					}
				}

				//диаграмма префлопа
				if (checkData.IsPreflopFilter && checkData.PlayerInHand.IsCardsKnown && checkData.HitedActionType != ActionTypes.None &&
					(checkData.HitCaseOpp.Case ||
					 (checkData.LastHerosActionTypeInFilter != null && checkData.LastHerosActionTypeInFilter != checkData.HitedActionType && checkData.Filter.BuildSecondDiagram)))
				{
					// Preflop diagram hands are keyed by the bet sizing ids that hit, plus entries
					// whose option is None or Call; when no id qualifies, id 0 stands in.
					var ids = checkData.BetSizingData.Where(x => x.Case || x.BetSizingOption.ActionType == ActionTypes.None || x.BetSizingOption.ActionType == ActionTypes.Call).Select(x => x.Id);

					// Builds one diagram hand entry for a given id, so the same hand is added once
					// per qualifying id.
					Action<int> action = (id) => GetPreflopDiagramData().AddHand(checkData.PlayerInHand.PocketCards, checkData.Hand.IdInDatabase, insert, checkData.IsVsHero, checkData.Hand.DatePlayed.ToDateHash(), checkData.HitedActionType == ActionTypes.Raise, id, checkData.ActionProfit);
					if (!ids.Any())
						action(0);
					else
						foreach (var id in ids)
							action(id);
				}

				if (checkData.IsPreflopFilter)
				{
					// The raise counter counts only spots where a raise was possible or was made,
					// so each hit either adds to it or is left out of it.
					if (checkData.HitedAction.IsRaisePossible || (checkData.HitedAction.Type == ActionTypes.Raise))
						GetPreflopDiagramData().IncrementRaiseStat(checkData.HitedAction.Type == ActionTypes.Raise);

					// Every preflop hit counts toward the call counter, with true only when the
					// action was a call.
					GetPreflopDiagramData().IncrementCallStat(checkData.HitedAction.Type == ActionTypes.Call);
				}

				// Postflop diagram hands take only the bet sizing ids that are cases; when there
				// are none, id 0 is used.
				if (!checkData.IsPreflopFilter && checkData.HitedGroups != null && checkData.HitCaseOpp.Hit)
				{
					//считывание и запись в статистику pokerbase id-шников рук
					var ids = checkData.BetSizingData.Where(x => x.Case).Select(x => x.Id);

					Action<int> action = (id) => GetPostflopDiagramData().AddHand(checkData.Hand.IdInDatabase, checkData.HitedGroups, insert, checkData.IsVsHero, checkData.HitedBoardGroups, checkData.Hand.DatePlayed.ToDateHash(), id, checkData.ActionProfit);
					if (!ids.Any())
						action(0);
					else
						foreach (var id in ids)
							action(id);
				}

				//инкремент стат выбранных групп борда
				if (checkData.HitedBoardGroups != null)
				{
					foreach (var hitedBoardGroup in checkData.HitedBoardGroups)
					{
						// Finds the entry for the hit board group through GetOrCreate, passing the
						// group id.
						var boardStatData = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == hitedBoardGroup, hitedBoardGroup);
						boardStatData.Cases += checkData.HitCaseOpp.Case ? 1 : 0;

						// Update returned early unless Opp was true, so this always adds 1.
						boardStatData.Opportunites += checkData.HitCaseOpp.Opp ? 1 : 0;
						var nextActionData = boardStatData.GetNextHerosActionsStatData();

						if (checkData.HitCaseOpp.Case)
						{
							boardStatData.ActionProfit += checkData.ActionProfit;
						}

						// The hero's next action is counted for the board group only on case hits
						// where a next action exists.
						if (checkData.NextHerosActionType == null || !checkData.HitCaseOpp.Case)
							continue;

						nextActionData.Increment(checkData.NextHerosActionType.Value);

						// Related action types are counted with a false flag after the main type;
						// Raise is left out when the hero could not raise.
						checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(x =>
						{
							if (x == ActionTypes.Raise)
							{
								if (!checkData.NextHerosAction.IsRaisePossible)
									return;
							}

							nextActionData.Increment(x, false);
						});
					}
				}

				//считывание и запись в статистику 
				if (checkData.HitCaseOpp.Case && checkData.HitedActionType != ActionTypes.None)
				{
					var nextActionData = GetNextActionStatDatas();

					//счтитывание и запись в статистику следующего действия героя
					if (checkData.NextHerosActionType != null)
					{
						nextActionData.Increment(true, checkData.NextHerosActionType.Value);

						checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(x =>
						{
							if (x == ActionTypes.Raise)
							{
								if (!checkData.NextHerosAction.IsRaisePossible)
									return;
							}

							nextActionData.Increment(true, x, false);
						});
					}

					//счтитывание и запись в статистику следующего действия оппонентов
					if (checkData.NextVillainsActionType != null)
					{
						//Если после исходного бета/рейза последовал чек или бет
						if ((checkData.HitedAction.Type == ActionTypes.Raise || checkData.HitedAction.Type == ActionTypes.Bet) &&
							(checkData.NextVillainsActionType == ActionTypes.Check || checkData.NextVillainsActionType == ActionTypes.Bet))
						{
							nextActionData.Increment(false, ActionTypes.Fold);
							nextActionData.Increment(false, ActionTypes.Call, false);
							nextActionData.Increment(false, ActionTypes.Raise, false);
						}
						else
						{
							nextActionData.Increment(false, checkData.NextVillainsActionType.Value);

							checkData.NextVillainsActionType.Value.GetAnalogActionTypes().ForEach(x =>
							{
								if (x == ActionTypes.Raise)
								{
									if (!checkData.NextVillainsAction.IsRaisePossible)
										return;
								}

								nextActionData.Increment(false, x, false);
							});
						}
					}
					else if ((checkData.HitedAction.Type != ActionTypes.Call || (checkData.HitedAction.Type == ActionTypes.Call && !checkData.HitedAction.IsAllin)))//если герой не сделал колл-олл ин
					{
						//если вилын сделал рейз и его продолжения не было или было - чек/бет - если оппонент сфолдил
						nextActionData.Increment(false, ActionTypes.Fold);

						//если вилын сделал рейз или подошел к олл ину и его продолжение - колл
						nextActionData.Increment(false, ActionTypes.Call, false);

						//Если вилляны ушли в ап/двойной олл ин
						nextActionData.Increment(false, ActionTypes.Raise, false);
					}
				}

				// Each bet sizing entry is counted with its own case and opportunity flags.
				if (checkData.BetSizingData.Count > 0)
				{
					foreach (var betSizingData in checkData.BetSizingData)
					{
						GetOrCreateBetSizingDataSet().Increment(betSizingData.Id, betSizingData.Case, betSizingData.Opp, checkData.HitedActionType, checkData.NextHerosAction, checkData.ActionProfit);
					}
				}

				if (checkData.IsVsHero)
					IncrementCaseOppVsHeroIfNeedStat(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);
			}

			// Date bucket counts are kept only when a retention window in days is set.
			if (checkData.DaysToKeepExtraStat > 0)
				IncrementCaseOppStat(checkData.Hand.DatePlayed, checkData.DaysToKeepExtraStat, checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);

			if (checkData.HitCaseOpp.Case)
			{
				// Showdown counters change only on case hits; WonHandAtSdCases needs both a win
				// and a showdown.
				WonHandCases += (ushort)(checkData.PlayerInHand.IsWinner ? 1 : 0);
				WentToSdCases += (ushort)(checkData.PlayerInHand.WentToSd ? 1 : 0);
				WonHandAtSdCases += (ushort)(checkData.PlayerInHand.IsWinner && checkData.PlayerInHand.WentToSd ? 1 : 0);
			}

			// Cases grows last, so the profit mean and spread above were computed against the
			// earlier count.
			IncrementCaseOppStat(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);

			return this;
		}

		
		/// <summary>
		/// Hands older than daysToKeep relative to the current clock are ignored. A hand inside an
		/// existing bucket's range adds to that bucket; otherwise a new bucket starts at the hand's
		/// date mask and ends 2 days later when daysToKeep is 7 or less, or 5 days later otherwise.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IncrementCaseOppStat(DateTime datePlayed, int daysToKeep, bool isCase, bool isOpp)
	    {
	        if ((DateTime.Now - datePlayed).TotalDays > daysToKeep)
	            return;

	        var datePlayedMask = datePlayed.ToDateHash();
	        var hitedStatDataByPeriod = GetStatDataByDateMask(datePlayedMask);
	        if (hitedStatDataByPeriod == null)
	        {
	            GetStatDatasByPeriod().Add(new StatDataPeriodical
	            {
	                Cases = (ushort)(isCase ? 1 : 0),
	                Opps = (ushort)(isOpp ? 1 : 0),
	                StartDate = datePlayedMask,
	                EndDate = datePlayedMask.IncrementDays((ushort)(daysToKeep <= 7 ? 2 : 5))
	            });
	            // Old buckets are pruned only when a new bucket is created.
	            CreateStatByPeriodIfNeed(daysToKeep);
	            return;
	        }

	        hitedStatDataByPeriod.Cases += (ushort)(isCase ? 1 : 0);
	        hitedStatDataByPeriod.Opps += (ushort)(isOpp ? 1 : 0);
	    }

	    /// <summary>
	    /// Drops buckets whose end date is more than daysToKeep days before now.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
		void CreateStatByPeriodIfNeed(int daysToKeep)
	    {
	        var now = DateTime.Now;
	        GetStatDatasByPeriod().RemoveAll(x => (now - x.EndDate.ToDateTime()).TotalDays > daysToKeep);
	    }

	    /// <summary>
	    /// Returns the first bucket whose start-to-end range contains the mask, or null.
	    /// </summary>
	    [MethodImpl(MethodImplOptions.NoInlining)]
        StatDataPeriodical GetStatDataByDateMask(int datePlayedMask)
	    {
            return GetStatDatasByPeriod().FirstOrDefault(x => datePlayedMask.IsInRange(x.StartDate, x.EndDate));
	    }

        //инкремент стат выбранных групп борда
        [MethodImpl(MethodImplOptions.NoInlining)]
		void IncrementBoardStat(byte boardGroup, int cases, int opps)
		{
		    var boardStatDataDataGroup = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == boardGroup, boardGroup);

		    if (boardStatDataDataGroup.Opportunites + opps >= 32767)
		        return;

		    boardStatDataDataGroup.Cases += (ushort)cases;
		    boardStatDataDataGroup.Opportunites += (ushort)opps;
		}

	    [MethodImpl(MethodImplOptions.NoInlining)]
		void IncrementCaseOppStat(bool isCase, bool isOpp)
		{
            Cases += (isCase ? 1 : 0);
            Opportunities += (isOpp ? 1 : 0);
		}

	    [MethodImpl(MethodImplOptions.NoInlining)]
		void IncrementCaseOppVsHeroIfNeedStat(bool isCase, bool isOpp)
		{
			VsHeroCases += (ushort)(isCase ? 1 : 0);
            VsHeroOpps += (ushort)(isOpp ? 1 : 0);
		}

		//Возвращает true, если стата пустая
        [MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsEmpty()
		{
			// A stat with opportunities but no cases is not empty.
			return Cases == 0 && Opportunities == 0;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDiagramDataEmpty()
        {
            // A missing diagram counts as empty.
            return (PreflopDiagramData == null || PreflopDiagramData.IsEmpty()) && (PostflopDiagramData == null || PostflopDiagramData.IsEmpty());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable< int > GetUngroupedHands()
        {
            return new List<int>();
        }
		//функции получения диаграмм
		//диаграмма префлопа
        [MethodImpl(MethodImplOptions.NoInlining)]
		public PreflopDiagramDataMemoryLight GetPreflopDiagramData()
		{
			// Creates the diagram on first use, so it never returns null.
			if( PreflopDiagramData == null )
				PreflopDiagramData = new PreflopDiagramDataMemoryLight();
			return PreflopDiagramData;
		}

		//диаграмма постфлопа
        [MethodImpl(MethodImplOptions.NoInlining)]
		public PostflopDiagramDataMemoryLight GetPostflopDiagramData()
		{
			if( PostflopDiagramData == null )
				PostflopDiagramData = new PostflopDiagramDataMemoryLight();
			return PostflopDiagramData;
		}

        /// <summary>
        /// Returns the hit rate as a percentage, or null when there are no opportunities. Example:
        /// 3 cases out of 12 opportunities gives 25.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public double? StatValueDouble()
		{
			if (Opportunities > 0)
			{
				return ( double )Cases / Opportunities * 100;
			}
			return null;
		}

		public StatValue StatValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ZenreVex.DataView.StatValueHelper.GetStatValue( Cases, Opportunities ); }
		}

		/// <summary>
		/// The win rate is taken over Cases, while WonAtSdStatValue below is taken over
		/// WentToSdCases.
		/// </summary>
		public StatValue WonHandStatValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ZenreVex.DataView.StatValueHelper.GetStatValue( WonHandCases, Cases ); }
		}

		public StatValue WentToSdStatValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ZenreVex.DataView.StatValueHelper.GetStatValue( WentToSdCases, Cases ); }
		}

		public StatValue WonAtSdStatValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return ZenreVex.DataView.StatValueHelper.GetStatValue( WonHandAtSdCases, WentToSdCases ); }
		}

	    public StatValue VsHeroStatValue
	    {
			[MethodImpl(MethodImplOptions.NoInlining)]
		    get { return ZenreVex.DataView.StatValueHelper.GetStatValue( VsHeroCases, VsHeroOpps ); }
	    }

        [MethodImpl(MethodImplOptions.NoInlining)]
	    public int AvailableHandsCount() { return 0; }

		#region GetStat

        //данные статы за период
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<StatDataPeriodical> GetStatDatasByPeriod()
	    {
            if (StatDatasByPreriod == null)
                StatDatasByPreriod=new List<StatDataPeriodical>();

	        return StatDatasByPreriod;
	    }

        //данные статы для групп борда
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BoardGroupStatData> GetBoardStatDatas()
        {
            if (BoardStatDatas == null)
                BoardStatDatas = new List<BoardGroupStatData>();

            return BoardStatDatas;
        }

		//данные статы для действий
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextActionStatDataSet GetNextActionStatDatas()
        {
            if (NextActionsStatDatas==null)
                NextActionsStatDatas=new NextActionStatDataSet();

            return NextActionsStatDatas;
        }

	    public struct StatDatePreiodicalResult
	    {
	        public int Days;
	        public int Cases;
	        public int Opps;
            public ushort EarliestDateMask;
	    }

        //стата по периоду
        [MethodImpl(MethodImplOptions.NoInlining)]
	    public StatDatePreiodicalResult GetPeriodicalStatData()
        {
            // With no buckets, all fields of the result are zero.
            if (StatDatasByPreriod == null) return default(StatDatePreiodicalResult);

            StatDatePreiodicalResult result = default(StatDatePreiodicalResult);
            foreach (var statDataByPeriod in StatDatasByPreriod)
            {
                result.Cases += statDataByPeriod.Cases;
                result.Opps += statDataByPeriod.Opps;
                // Days adds up each bucket's span from start to end.
                result.Days += (int)(statDataByPeriod.EndDate.ToDateTime() - statDataByPeriod.StartDate.ToDateTime()).TotalDays;
                // EarliestDateMask keeps the smallest nonzero start mask. Zero means unset until
                // the first bucket.
                if (result.EarliestDateMask > statDataByPeriod.StartDate || result.EarliestDateMask == 0)
                {
                    result.EarliestDateMask = statDataByPeriod.StartDate;
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
	    public BoardGroupStatData GetBoardGroupStatData(int boardGroupId)
        {
            // Unlike GetBoardStatDatas, this lookup never creates the list or an entry and returns
            // null when nothing matches.
            if (BoardStatDatas == null)
                return null;

            return BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == boardGroupId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
	    public BetSizingDataSet GetOrCreateBetSizingDataSet()
	    {
		    if (BetSizingDataSet == null)
			    BetSizingDataSet = new BetSizingDataSet();

		    return BetSizingDataSet;
	    }

	    [MethodImpl(MethodImplOptions.NoInlining)]
        public PostflopDiagramDataProxy GetPostlopDiagramDataProxy(Filter filter, Func<PostflopCellHandData, bool> handFilter = null, bool toSort=true)
	    {
            // Returns null when there is no postflop data or the filter selects no postflop
            // groups.
            if(this.PostflopDiagramData!=null && filter.GetPostflopGroupsIds().Count > 0)
            {
                var proxy = this.PostflopDiagramData.GetDataForGroups(filter.GetPostflopGroupsIds(), handFilter, toSort);
                // The proxy keeps a reference back to this instance.
                proxy.StatData = this;
                return proxy;
            }
            return null;
	    }

		#endregion GetStat
	}
}
