/*
 * Recognises cards by OpenCV template matching on two small screen regions placed relative to the
 * window behind windowHandle. ScanTable captures the hole-card region, matches every library
 * template in parallel, sorts the matched positions left to right and takes the first two as the
 * hand. It then does the same for the board region, where sorted positions 0 to 2 are the flop, 3
 * the turn and 4 the river. A board stage is used only when the stage before it is complete, and
 * unfilled picture boxes are reset to one blank image loaded at construction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Emgu.CV;
using PokerCalculator;
using PokerCalculator.GraphicalRecon;

namespace App
{
    class TemplateCardScanner
    {
        public PokerCalculator.Form1 ParentForm;
        /// <summary>
        /// Window whose screen rectangle anchors both capture regions; GetWindowRect is queried on
        /// every capture, so a moved window is followed.
        /// </summary>
        IntPtr windowHandle;
        public LoadCartas CardLibrary;
        /// <summary>
        /// Minimum normalised correlation score, on a scale from -1 to 1, for a template's best
        /// location to count as a card.
        /// </summary>
        double matchThreshold = 0.96;
        Bitmap blankCard;
        /// <summary>
        /// Field initialisers run before the constructor body, so this stream is already open when
        /// the constructor builds blankCard from it.
        /// </summary>
        Stream blankCardStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(Resources.StringTable.Text92());

        /// <summary>
        /// CardLibrary is not set here and must be assigned before ScanTable, since MatchCards
        /// enumerates it.
        /// </summary>
        public TemplateCardScanner(IntPtr handle, Form1 parentForm)
        {
            ParentForm = parentForm;
            windowHandle = handle;
            blankCard = new Bitmap(blankCardStream);
            Console.WriteLine(Resources.StringTable.Text93());
        }

        /// <summary>
        /// Returns null, with every picture box blanked, unless exactly two hole-card templates
        /// matched. A null capture makes MatchCards throw, and that exception is not caught here.
        /// Example: with three board matches the flop is filled, GetTurn gets a default card, and
        /// turn and river are blanked.
        /// </summary>
        public Table ScanTable()
        {
            Table table = new Table(ParentForm.getNumOpponents());
            var stopWatch = Stopwatch.StartNew();
            Bitmap holeCapture = CaptureHoleCards();
            Dictionary<Point, carta> holeMatches = MatchCards(holeCapture);
            holeCapture.Dispose();
            stopWatch.Stop();
            Console.WriteLine(string.Format(Resources.StringTable.Text94(), stopWatch.ElapsedMilliseconds));
            List<Point> holePositions = holeMatches.Keys.ToList();
            // Sorting by X makes index 0 the leftmost match, so card order follows screen position
            // rather than library order.
            holePositions.Sort((first, second) => first.X.CompareTo(second.X));
            List<carta> holeCards = GetHoleCards(holeMatches, holePositions);
            if (holeCards[0].id == 0 || holeCards[1].id == 0)
            {
                ClearHoleCards();
                ClearFlop();
                ClearTurn();
                ClearRiver();
                return null;
            }
            table.setMyHand(HandKey.ComputeKey(holeCards[0].id, holeCards[0].tipo), HandKey.ComputeKey(holeCards[1].id, holeCards[1].tipo));
            ParentForm.pictureBoxHoleCard1.Image = holeCards[0].Image;
            ParentForm.pictureBoxHoleCard2.Image = holeCards[1].Image;

            stopWatch = Stopwatch.StartNew();
            Bitmap boardCapture = CaptureBoard();
            Dictionary<Point, carta> boardMatches = MatchCards(boardCapture);
            boardCapture.Dispose();
            stopWatch.Stop();
            Console.WriteLine(string.Format(Resources.StringTable.Text95(), stopWatch.ElapsedMilliseconds));
            List<Point> boardPositions = boardMatches.Keys.ToList();
            boardPositions.Sort((first, second) => first.X.CompareTo(second.X));
            List<carta> flop = GetFlop(boardMatches, boardPositions);
            if (flop[0].id != 0 && flop[1].id != 0 && flop[2].id != 0)
            {
                ParentForm.pictureBoxFlopCard1.Image = flop[0].Image;
                ParentForm.pictureBoxFlopCard2.Image = flop[1].Image;
                ParentForm.pictureBoxFlopCard3.Image = flop[2].Image;

                table.setFlop(HandKey.ComputeKey(flop[0].id, flop[0].tipo), HandKey.ComputeKey(flop[1].id, flop[1].tipo), HandKey.ComputeKey(flop[2].id, flop[2].tipo));

                carta turn = GetTurn(boardMatches, boardPositions);
                if (turn.id != 0)
                {
                    ParentForm.pictureBoxTurnCard.Image = turn.Image;
                    table.setTurn(HandKey.ComputeKey(turn.id, turn.tipo));

                    carta river = GetRiver(boardMatches, boardPositions);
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

            return table;
        }

        /// <summary>
        /// Fewer than three positions give three default cards with id 0; otherwise the result is
        /// the three leftmost matches, even when more are present.
        /// </summary>
        List<carta> GetFlop(Dictionary<Point, carta> matches, List<Point> positions)
        {
            List<carta> cards = new List<carta>();
            if (positions.Count < 3)
            {
                cards.Add(new carta());
                cards.Add(new carta());
                cards.Add(new carta());
                return cards;
            }
            else
            {
                cards.Add(matches[positions[0]]);
                cards.Add(matches[positions[1]]);
                cards.Add(matches[positions[2]]);
            }
            return cards;
        }

        /// <summary>
        /// Fourth position from the left; fewer than four matches give a default card.
        /// </summary>
        carta GetTurn(Dictionary<Point, carta> matches, List<Point> positions)
        {
            if (positions.Count < 4)
            {
                return new carta();
            }
            return matches[positions[3]];
        }

        /// <summary>
        /// Fifth position from the left; fewer than five matches give a default card.
        /// </summary>
        carta GetRiver(Dictionary<Point, carta> matches, List<Point> positions)
        {
            if (positions.Count < 5)
            {
                return new carta();
            }
            return matches[positions[4]];
        }

        /// <summary>
        /// Exactly two matches are required; zero, one, or three or more give two default cards,
        /// which ScanTable treats as no hand.
        /// </summary>
        List<carta> GetHoleCards(Dictionary<Point, carta> matches, List<Point> positions)
        {
            List<carta> cards = new List<carta>();
            if (positions.Count != 2)
            {
                cards.Add(new carta());
                cards.Add(new carta());
            }
            else
            {
                cards.Add(matches[positions[0]]);
                cards.Add(matches[positions[1]]);
            }
            return cards;
        }

        /// <summary>
        /// Exceptions from the assignments are swallowed so that a failed reset does not stop a
        /// scan; all boxes share the single blankCard instance.
        /// </summary>
        private void ClearFlop()
        {
            try
            {
                ParentForm.pictureBoxFlopCard1.Image = blankCard;
                ParentForm.pictureBoxFlopCard2.Image = blankCard;
                ParentForm.pictureBoxFlopCard3.Image = blankCard;
            }
            catch (Exception)
            {
            }
        }
        private void ClearTurn()
        {
            try
            {
                ParentForm.pictureBoxTurnCard.Image = blankCard;
            }
            catch (Exception)
            {
            }
        }
        private void ClearRiver()
        {
            try
            {
                ParentForm.pictureBoxRiverCard.Image = blankCard;
            }
            catch (Exception)
            {
            }
        }
        private void ClearHoleCards()
        {
            try
            {
                ParentForm.pictureBoxHoleCard1.Image = blankCard;
                ParentForm.pictureBoxHoleCard2.Image = blankCard;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the single best location of each template whose score reaches matchThreshold,
        /// keyed by that location, so a card appearing twice yields one entry. One thread-pool work
        /// item runs per template, and all of them read the same converted image; adds to the
        /// dictionary are serialised by syncLock.
        /// </summary>
        Dictionary<Point, carta> MatchCards(Bitmap capture)
        {
            Dictionary<Point, carta> matches = new Dictionary<Point, carta>();
            if (capture == null)
            {
                throw new Exception(Resources.StringTable.Text0());
            }

            Mat sourceImage = capture.ToMat();
            Mat image = new Mat();
            // The bitmap from CaptureRegion carries an alpha channel, so converting BGRA to BGR
            // leaves three channels for matching.
            CvInvoke.CvtColor(sourceImage, image, Emgu.CV.CvEnum.ColorConversion.Bgra2Bgr);
            object syncLock = new object();

            // One signal for each card in the library, so Wait returns once all have been tried.
            using (var cde = new CountdownEvent(CardLibrary.listaCartasPokerstars.Count))
            {
                foreach (carta card in CardLibrary.listaCartasPokerstars)
                {
                    ThreadPool.QueueUserWorkItem(new WaitCallback((state) =>
                    {
                        Mat template = card.template;
                        // The result holds one score per placement, sized image minus template
                        // plus one in each dimension, so the template must fit inside the capture.
                        // Example: a 285 by 65 board capture and a 40 by 50 template give 246 by
                        // 16 scores.
                        int resultCols = image.Cols - template.Cols + 1;
                        int resultRows = image.Rows - template.Rows + 1;
                        Mat result = new Mat(resultRows, resultCols, Emgu.CV.CvEnum.DepthType.Cv32F, 1);

                        CvInvoke.MatchTemplate(image, template, result, Emgu.CV.CvEnum.TemplateMatchingType.CcoeffNormed);
                        double minValue = 0, maxValue = 0;
                        Point minLocation = default(Point), maxLocation = default(Point);
                        CvInvoke.MinMaxLoc(result, ref minValue, ref maxValue, ref minLocation, ref maxLocation);
                        result.Dispose();

                        if (maxValue >= matchThreshold)
                        {
                            lock (syncLock)
                            {
                                matches.Add(maxLocation, card);
                            }
                        }
                        // Signalled whether or not the template matched, so the count reaches zero
                        // once every template has been tried.
                        cde.Signal();
                    }));
                }
                // Blocks until every work item has finished, so the Mats are disposed only when no
                // worker is still reading them.
                cde.Wait();
            }
            sourceImage.Dispose();
            image.Dispose();

            return matches;
        }

        /// <summary>
        /// The board region is 285 by 65 pixels at (320, 223) from the window's top-left corner;
        /// the result is null when GetWindowRect fails or the capture throws.
        /// </summary>
        private Bitmap CaptureBoard()
        {
            try
            {
                PokerCalculator.Form1.RECT windowRect;
                if (!PokerCalculator.Form1.GetWindowRect(windowHandle, out windowRect))
                {
                    return null;
                }

                int left = windowRect.Left + 320;
                int top = windowRect.Top + 223;
                return CaptureRegion(left, top, 285, 65);
            }
            catch (Exception e1)
            {
                Console.WriteLine(Resources.StringTable.Text96() + e1.Message);
                return null;
            }
        }

        /// <summary>
        /// The hole-card region is 90 by 60 pixels at (420, 425) from the window's top-left corner,
        /// with the same null results on failure.
        /// </summary>
        private Bitmap CaptureHoleCards()
        {
            try
            {
                PokerCalculator.Form1.RECT windowRect;
                if (!PokerCalculator.Form1.GetWindowRect(windowHandle, out windowRect))
                {
                    return null;
                }
                int left = windowRect.Left + 420;
                int top = windowRect.Top + 425;
                return CaptureRegion(left, top, 90, 60);
            }
            catch (Exception e1)
            {
                Console.WriteLine(Resources.StringTable.Text96() + e1.Message);
                return null;
            }
        }

        /// <summary>
        /// Copies width by height screen pixels starting at (left, top) into a new bitmap that the
        /// caller owns; errors are logged and give null.
        /// </summary>
        Bitmap CaptureRegion(int left, int top, int width, int height)
        {
            try
            {
                Bitmap capture = new Bitmap(width, height);

                using (var graph = Graphics.FromImage(capture))
                {
                    graph.CopyFromScreen(new Point(left, top),
                        Point.Empty, new Size(width, height));
                }

                return capture;
            }
            catch (Exception e1)
            {
                Console.WriteLine(Resources.StringTable.Text96() + e1.Message);
                return null;
            }
        }
    }
}
