/*
 * Recognises playing cards by exact pixel comparison of a full-screen capture against the bitmaps
 * in CardLibrary, then fills a Table and the parent form's picture boxes. ScanTable takes a fresh
 * 24-bit capture, locks it once and hands the BitmapData to the readers. ReadHoleCards searches
 * broad areas with partial edge templates, while the flop, turn and river readers each test one
 * fixed point through FindCard. OffsetX and OffsetY shift every search point. A board stage is
 * read only when the stage before it was complete, and the Clear methods reset the picture boxes
 * of stages that were not found.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PokerCalculator;
using PokerCalculator.GraphicalRecon;

namespace App
{
    class PixelCardScanner
    {
        /// <summary>
        /// Form that supplies the opponent count for each new Table and whose hole-card and board
        /// picture boxes are updated by every scan.
        /// </summary>
        public PokerCalculator.Form1 ParentForm;

        /// <summary>
        /// Capture taken by the constructor and locked read-only there; LockedBitmapData holds that
        /// lock.
        /// </summary>
        public Bitmap ScreenBitmap;
        public BitmapData LockedBitmapData;
        /// <summary>
        /// Primary-screen size in pixels, refreshed by every CaptureScreen call so that the lock
        /// rectangle that follows matches the bitmap just taken.
        /// </summary>
        int screenHeight, screenWidth;
        /// <summary>
        /// Added to every fixed search point, so all layout coordinates in the readers are relative
        /// to (OffsetX, OffsetY).
        /// </summary>
        public int OffsetX, OffsetY;
        /// <summary>
        /// Size of the block compared per template in FindCard; cardWidth also sets the width
        /// checked by FindCardsByTopEdge, and cardHeight the height checked by FindCardsByLeftEdge.
        /// </summary>
        int cardWidth = 46, cardHeight = 40;
        /// <summary>
        /// Template library searched by all three finders. It must be assigned before scanning: a
        /// null library throws inside their try blocks, and they then report no cards.
        /// </summary>
        public PokerCalculator.LoadCartas CardLibrary;

        /// <summary>
        /// Stores the offsets and takes an initial capture; the screen size fields are set here and
        /// again inside CaptureScreen.
        /// </summary>
        public PixelCardScanner(int offsetX, int offsetY, Form1 parentForm)
        {
            ParentForm = parentForm;
            screenHeight = Screen.PrimaryScreen.Bounds.Height;
            screenWidth = Screen.PrimaryScreen.Bounds.Width;
            OffsetX = offsetX;
            OffsetY = offsetY;
            ScreenBitmap = CaptureScreen();

            LockedBitmapData = ScreenBitmap.LockBits(
            new Rectangle(0, 0, screenWidth, screenHeight),
            ImageLockMode.ReadOnly, ScreenBitmap.PixelFormat);
        }

        /// <summary>
        /// Returns null when either hole card is unrecognised, and in that case the picture boxes
        /// are left as they were. Otherwise it returns a Table holding the hand plus whichever
        /// board stages were complete. Example: a full flop but no turn card gives a Table with
        /// hand and flop, and the turn and river boxes are blanked.
        /// </summary>
        public Table ScanTable()
        {
            Table table = new Table(ParentForm.getNumOpponents());
            // A new capture is taken for each scan, and it is unlocked and disposed on both return
            // paths, so no lock outlives the call.
            Bitmap screen = CaptureScreen();
            BitmapData screenData = screen.LockBits(
            new Rectangle(0, 0, screenWidth, screenHeight),
            ImageLockMode.ReadOnly, screen.PixelFormat);

            // ReadHoleCards always returns two entries and uses default cards with id 0 for
            // failure, so [0] and [1] always exist.
            List<PokerCalculator.GraphicalRecon.carta> holeCards = ReadHoleCards(screenData);

            if (holeCards[0].id == 0 || holeCards[1].id == 0)
            {
                screen.UnlockBits(screenData);
                screen.Dispose();
                return null;
            }
            // Each card reaches the Table as the key HandKey.ComputeKey builds from its id and
            // tipo.
            table.setMyHand(HandKey.ComputeKey(holeCards[0].id, holeCards[0].tipo), HandKey.ComputeKey(holeCards[1].id, holeCards[1].tipo));
            ParentForm.pictureBoxHoleCard1.Image = holeCards[0].Image;
            ParentForm.pictureBoxHoleCard2.Image = holeCards[1].Image;

            List<PokerCalculator.GraphicalRecon.carta> flop = ReadFlop(screenData);
            // All three flop slots must hold a recognised card; a partial flop is treated as no
            // flop and also blanks the turn and river.
            if (flop[0].id != 0 && flop[1].id != 0 && flop[2].id != 0)
            {
                ParentForm.pictureBoxFlopCard1.Image = flop[0].Image;
                ParentForm.pictureBoxFlopCard2.Image = flop[1].Image;
                ParentForm.pictureBoxFlopCard3.Image = flop[2].Image;

                table.setFlop(HandKey.ComputeKey(flop[0].id, flop[0].tipo), HandKey.ComputeKey(flop[1].id, flop[1].tipo), HandKey.ComputeKey(flop[2].id, flop[2].tipo));

                PokerCalculator.GraphicalRecon.carta turn = ReadTurn(screenData);
                if (turn.id != 0)
                {
                    ParentForm.pictureBoxTurnCard.Image = turn.Image;
                    table.setTurn(HandKey.ComputeKey(turn.id, turn.tipo));

                    PokerCalculator.GraphicalRecon.carta river = ReadRiver(screenData);
                    if (river.id != 0)
                    {
                        ParentForm.pictureBoxRiverCard.Image = river.Image;
                        table.setRiver(HandKey.ComputeKey(river.id, river.tipo));
                    }
                    else
                    {
                        ClearRiver();
                    }

                }
                else
                {
                    ClearTurn();
                    ClearRiver();
                }

            }
            else
            {
                ClearFlop();
                ClearTurn();
                ClearRiver();
            }
            screen.UnlockBits(screenData);
            screen.Dispose();
            return table;
        }

        /// <summary>
        /// Probes three fixed points on the same row, each with its own FindCard search. An
        /// unrecognised slot comes back as a default card with id 0 rather than being dropped, so
        /// the list always has three entries.
        /// </summary>
        List<carta> ReadFlop(BitmapData screenData)
        {
            List<carta> cards = new List<carta>();

            carta first = FindCard(new Point(268 + OffsetX, 205 + OffsetY), screenData);
            carta second = FindCard(new Point(322 + OffsetX, 205 + OffsetY), screenData);
            carta third = FindCard(new Point(375 + OffsetX, 205 + OffsetY), screenData);
            cards.Add(first);
            cards.Add(second);
            cards.Add(third);
            return cards;
        }

        /// <summary>
        /// Same row as the flop, further right; id 0 means that no turn card was matched.
        /// </summary>
        carta ReadTurn(BitmapData screenData)
        {
            return FindCard(new Point(415 + OffsetX, 205 + OffsetY), screenData);
        }

        /// <summary>
        /// Rightmost fixed point on the board row; id 0 means that no river card was matched.
        /// </summary>
        carta ReadRiver(BitmapData screenData)
        {
            return FindCard(new Point(460 + OffsetX, 205 + OffsetY), screenData);
        }

        /// <summary>
        /// Looks for exactly two distinct cards in one search area. Top-edge searches from two
        /// origins come first, and only when both find nothing does it fall back to left-edge
        /// searches from two other origins. A result is accepted only when the total across both
        /// areas is two, both cards come from the same area, and they differ in id or suit;
        /// anything else yields two default cards. Example: top finds one card and bottom finds
        /// one, so the total is two but neither list holds two, and the placeholders are returned.
        /// </summary>
        List<carta> ReadHoleCards(BitmapData screenData)
        {
            List<carta> topCards = new List<carta>();
            List<carta> bottomCards = new List<carta>();
            List<carta> leftCards = new List<carta>();
            List<carta> rightCards = new List<carta>();
            // Each list holds at most two cards, in library order rather than screen order.
            topCards = FindCardsByTopEdge(new Point(1 + OffsetX, 1 + OffsetY), screenData);
            bottomCards = FindCardsByTopEdge(new Point(50 + OffsetX, 235 + OffsetY), screenData);
            if ((topCards.Count + bottomCards.Count) == 0)
            {
                // Logs a fixed message before switching to the left-edge fallback.
                Console.WriteLine(Resources.StringTable.Text91());
                leftCards = FindCardsByLeftEdge(new Point(10 + OffsetX, 160 + OffsetY), screenData);
                rightCards = FindCardsByLeftEdge(new Point(640 + OffsetX, 160 + OffsetY), screenData);
                // Zero, one, three or four cards across both side areas cannot be resolved to one
                // hand, so the fallback gives up.
                if ((leftCards.Count + rightCards.Count) != 2)
                {
                    topCards.Clear();
                    // Default cards have id 0, which ScanTable reads as no hand.
                    topCards.Add(new carta());
                    topCards.Add(new carta());
                    return topCards;
                }
                else if (leftCards.Count == 2 && (leftCards[0].id != leftCards[1].id || leftCards[0].tipo != leftCards[1].tipo))
                {
                    return leftCards;
                }
                else if (rightCards.Count == 2 && (rightCards[0].id != rightCards[1].id || rightCards[0].tipo != rightCards[1].tipo))
                {
                    return rightCards;
                }
                else
                {
                    topCards.Clear();
                    topCards.Add(new carta());
                    topCards.Add(new carta());
                    return topCards;
                }

            }
            else if ((topCards.Count + bottomCards.Count) != 2)
            {
                // One, three or four cards across both top-edge areas are rejected the same way.
                topCards.Clear();
                topCards.Add(new carta());
                topCards.Add(new carta());
                return topCards;
            }
            else if (topCards.Count == 2 && (topCards[0].id != topCards[1].id || topCards[0].tipo != topCards[1].tipo))
            {
                return topCards;
            }
            else if (bottomCards.Count == 2 && (bottomCards[0].id != bottomCards[1].id || bottomCards[0].tipo != bottomCards[1].tipo))
            {
                return bottomCards;
            }
            else
            {
                topCards.Clear();
                topCards.Add(new carta());
                topCards.Add(new carta());
                return topCards;
            }
        }

        /// <summary>
        /// Each call loads a new bitmap from the embedded resource named by StringTable.Text92 and
        /// assigns that one instance to all three flop boxes.
        /// </summary>
        private void ClearFlop()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            // Read the image from the embedded resource path
            //          and load the Image with it.
            Stream blankCardStream = assembly.GetManifestResourceStream(Resources.StringTable.Text92());
            Bitmap blankCard = new Bitmap(blankCardStream);
            ParentForm.pictureBoxFlopCard1.Image = blankCard;
            ParentForm.pictureBoxFlopCard2.Image = blankCard;
            ParentForm.pictureBoxFlopCard3.Image = blankCard;
        }

        /// <summary>
        /// Same resource load as ClearFlop, for the turn box only.
        /// </summary>
        private void ClearTurn()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            // Read the image from the embedded resource path
            //          and load the Image with it.
            Stream blankCardStream = assembly.GetManifestResourceStream(Resources.StringTable.Text92());
            Bitmap blankCard = new Bitmap(blankCardStream);
            ParentForm.pictureBoxTurnCard.Image = blankCard;
        }
        /// <summary>
        /// Same resource load as ClearFlop, for the river box only.
        /// </summary>
        private void ClearRiver()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            // Read the image from the embedded resource path
            //          and load the Image with it.
            Stream blankCardStream = assembly.GetManifestResourceStream(Resources.StringTable.Text92());
            Bitmap blankCard = new Bitmap(blankCardStream);
            ParentForm.pictureBoxRiverCard.Image = blankCard;
        }
        /// <summary>
        /// Blanks both hole-card boxes with one freshly loaded bitmap.
        /// </summary>
        private void ClearHoleCards()
        {
            Assembly assembly = Assembly.GetExecutingAssembly();

            // Read the image from the embedded resource path
            //          and load the Image with it.
            Stream blankCardStream = assembly.GetManifestResourceStream(Resources.StringTable.Text92());
            Bitmap blankCard = new Bitmap(blankCardStream);
            ParentForm.pictureBoxHoleCard1.Image = blankCard;
            ParentForm.pictureBoxHoleCard2.Image = blankCard;
        }

        /// <summary>
        /// Takes its own capture rather than using a scan's BitmapData, runs FindCard at position
        /// and tallies the result's id and suit. The count arrays need id in 0..14 and tipo in
        /// 0..4, or the increment throws IndexOutOfRangeException.
        /// </summary>
        carta ReadStableCard(Point position)
        {
            int[] idCounts = new int[15];
            int[] suitCounts = new int[5];
            bool stable = false;
            carta card = new carta();
            while (!stable)
            {
                {
                    Bitmap screen = CaptureScreen();
                    BitmapData screenData = screen.LockBits(
                    new Rectangle(0, 0, screenWidth, screenHeight),
                    ImageLockMode.ReadOnly, screen.PixelFormat);
                    card = FindCard(position, screenData);
                    screen.UnlockBits(screenData);
                    screen.Dispose();
                    idCounts[card.id]++;
                    suitCounts[card.tipo]++;
                }
                int maxIdCount = idCounts.Max();
                int maxSuitCount = suitCounts.Max();
                if (maxIdCount == 1 && maxSuitCount == 1)
                {
                    stable = true;
                }
                else
                {
                    idCounts = new int[15];
                    suitCounts = new int[5];
                }
            }

            return card;
        }

        carta ReadCard(Point position)
        {
            int[] idCounts = new int[15];
            int[] suitCounts = new int[5];
            bool stable = false;
            carta card = new carta();
            return card;
        }

        /// <summary>
        /// Slides each template over a 45 by 40 grid of anchor positions whose top-left corner
        /// starts at point, comparing a cardWidth by cardHeight block pixel by pixel. A pixel
        /// counts as one mismatch if any of its three bytes differs, and a placement is abandoned
        /// at 45 mismatches. For each template only the first placement under 45 counts, and the
        /// template with the fewest mismatches wins. If nothing matches, the point is negative or
        /// any exception occurs, it returns the best card so far, which is a default card with id 0
        /// when none matched.
        /// </summary>
        private unsafe carta FindCard(Point point, BitmapData screenData)
        {
            carta best = new carta();
            // Negative coordinates would index before the start of the pixel buffer, so they
            // return a default card at once.
            if (point.X < 0 || point.Y < 0)
            {
                return best;
            }
            bool found = false;

            int hh;
            int ww;
            int hhh = 0, www = 0, mismatches = 0;
            // Above the 44 mismatches a found placement can have, so the first template found
            // always replaces the default card.
            int bestSum = 1000;

            // Three bytes per pixel, matching the Format24bppRgb bitmaps CaptureScreen creates;
            // template rows are read with the same step.
            int bpp = 3;
            // Anchor rows run from point.Y to point.Y+39 and columns from point.X to point.X+44.
            // Example: the first flop point with zero offsets tests anchors x 268..312 and y
            // 205..244.
            int maxH = point.Y + cardHeight, maxW = point.X + 45;
            byte* imgptr = (byte*)screenData.Scan0;
            int stride = screenData.Stride;
            try
            {
                foreach (carta candidate in CardLibrary.listaCartasPokerstars)
                {
                    found = false;
                    BitmapData templateData = candidate.ImageData;
                    byte* templatePtr = (byte*)templateData.Scan0;
                    int templateStride = templateData.Stride;
                    for (hh = point.Y; hh < maxH; hh++)
                    {
                        for (ww = point.X; ww < maxW; ww++)
                        {
                            mismatches = 0;
                            //begin 1
                            for (hhh = 0; hhh < cardHeight; hhh++)
                            {
                                // Row hh+hhh of the screen is paired with row hhh of the template.
                                // Stride is used because rows may be padded beyond width*3 bytes.
                                byte* pointer_start_point = imgptr + (hh + hhh) * stride;
                                byte* pointer_in_the_BMP = templatePtr + hhh * templateStride;
                                //begin 2
                                for (www = 0; www < cardWidth; www++)
                                {
                                    // The else-if chain counts at most one mismatch per pixel,
                                    // even when all three channels differ.
                                    if (pointer_start_point[(ww + www) * bpp] != pointer_in_the_BMP[www * bpp])
                                    {
                                        mismatches++;
                                    }
                                    else if (pointer_start_point[(ww + www) * bpp + 1] != pointer_in_the_BMP[www * bpp + 1])
                                    {
                                        mismatches++;
                                    }
                                    else if (pointer_start_point[(ww + www) * bpp + 2] != pointer_in_the_BMP[www * bpp + 2])
                                    {
                                        mismatches++;
                                    }
                                    // At 45 mismatches the placement is rejected; the row loop
                                    // below tests the same count so that it stops as well.
                                    if (mismatches >= 45)
                                    {
                                        //break out of 2, not 1!
                                        break;
                                    }
                                } //endanchor 2
                                if (mismatches >= 45) //break out of 1!
                                {
                                    break;
                                }
                            } //end1
                            // Both counters reach their limits only if every row and column was
                            // compared, so a placement counts only when the whole block stayed
                            // under 45 mismatches.
                            if (mismatches < 45 && hhh == cardHeight && www == cardWidth)
                            {
                                //break out of four
                                found = true;
                                break;
                            }
                        } //end4
                        if (found)
                        {
                            break;
                        }
                    } //end3
                    if (found)
                    {
                        // Strict less-than keeps the earlier template when mismatch counts are
                        // equal.
                        if (mismatches < bestSum)
                        {
                            best = candidate;
                            bestSum = mismatches;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any fault while reading pixels ends the search and returns the best card already
                // chosen.
                return best;
            }

            return best;
        }

        /// <summary>
        /// Searches a 710 by 170 anchor area for the top 10 rows of each template across cardWidth
        /// columns, allowing at most one differing pixel. Each template found is added once, in
        /// library order, and the search stops after two. The result therefore has zero to two
        /// cards and says nothing about their left-to-right order.
        /// </summary>
        private unsafe List<carta> FindCardsByTopEdge(Point point, BitmapData screenData)
        {
            if (point.X < 0 || point.Y < 0)
            {
                return new List<carta>();
            }
            bool found = false;
            int hh, ww;
            int hhh = 0, www = 0, mismatches = 0;
            List<carta> cards = new List<carta>();

            int bpp = 3;
            // Example: the bottom origin (50, 235) with zero offsets tests anchor columns 50..759
            // and rows 235..404.
            int maxH = point.Y + 170, maxW = point.X + 710;
            byte* imgptr = (byte*)screenData.Scan0;
            int stride = screenData.Stride;

            try
            {
                foreach (carta candidate in CardLibrary.listaCartasPokerstars)
                {
                    BitmapData templateData = candidate.ImageData;
                    byte* templatePtr = (byte*)templateData.Scan0;
                    int templateStride = templateData.Stride;
                    for (hh = point.Y; hh < maxH; hh++)
                    {
                        for (ww = point.X; ww < maxW; ww++)
                        {
                            mismatches = 0;
                            //begin 1
                            for (hhh = 0; hhh < 10; hhh++)
                            {
                                byte* pointer_start_point = imgptr + (hh + hhh) * stride;
                                byte* pointer_in_the_BMP = templatePtr + hhh * templateStride;
                                //begin 2
                                for (www = 0; www < cardWidth; www++)
                                {
                                    if (pointer_start_point[(ww + www) * bpp] != pointer_in_the_BMP[www * bpp])
                                    {
                                        mismatches++;
                                    }
                                    else if (pointer_start_point[(ww + www) * bpp + 1] != pointer_in_the_BMP[www * bpp + 1])
                                    {
                                        mismatches++;
                                    }
                                    else if (pointer_start_point[(ww + www) * bpp + 2] != pointer_in_the_BMP[www * bpp + 2])
                                    {
                                        mismatches++;
                                    }
                                    // The tolerance is below 2, so an exact match or a single
                                    // differing pixel passes.
                                    if (mismatches >= 2)
                                    {
                                        break;
                                    }
                                } //endanchor 2
                                if (mismatches >= 2) //break out of 1!
                                {
                                    break;
                                }
                            } //end1
                            if (mismatches < 2 && hhh == 10 && www == cardWidth)
                            {
                                //break out of 4
                                found = true;
                                break;
                            }
                        } //end4
                        if (found)
                        {
                            break;
                        }
                    } //end3
                    if (found)
                    {
                        cards.Add(candidate);
                        // Reset so that the next template starts unmatched.
                        found = false;
                        // Stops after two cards and tries no later templates, so a single area
                        // never reports more than two.
                        if (cards.Count == 2)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return cards;
            }
            return cards;
        }

        /// <summary>
        /// Same scheme as FindCardsByTopEdge, but it compares the leftmost 6 columns of each
        /// template over its full cardHeight rows, across a 190 by 270 anchor area.
        /// </summary>
        private unsafe List<carta> FindCardsByLeftEdge(Point point, BitmapData screenData)
        {
            if (point.X < 0 || point.Y < 0)
            {
                return new List<carta>();
            }
            bool found = false;
            int hh, ww;
            int hhh = 0, www = 0, mismatches = 0;
            List<carta> cards = new List<carta>();

            int bpp = 3;
            // Example: the right origin (640, 160) with zero offsets tests columns 640..829 and
            // rows 160..429.
            int maxH = point.Y + 270, maxW = point.X + 190;
            byte* imgptr = (byte*)screenData.Scan0;
            int stride = screenData.Stride;
            try
            {
                foreach (carta candidate in CardLibrary.listaCartasPokerstars)
                {
                    BitmapData templateData = candidate.ImageData;
                    byte* templatePtr = (byte*)templateData.Scan0;
                    int templateStride = templateData.Stride;
                    for (hh = point.Y; hh < maxH; hh++)
                    {
                        for (ww = point.X; ww < maxW; ww++)
                        {
                            mismatches = 0;
                            //begin 1
                            for (hhh = 0; hhh < cardHeight; hhh++)
                            {
                                byte* pointer_start_point = imgptr + (hh + hhh) * stride;
                                byte* pointer_in_the_BMP = templatePtr + hhh * templateStride;
                                //begin 2
                                for (www = 0; www < 6; www++)
                                {
                                    if (pointer_start_point[(ww + www) * bpp] != pointer_in_the_BMP[www * bpp])
                                    {
                                        mismatches++;
                                    }
                                    else if (pointer_start_point[(ww + www) * bpp + 1] != pointer_in_the_BMP[www * bpp + 1])
                                    {
                                        mismatches++;
                                    }
                                    else if (pointer_start_point[(ww + www) * bpp + 2] != pointer_in_the_BMP[www * bpp + 2])
                                    {
                                        mismatches++;
                                    }
                                    if (mismatches >= 2)
                                    {
                                        //break out of 2
                                        break;
                                    }
                                } //endanchor 2
                                if (mismatches >= 2) //break out of 1!
                                {
                                    break;
                                }
                            } //end1
                            // The completion check uses 6 columns, matching the inner loop's
                            // width.
                            if (mismatches < 2 && hhh == cardHeight && www == 6)
                            {
                                //break out of four
                                found = true;
                                break;
                            }
                        } //end4
                        if (found)
                        {
                            break;
                        }
                    } //end3
                    if (found)
                    {
                        cards.Add(candidate);
                        found = false;
                        if (cards.Count == 2)
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                return cards;
            }
            return cards;
        }

        /// <summary>
        /// Copies the whole primary screen into a new 24-bit bitmap that the caller owns and must
        /// dispose. It also refreshes the stored screen size, so callers lock the matching
        /// rectangle.
        /// </summary>
        public Bitmap CaptureScreen()
        {
            screenHeight = Screen.PrimaryScreen.Bounds.Height;
            screenWidth = Screen.PrimaryScreen.Bounds.Width;
            var image = new Bitmap(screenWidth, screenHeight, PixelFormat.Format24bppRgb);
            var graphics = Graphics.FromImage(image);
            graphics.CopyFromScreen(0, 0, 0, 0,
            new Size(screenWidth, screenHeight),
            CopyPixelOperation.SourceCopy);
            graphics.Dispose();
            return image;
        }
    }
}
