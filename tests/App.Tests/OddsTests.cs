using System.Reflection;
using App;
using PokerCalculator;
using PokerCalculator.CactusKevs;
using Xunit;

namespace App.Tests
{
    public class OddsTests
    {
        // Suits as HandKey numbers them: 1 hearts, 2 spades, 3 clubs, 4 diamonds.
        static int Card(int rank, int suit)
        {
            return HandKey.ComputeKey(rank, suit);
        }

        static int Value(params int[] cards)
        {
            return HandEvaluator.eval_7hand(cards);
        }

        [Fact]
        public void HandsOfEachClassAreValuedAndRanked()
        {
            int royal = Value(Card(14, 2), Card(13, 2), Card(12, 2), Card(11, 2), Card(10, 2), Card(2, 1), Card(3, 4));
            int steelWheel = Value(Card(5, 1), Card(4, 1), Card(3, 1), Card(2, 1), Card(14, 1), Card(9, 2), Card(9, 3));
            int acesWithKing = Value(Card(14, 1), Card(14, 2), Card(14, 3), Card(14, 4), Card(13, 1), Card(2, 2), Card(3, 2));
            int fullHouse = Value(Card(8, 1), Card(8, 2), Card(8, 3), Card(4, 4), Card(4, 1), Card(12, 2), Card(2, 3));
            int flush = Value(Card(14, 3), Card(10, 3), Card(7, 3), Card(4, 3), Card(2, 3), Card(13, 1), Card(13, 2));
            int wheel = Value(Card(5, 1), Card(4, 2), Card(3, 3), Card(2, 4), Card(14, 1), Card(9, 2), Card(8, 3));
            int trips = Value(Card(9, 1), Card(9, 2), Card(9, 3), Card(2, 4), Card(5, 1), Card(12, 2), Card(13, 3));
            int twoPair = Value(Card(9, 1), Card(9, 2), Card(5, 3), Card(5, 4), Card(2, 1), Card(12, 2), Card(13, 3));
            int pair = Value(Card(9, 1), Card(9, 2), Card(5, 3), Card(4, 4), Card(2, 1), Card(12, 2), Card(13, 3));

            Assert.Equal(1, royal);
            Assert.Equal(10, steelWheel);
            Assert.Equal(11, acesWithKing);
            Assert.Equal(1609, wheel);
            // Seven cards always hold a better five than 7-5-4-3-2, so the last value is checked on
            // the five-card step that eval_7hand runs.
            object[] worst = { Card(7, 1), Card(5, 2), Card(4, 3), Card(3, 4), Card(2, 1) };
            Assert.Equal(7462, typeof(HandEvaluator).GetMethod("eval_5cards", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, worst));
            int[] values = { royal, acesWithKing, fullHouse, flush, wheel, trips, twoPair, pair, Value(Card(14, 1), Card(12, 2), Card(9, 3), Card(7, 4), Card(4, 1), Card(3, 2), Card(2, 3)) };
            for (int i = 0; i < values.Length; i++)
            {
                Assert.Equal(i + 1, HandEvaluator.hand_rank((short)values[i]));
            }
            // The kicker decides between the same pairs.
            Assert.True(Value(Card(9, 1), Card(9, 2), Card(5, 3), Card(4, 4), Card(2, 1), Card(12, 2), Card(14, 3)) < pair);
        }

        [Fact]
        public void AHandThatCannotLoseWinsEveryDeal()
        {
            Table table = new Table(3);
            table.stats = new Statistics();
            table.setMyHand(Card(14, 2), Card(13, 2));
            table.setFlop(Card(12, 2), Card(11, 2), Card(10, 2));
            table.setTurn(Card(2, 1));
            table.setRiver(Card(3, 4));
            table.runSimulations(2000);

            Assert.Equal(2000, table.stats.numSimulations);
            Assert.Equal(2000, table.stats.winCounter);
            Assert.Equal(2000, table.stats.myHandRanksFrequences[1]);
        }

        [Fact]
        public void ACloneKeepsTheKnownCardsOutOfTheDeal()
        {
            Table table = new Table(1);
            table.stats = new Statistics();
            int[] known = { Card(14, 2), Card(13, 2), Card(12, 2), Card(11, 2), Card(10, 2) };
            table.setMyHand(known[0], known[1]);
            table.setFlop(known[2], known[3], known[4]);
            Table clone = table.clone();
            for (int i = 0; i < 200; i++)
            {
                clone.runSimulations(1);
                Assert.Equal(known[4], clone.opponentsHands[0, 4]);
                foreach (int dealt in new[] { clone.myHand[5], clone.myHand[6], clone.opponentsHands[0, 0], clone.opponentsHands[0, 1] })
                {
                    Assert.DoesNotContain(dealt, known);
                }
            }
        }

        [Fact]
        public void RunBatchesDealsFourBatchesIntoOneStatistics()
        {
            Table table = new Table(1);
            table.setMyHand(Card(14, 1), Card(14, 2));
            Form1 form = new Form1();
            new SimulationRunner(table, form).RunBatches();

            Statistics stats = table.stats;
            Assert.Equal(200000, stats.numSimulations);
            Assert.Equal(stats.numSimulations, stats.winCounter + stats.tieCounter + stats.loseCounter);
            Assert.Equal(stats.numSimulations, Sum(stats.myHandRanksFrequences));
            Assert.Equal(stats.numSimulations, Sum(stats.opponentsHandRankFrequences));
            // A pair of aces wins about 85% against one hand before the flop.
            Assert.InRange(100.0 * stats.winCounter / stats.numSimulations, 83, 87);
        }

        static int Sum(int[] values)
        {
            int sum = 0;
            foreach (int value in values) sum += value;
            return sum;
        }
    }
}
