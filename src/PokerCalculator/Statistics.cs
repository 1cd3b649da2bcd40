/*
 * Accumulates simulation results: the number of runs, wins, ties and losses, plus how often each
 * hand class occurred for the player and for the best opponent. Both frequency arrays have ten
 * slots, so a rank passed to inc_myFreqs or inc_opponentsFreqs must be 0 to 9. Table.updateStats
 * writes the counters and arrays directly.
 */
namespace PokerCalculator
{
    public class Statistics
    {
        public int numSimulations;
        public int winCounter;
        public int tieCounter;
        public int loseCounter;

        public int[] myHandRanksFrequences;
        public int[] opponentsHandRankFrequences;

        public Statistics()
        {
            numSimulations = 0;
            winCounter = 0;
            tieCounter = 0;
            loseCounter = 0;
            myHandRanksFrequences = new int[10];
            opponentsHandRankFrequences = new int[10];
        }

        public void inc_numSimulation(int n)
        {
            numSimulations += n;
        }

        public void inc_winCounter(int n)
        {
            winCounter += n; 
        }
        public void inc_tieCounter(int n)
        {
            tieCounter += n;
        }
        public void inc_loseCounter(int n)
        {
            loseCounter += n;
        }

        public void inc_myFreqs(int rank)
        {
            myHandRanksFrequences[rank]++;
        }
        public void inc_opponentsFreqs(int rank)
        {
            opponentsHandRankFrequences[rank]++;
        }

    }
}
