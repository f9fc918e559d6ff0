/*
 * Estimates each all-in player's expected share of the pot by Monte Carlo. It deals 20000 random
 * boards around the known cards, scores every player's hand on each, and turns win and split
 * counts into pot money and a win percentage. Hole cards are parsed into bitmasks first, so they
 * can be kept out of the deals and combined with each board. Heads-up uses a single pot. With more
 * players, each side pot is run separately and its share is added to the matching players by
 * nickname.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using HoldemHand;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class AllinEvHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<AllinEvPlayerData> CalculateAllinEv(List<AllinEvPlayerData> playerDatas, List<SidePotData> potDatas)
        {
            // Sample count; both EV and WinChance divide by it, so results are fractions of these
            // trials.
            int n = 20000;

            //получить карты которые известны
            ulong cardsOnTable = 0;
            foreach (var playerData in playerDatas)
            {
                playerData.CardsNum = HoldemHand.Hand.ParseHand(playerData.Cards.AbbreviationAhJs);
                // OR of all hole-card masks; passed as dead cards so no sampled board reuses a
                // player's card.
                cardsOnTable |= playerData.CardsNum;
            }


            if (playerDatas.Count == 2)
            {
                // A null Board means no community cards yet, so the mask is 0 and all five cards
                // are dealt at random.
                ulong board = potDatas[0].Board != null ? HoldemHand.Hand.ParseHand(potDatas[0].Board) : 0;
                //есть 2 равных игрока
                var p1 = playerDatas[0];
                var p2 = playerDatas[1];

                double p1wins = 0;
                double p2wins = 0;

                double p1ties = 0;
                double p2ties = 0;
                uint p1HandValue, p2HandValue;

                foreach (var randomHand in HoldemHand.Hand.RandomHands(board, cardsOnTable, 5, n))
                {
                    p1HandValue = HoldemHand.Hand.Evaluate(p1.CardsNum | randomHand);
                    p2HandValue = HoldemHand.Hand.Evaluate(p2.CardsNum | randomHand);

                    // A higher Evaluate value is the stronger hand; equal values are a split.
                    if (p1HandValue > p2HandValue) p1wins++;
                    else if (p2HandValue > p1HandValue) p2wins++;
                    else
                    {
                        p1ties++;
                        p2ties++;
                    }
                }

                // Ties count half. Example: pot 100 with 12000 wins and 2000 ties gives 100 *
                // (12000 + 1000) / 20000 = 65. Only potDatas[0] is used, and AllinEv is assigned
                // here, not added to.
                p1.AllinEv = potDatas[0].PotSize * (p1wins + 0.5 * p1ties) / n;
                p2.AllinEv = potDatas[0].PotSize * (p2wins + 0.5 * p2ties) / n;

                // Counts outright wins only and excludes ties, so the 12000 wins above give 60.
                p1.WinChance = (p1wins) / n * 100;
                p2.WinChance = (p2wins) / n * 100;

                return playerDatas;
            }
            else
            {
                // The pot with the most contenders is the one whose result sets WinChance below.
                SidePotData biggesetPot = potDatas.WithMaxValue(x => x.Pretenders.Count);

                foreach (var potData in potDatas)
                {
                    //если только один игрок в подборе то весь банк
                    if (potData.Pretenders.Count == 1)
                    {
                        // A single contender gets the whole pot without simulation; += lets
                        // amounts from several pots add up, starting from whatever AllinEv already
                        // holds.
                        playerDatas.First(x => x.Nickname == potData.Pretenders[0]).AllinEv += potData.PotSize;
                        continue;
                    }

                    ulong board = potData.Board != null ? HoldemHand.Hand.ParseHand(potData.Board) : 0;
                    // Each nickname must match a player's Nickname, or First throws.
                    var pretendersData = potData.Pretenders.Select(x => playerDatas.First(y => y.Nickname == x)).ToList();

                    double[] pretendersWins = new double[pretendersData.Count];
                    double[] pretendersTies = new double[pretendersData.Count];

                    foreach (var randomHand in HoldemHand.Hand.RandomHands(board, cardsOnTable, 5, n))
                    {
                        var pretendersValues = pretendersData.Select(x => HoldemHand.Hand.Evaluate(x.CardsNum | randomHand)).ToList();
                        var maxHandValue = pretendersValues.Max();
                        int winnersNum = pretendersValues.Count(x => x == maxHandValue);

                        for (int i = 0; i < pretendersValues.Count; i++)
                        {
                            if (pretendersValues[i] == maxHandValue)
                            {
                                if (winnersNum == 1) //если выйгрывает только один игрок
                                {
                                    pretendersWins[i]++;
                                    // With only one top value, no later player can match it, so
                                    // the scan stops.
                                    break;
                                }
                                else //если выйгрывают несколько игроков
                                {
                                    // Split hands share one trial: three equal best hands give
                                    // each 1/3.
                                    pretendersTies[i] += (1.0 / winnersNum);
                                }
                            }
                        }
                    }

                    for (int i = 0; i < pretendersData.Count; i++)
                    {
                        // Wins plus fractional ties over n, times this pot's size, added to what
                        // earlier pots gave.
                        pretendersData[i].AllinEv += (pretendersWins[i] + pretendersTies[i]) / n * potData.PotSize;
                        if (potData == biggesetPot)
                            pretendersData[i].WinChance = pretendersWins[i] / n * 100;
                    }
                }
                return playerDatas;
            }
        }
    } 
}
