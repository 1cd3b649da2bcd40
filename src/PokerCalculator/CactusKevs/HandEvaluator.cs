using System.Collections.Generic;

namespace PokerCalculator.CactusKevs
{
    /// <summary>
    /// Cactus Kev's poker hand evaluator on the card codes of Table.initCards: a five-card hand is
    /// valued from 1 (royal flush) to 7462 (7-5-4-3-2 of mixed suits), lower being better. The
    /// lookup tables are built once, by listing every distinct hand from best to worst.
    /// </summary>
    public static class HandEvaluator
    {
        private static int[] primes = { 2, 3, 5, 7, 11, 13, 17, 19, 23, 29, 31, 37, 41 };

        // Indexed by the ranks' bits (card >> 16): flushes, and hands of five different ranks.
        private static short[] flushes = new short[0x1F01];
        private static short[] unique5 = new short[0x1F01];
        // Every other hand, by the product of its ranks' primes.
        private static Dictionary<int, short> products = new Dictionary<int, short>();

        static HandEvaluator()
        {
            short value = 1;
            // Straights from ace high down to the wheel: straight flushes 1 to 10, straights 1600 to 1609.
            for (int top = 12; top >= 3; top--, value++)
            {
                int mask = top == 3 ? 0x100F : 0x1F << (top - 4);
                flushes[mask] = value;
                unique5[mask] = (short)(value + 1599);
            }
            // Four of a kind 11 to 166, then full houses 167 to 322.
            for (int i = 12; i >= 0; i--)
                for (int j = 12; j >= 0; j--)
                    if (i != j) products[primes[i] * primes[i] * primes[i] * primes[i] * primes[j]] = value++;
            for (int i = 12; i >= 0; i--)
                for (int j = 12; j >= 0; j--)
                    if (i != j) products[primes[i] * primes[i] * primes[i] * primes[j] * primes[j]] = value++;
            // Five different ranks, highest first, straights aside: flushes 323 to 1599, high cards
            // 6186 to 7462.
            for (int mask = 0x1F00; mask > 0; mask--)
            {
                if (CountBits(mask) == 5 && unique5[mask] == 0)
                {
                    flushes[mask] = value;
                    unique5[mask] = (short)(value + 5863);
                    value++;
                }
            }
            // Three of a kind 1610 to 2467, two pair 2468 to 3325, one pair 3326 to 6185.
            value = 1610;
            for (int t = 12; t >= 0; t--)
                for (int k1 = 12; k1 >= 0; k1--)
                    for (int k2 = k1 - 1; k2 >= 0; k2--)
                        if (k1 != t && k2 != t) products[primes[t] * primes[t] * primes[t] * primes[k1] * primes[k2]] = value++;
            for (int high = 12; high >= 0; high--)
                for (int low = high - 1; low >= 0; low--)
                    for (int k = 12; k >= 0; k--)
                        if (k != high && k != low) products[primes[high] * primes[high] * primes[low] * primes[low] * primes[k]] = value++;
            for (int p = 12; p >= 0; p--)
                for (int k1 = 12; k1 >= 0; k1--)
                    for (int k2 = k1 - 1; k2 >= 0; k2--)
                        for (int k3 = k2 - 1; k3 >= 0; k3--)
                            if (k1 != p && k2 != p && k3 != p) products[primes[p] * primes[p] * primes[k1] * primes[k2] * primes[k3]] = value++;
        }

        private static int CountBits(int mask)
        {
            int count = 0;
            for (; mask != 0; mask &= mask - 1) count++;
            return count;
        }

        private static int eval_5cards(int c1, int c2, int c3, int c4, int c5)
        {
            int q = (c1 | c2 | c3 | c4 | c5) >> 16;
            if ((c1 & c2 & c3 & c4 & c5 & 0xF000) != 0) return flushes[q];
            if (unique5[q] != 0) return unique5[q];
            return products[(c1 & 0xFF) * (c2 & 0xFF) * (c3 & 0xFF) * (c4 & 0xFF) * (c5 & 0xFF)];
        }

        /// <summary>The best (lowest) value of the 21 five-card hands in seven cards.</summary>
        public static int eval_7hand(int[] hand)
        {
            int best = 9999;
            int[] five = new int[5];
            for (int i = 0; i < 6; i++)
            {
                for (int j = i + 1; j < 7; j++)
                {
                    int n = 0;
                    for (int k = 0; k < 7; k++)
                        if (k != i && k != j) five[n++] = hand[k];
                    int value = eval_5cards(five[0], five[1], five[2], five[3], five[4]);
                    if (value < best) best = value;
                }
            }
            return best;
        }

        /// <summary>1 straight flush, 2 four of a kind, 3 full house, 4 flush, 5 straight, 6 three of
        /// a kind, 7 two pair, 8 one pair, 9 high card.</summary>
        public static int hand_rank(short val)
        {
            if (val > 6185) return 9;
            if (val > 3325) return 8;
            if (val > 2467) return 7;
            if (val > 1609) return 6;
            if (val > 1599) return 5;
            if (val > 322) return 4;
            if (val > 166) return 3;
            if (val > 10) return 2;
            return 1;
        }
    }
}
