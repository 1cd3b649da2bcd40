/*
 * Estimates poker odds by Monte Carlo simulation. Known cards are fixed with setMyHand, setFlop,
 * setTurn and setRiver. runSimulations then repeatedly deals the unknown board cards and each
 * opponent's two hole cards at random, scores every seven-card hand with HandEvaluator, and
 * records a win, tie or loss against the strongest opponent in a shared Statistics. A stats object
 * must be assigned before running, and the constructor taking an opponent count is needed to
 * allocate opponent hands.
 */
using PokerCalculator.CactusKevs;
using System;
using System.Windows.Forms;

namespace PokerCalculator
{
    public class Table
    {
        //prime numbers for hand evalutation
        private int[] primes = {
                    2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37, 41
                };
 
        /// <summary>
        /// Holds 52 card codes, where index i has suit i/13 and rank index i%13; e.g. index 25 is
        /// the second suit's rank index 12.
        /// </summary>
        private int[] cardsArray;

        public int numOpponents;
        /// <summary>
        /// Seven slots: 0-1 own hole cards, 2-4 flop, 5 turn, 6 river; each opponent row in
        /// opponentsHands uses the same layout and shares slots 2-6.
        /// </summary>
        public int[] myHand;
        public int[,] opponentsHands;
        /// <summary>
        /// First board slot still unknown: 2 before the flop, 5 after it, 6 after the turn, and 7
        /// once the river is set.
        /// </summary>
        public int tableCardsIndex;
        public Statistics stats;

        public System.Random rand;
        /// <summary>
        /// Per card slot: 0 means free, -1 a known card fixed by the set methods, and -2 a card
        /// drawn in the current simulation.
        /// </summary>
        private int[] usedCards;

        public Table()
        {
            myHand = new int[7];
            tableCardsIndex = 2;
            //fill the cardsArray with cards codes
            initCards();

            rand = new System.Random();
        }

        public Table(int nOpponents)
        {
            numOpponents = nOpponents;
            myHand = new int[7];
            opponentsHands = new int[nOpponents,7];
            tableCardsIndex = 2;
            //fill the cardsArray with cards codes
            initCards();

            rand = new System.Random();
        }

        //generate an identical table from the actual one
        public Table clone()
        {
            // Copies the cards and the used-card state into a fresh table. stats is shared by
            // reference, so simulations on clones add to the same counters, while each clone gets
            // its own Random.
            Table newTable = new Table(this.numOpponents);
            newTable.numOpponents = this.numOpponents;
            newTable.myHand[0] = this.myHand[0];
            newTable.myHand[1] = this.myHand[1];
            newTable.myHand[2] = this.myHand[2];
            newTable.myHand[3] = this.myHand[3];
            newTable.myHand[4] = this.myHand[4];
            newTable.myHand[5] = this.myHand[5];
            newTable.myHand[6] = this.myHand[6];
            for(int i = 0; i < 52; i++) {
                newTable.cardsArray[i] = this.cardsArray[i];
                newTable.usedCards[i] = this.usedCards[i];
            }
            for(int i = 0; i < numOpponents; i++) {
                for(int j = 0; j < 7; j++) {
                    newTable.opponentsHands[i, j] = this.opponentsHands[i, j];
                } }
            newTable.tableCardsIndex = this.tableCardsIndex;
            newTable.stats = this.stats;
            return newTable;
        }

        public void runSimulations(int nSimulations)
        {
            // Each pass deals, scores, then frees only the -2 cards, so known cards stay out of
            // the deck on every run.
            for (int i = 0; i < nSimulations; i++) {
                distributeCards();
                updateStats();
                resetCards(); }

            stats.inc_numSimulation(nSimulations);
        }

        //evaluate the actual table and update the statistics
        public void updateStats()
        {
            // Lower evaluator values count as stronger here: the code keeps the minimum over
            // opponents and counts a win only when its own value is smaller.
            int rank = HandEvaluator.eval_7hand(this.myHand);
            int rankType = HandEvaluator.hand_rank((short)rank);

            stats.myHandRanksFrequences[rankType]++;

            int opponentRank = 9999;
            int curRank;
            for (int i = 0; i < numOpponents; i++) {
                int[] hand = new int[7];
                hand[0] = opponentsHands[i, 0];
                hand[1] = opponentsHands[i, 1];
                hand[2] = opponentsHands[i, 2];
                hand[3] = opponentsHands[i, 3];
                hand[4] = opponentsHands[i, 4];
                hand[5] = opponentsHands[i, 5];
                hand[6] = opponentsHands[i, 6];
                curRank = HandEvaluator.eval_7hand(hand);
                if (curRank < opponentRank) {
                    opponentRank = curRank;
                }
            }

            stats.opponentsHandRankFrequences[HandEvaluator.hand_rank((short)opponentRank)]++;

            if (rank < opponentRank) {
                stats.winCounter++;
            }
            else if (rank == opponentRank) {
                stats.tieCounter++;
            }
            else {
                stats.loseCounter++;
            }
        }

        //distribute the cards to tableCards, myHand and opponentsHands
        private void distributeCards()
        {
            // Deals from the first unknown board slot. After the flop (index 5), it draws turn and
            // river, copies each into every opponent row, then deals two hole cards per opponent;
            // with three opponents that is 2 + 2*3 = 8 draws.
            int i = this.tableCardsIndex;
            for (; i < 7; i++) {
                int card = getNextCard();
                this.myHand[i] = card;
                for (int j = 0; j < numOpponents; j++) {
                    this.opponentsHands[j, i] = card;
                } }

            for(int j = 0; j<numOpponents; j++){
                this.opponentsHands[j, 0] = getNextCard();
                this.opponentsHands[j, 1] = getNextCard();
            }
        }

        //pick the next card
        private int getNextCard()
        {
            // Picks random slots until one holds 0, so at least one card must still be free for
            // the loop to end.
            int index; 
            do{
                index = rand.Next(0, 52);
            } while(usedCards[index]!= 0);
            // Marked -2 so resetCards returns it to the deck after this simulation.
            usedCards[index] = -2;
            return cardsArray[index];
        }

        public void setMyHand(int c1, int c2)
        {
            this.myHand[0] = c1;
            this.myHand[1] = c2;

            //update the frozen cards
            for(int i = 0; i<52; i++) {
                // Every matching slot becomes -1 so no simulation deals it; tableCardsIndex is
                // left unchanged.
                if(cardsArray[i] == c1 || cardsArray[i]==c2) {
                    usedCards[i] = -1;
                }
            }
        }
        
        public void setFlop(int c1, int c2, int c3)
        {
            this.myHand[2] = c1;
            this.myHand[3] = c2;
            this.myHand[4] = c3;

            for(int i = 0; i<numOpponents; i++) {
                this.opponentsHands[i,2] = c1;
                this.opponentsHands[i,3] = c2;
                this.opponentsHands[i,4] = c3;
            }

            this.tableCardsIndex = 5;

            //update the frozen cards
            for(int i = 0; i<52; i++) { 
                if (cardsArray[i] == c1 || cardsArray[i] == c2 || cardsArray[i] == c3) {
                    usedCards[i] = -1;
                }
            }
        }

        public void setTurn(int c1)
        {
            this.myHand[5] = c1;

            for (int i = 0; i < numOpponents; i++) {
                this.opponentsHands[i, 5] = c1;
            }

            this.tableCardsIndex = 6;

            //update the frozen cards
            for (int i = 0; i < 52; i++) {
                if (cardsArray[i] == c1) {
                    usedCards[i] = -1;
                    break;
                }
            }
        }

        public void setRiver(int c1)
        {
            this.myHand[6] = c1;

            for (int i = 0; i < numOpponents; i++) {
                this.opponentsHands[i, 6] = c1;
            }

            this.tableCardsIndex = 7;

            //update the frozen cards
            for (int i = 0; i < 52; i++) {
                if (cardsArray[i] == c1) {
                    usedCards[i] = -1;
                    break;
                }
            }
        }

        //fill the cardsArray and the frozen array
        private void initCards()
        {
            // Each code packs the rank prime in the low byte, the rank index in bits 8-11, a suit
            // bit in 12-15 and a one-hot rank bit from bit 16 up. For example, rank index 12
            // (prime 41) in the first suit gives 41 | 0xC00 | 0x8000 | 1<<28 = 0x10008C29.
            cardsArray = new int[52];
            usedCards = new int[52];

            int j, i = 0;
            // Suit bit starts at 0x8000 and shifts right once per suit: 0x8000, 0x4000, 0x2000,
            // 0x1000.
            int suit = 32768;
            for (int s = 0; s < 4; s++, suit >>= 1)
                for(j = 0; j<13; j++, i++)
                    cardsArray[i] = primes[j] | (j << 8) | suit | (1 << (16 + j));
        }

        //unfreeze the frozen cards
        private void resetCards()
        {
            // Cards marked -1 stay frozen, so the known hand and board survive between runs.
            for(int i = 0; i < 52; i++) {
                if(usedCards[i] == -2) {
                    usedCards[i] = 0;
                }
            }
        }
    }
}
