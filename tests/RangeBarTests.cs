/*
 * Tests RangeBar by painting it into a bitmap and checking pixel colors, and by sending clicks
 * through a small subclass and recording the RangeHit events they raise. The expected pixels
 * assume a scale of 0 to 100 by default, and default gradients from Aqua to DarkBlue for the
 * background and from DarkOrchid to Black for ranges, top to bottom.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace RangeBar.Tests {
    public class RangeBarTests {
        // A few lines of subclass, only to reach the protected OnMouseClick.
        class ClickableBar : RangeBar {
            public List<RangeHitEventArgs> Hits = new List<RangeHitEventArgs>();
            public ClickableBar() { RangeHit += (sender, e) => Hits.Add(e); }
            /// <summary>
            /// The fraction becomes a pixel column by truncation, so the reported value can fall up
            /// to one pixel short of the exact fraction.
            /// </summary>
            public void ClickAt(double fraction) { OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, (int)(fraction * Width), Height / 2, 0)); }
        }

        static Bitmap Paint(RangeBar bar) {
            Bitmap bmp = new Bitmap(bar.Width, bar.Height);
            bar.DrawToBitmap(bmp, new Rectangle(0, 0, bar.Width, bar.Height));
            return bmp;
        }

        /// <summary>
        /// A tolerance of 24 per channel lets a sample taken slightly into a gradient still match
        /// its end color.
        /// </summary>
        static bool Near(Color a, Color b) {
            return Math.Abs(a.R - b.R) < 24 && Math.Abs(a.G - b.G) < 24 && Math.Abs(a.B - b.B) < 24;
        }

        // Asserts which of the sampled columns, as fractions of the width, show a range at the
        // top row (RangeColor1 at the default angle); the others must show the background there.
        static void AssertRanges(RangeBar bar, params double[] fractions) {
            using (Bitmap bmp = Paint(bar)) {
                // Ten columns are sampled, at 0.07, 0.17 and so on up to 0.97. Because f is built
                // by repeated addition it drifts a little, so it is matched against the expected
                // fractions with a tolerance instead of exact equality.
                for (double f = 0.07; f < 1; f += 0.1) {
                    bool expected = Array.Exists(fractions, x => Math.Abs(x - f) < 0.001);
                    Color c = bmp.GetPixel((int)(f * bmp.Width), 1);
                    Assert.True(Near(c, expected ? Color.DarkOrchid : Color.Aqua), "column " + f + ": " + c);
                }
            }
        }

        [Fact]
        public void ShowsRangeWithItsGradientOverBackground() {
            RangeBar bar = new RangeBar();
            bar.AddRange(20, 30);
            using (Bitmap bmp = Paint(bar)) {
                // The range spans 20 to 30, so its edges sit at 0.2 and 0.3 of the width. The
                // inside checks stay one pixel in and the outside checks two pixels out, which
                // keeps rounding at the edges from deciding the result.
                int start = (int)(0.2 * bar.Width), end = (int)(0.3 * bar.Width), bottom = bar.Height - 1;
                Assert.True(Near(bmp.GetPixel(start + 1, 0), Color.DarkOrchid));
                Assert.True(Near(bmp.GetPixel(end - 1, bottom), Color.Black));
                Assert.True(Near(bmp.GetPixel(start - 2, 0), Color.Aqua));
                Assert.True(Near(bmp.GetPixel(end + 2, bottom), Color.DarkBlue));
            }
        }

        [Fact]
        public void AddRangeRejectsReversedEndsAndAcceptsEqualOnes() {
            ClickableBar bar = new ClickableBar();
            // The rejected range is never added, so a click at 25 afterwards hits nothing.
            Assert.Throws<ArgumentOutOfRangeException>(() => bar.AddRange(30, 20));
            bar.ClickAt(0.25);
            Assert.Empty(bar.Hits);

            bar.AddRange(50, 50);
            bar.ClickAt(0.5);
            Assert.Equal(50, Assert.Single(bar.Hits).RangeEnd);
        }

        [Fact]
        public void RemoveRangeRemovesTheFirstExactMatchOnly() {
            RangeBar bar = new RangeBar();
            bar.AddRange(20, 30);
            bar.AddRange(20, 30);
            bar.AddRange(60, 70);

            // The pair 20 to 31 matches nothing, so nothing is removed. The next call removes one
            // of the two identical ranges, which leaves 20 to 30 and 60 to 70 still painted.
            bar.RemoveRange(20, 31);
            bar.RemoveRange(20, 30);
            AssertRanges(bar, 0.27, 0.67);

            bar.RemoveRange(20, 30);
            AssertRanges(bar, 0.67);
        }

        [Fact]
        public void MinimumAndMaximumRescaleEveryRange() {
            RangeBar bar = new RangeBar();
            bar.AddRange(20, 30);
            bar.AddRange(40, 46);

            // With a span of 0 to 50, the range 20 to 30 covers 0.4 to 0.6 of the width, and 40 to
            // 46 covers 0.8 to 0.92.
            bar.Maximum = 50;
            AssertRanges(bar, 0.47, 0.57, 0.87);

            // With a span of 10 to 50, the range 20 to 30 covers 0.25 to 0.5 of the width, and 40
            // to 46 covers 0.75 to 0.9.
            bar.Minimum = 10;
            AssertRanges(bar, 0.27, 0.37, 0.47, 0.77, 0.87);
        }

        [Fact]
        public void ResizeRescalesRanges() {
            RangeBar bar = new RangeBar();
            bar.AddRange(20, 30);
            // The range keeps its fraction of the new, narrower width, so it still covers only the
            // column at 0.27.
            bar.Width = bar.Width / 2;
            AssertRanges(bar, 0.27);
        }

        [Fact]
        public void EachAppearancePropertyChangesItsPartOfThePainting() {
            // Which of the samples below each change must alter, and no other sample.
            var changes = new (Action<RangeBar> Change, int Sample)[] {
                (b => b.BackgroundColor1 = Color.Red, 0),
                (b => b.BackgroundColor2 = Color.Yellow, 1),
                (b => b.BackgroundGradientAngle = 0, 0),
                (b => b.RangeColor1 = Color.Green, 2),
                (b => b.RangeColor2 = Color.White, 3),
                (b => b.RangeGradientAngle = 0, 2),
            };
            // Each change gets a fresh bar, so the effects of one change never carry over into the
            // next. Sample indexes are 0 and 1 for the background top and bottom, and 2 and 3 for
            // the range top and bottom.
            foreach (var c in changes) {
                RangeBar bar = new RangeBar();
                bar.AddRange(20, 30);
                Color[] before = Samples(bar);
                c.Change(bar);
                Color[] after = Samples(bar);
                for (int i = 0; i < 4; i++) {
                    Assert.Equal(i == c.Sample, !Near(before[i], after[i]));
                }
            }
        }

        // The top and bottom of the background near its right edge, then of the range near its right end.
        static Color[] Samples(RangeBar bar) {
            using (Bitmap bmp = Paint(bar)) {
                // The range sample at 0.295 lies just inside the range's end at 0.3, and bottom is
                // kept one row above the last row.
                int background = (int)(0.95 * bmp.Width), range = (int)(0.295 * bmp.Width), bottom = bmp.Height - 2;
                return new[] { bmp.GetPixel(background, 1), bmp.GetPixel(background, bottom), bmp.GetPixel(range, 1), bmp.GetPixel(range, bottom) };
            }
        }

        [Fact]
        public void ClickRaisesRangeHitForEachRangeUnderIt() {
            ClickableBar bar = new ClickableBar();
            bar.AddRange(20, 30);
            bar.AddRange(25, 40);
            // This is the value covered by one pixel on the 0 to 100 scale, which allows for the
            // truncation in ClickAt.
            double pixel = 100.0 / bar.Width;

            bar.ClickAt(0.1);
            Assert.Empty(bar.Hits);

            // The click lands where both ranges overlap, and the hits arrive in the order the
            // ranges were added.
            bar.ClickAt(0.27);
            Assert.Equal(2, bar.Hits.Count);
            Assert.Equal(new[] { 20.0, 30, 25, 40 }, new[] { bar.Hits[0].RangeStart, bar.Hits[0].RangeEnd, bar.Hits[1].RangeStart, bar.Hits[1].RangeEnd });
            Assert.All(bar.Hits, h => Assert.InRange(h.HitValue, 27 - pixel, 27 + pixel));

            // A handler that takes the hit range off leaves the click going on to the next range.
            bar.RangeHit += (sender, e) => bar.RemoveRange(e.RangeStart, e.RangeEnd);
            // The first click still reaches both ranges and the handler removes each of them, so
            // the second click finds nothing and the count stays at 4.
            bar.ClickAt(0.27);
            bar.ClickAt(0.27);
            Assert.Equal(4, bar.Hits.Count);
        }

        [Fact]
        public void ClickValueCountsFromMinimum() {
            ClickableBar bar = new ClickableBar();
            bar.Maximum = 150;
            bar.Minimum = 50;
            bar.AddRange(60, 80);
            double pixel = 100.0 / bar.Width;

            // The span is 50 to 150, so a fraction of 0.2 gives 50 + 0.2 × 100 = 70, which lies
            // inside 60 to 80.
            bar.ClickAt(0.2);
            RangeHitEventArgs hit = Assert.Single(bar.Hits);
            Assert.Equal(new[] { 60.0, 80 }, new[] { hit.RangeStart, hit.RangeEnd });
            Assert.InRange(hit.HitValue, 70 - pixel, 70 + pixel);
        }

        [Fact]
        public void ZeroWidthRangeLeavesTheRestPainted() {
            RangeBar bar = new RangeBar();
            bar.AddRange(20, 30);
            // A range with equal ends must not disturb the painting of the rest: 20 to 30 still
            // shows, and no other sampled column changes.
            bar.AddRange(90, 90);
            AssertRanges(bar, 0.27);
        }

        [Fact]
        public void DesignerShowsTheTwoSampleRanges() {
            // The previous license context is restored in finally, so the tests that run later see
            // the normal runtime context.
            LicenseContext previous = LicenseManager.CurrentContext;
            RangeBar bar;
            try {
                // Under a design-time context the constructor is expected to add sample ranges
                // that show at 0.27, 0.57 and 0.67. A bar built at runtime starts empty.
                LicenseManager.CurrentContext = new System.ComponentModel.Design.DesigntimeLicenseContext();
                bar = new RangeBar();
            } finally {
                LicenseManager.CurrentContext = previous;
            }
            AssertRanges(bar, 0.27, 0.57, 0.67);
            AssertRanges(new RangeBar());
        }
    }
}
