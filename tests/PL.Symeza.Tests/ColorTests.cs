/*
 * Checks the colour helpers: conversions between RGB, HSL and hex text, gradients built from a
 * list of colours, and the two colour dialogs. HSL results are compared exactly against
 * two-decimal values and converted back within two units per channel. The dialog tests use
 * Dialogs.Answer to fill in or dismiss the modal form that the call opens.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using Color = System.Drawing.Color;

namespace PL.Symeza.Tests
{
    public class ColorTests
    {
        [Fact]
        public void Conversions_GiveTheRightColours()
        {
            // Pure red has hue 0, full saturation and luminance 0.5. Hue is in degrees and the
            // other two run from 0 to 1.
            ColorHelpers.ColortoHSL(Color.FromArgb(255, 0, 0), out double hue, out double saturation, out double luminance);
            Assert.Equal((0.0, 1.0, 0.5), (hue, saturation, luminance));
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), ColorHelpers.ColorFromHSL(0.0, 1.0, 0.5).ToArgb());
            // 18, 52 and 171 are 0x12, 0x34 and 0xab. The written form is lower case with a
            // leading hash, while reading also accepts upper case.
            Assert.Equal("#1234ab", ColorHelpers.ColorToRGBHexString(Color.FromArgb(18, 52, 171)));
            Assert.Equal(Color.FromArgb(18, 52, 171).ToArgb(), ColorHelpers.ColorFromRGBHexString("#1234AB").ToArgb());
        }

        [Theory]
        [InlineData(255, 128, 0, 30.12, 1.0, 0.5)]
        [InlineData(255, 0, 128, 329.88, 1.0, 0.5)]
        [InlineData(0, 255, 0, 120.0, 1.0, 0.5)]
        [InlineData(0, 0, 255, 240.0, 1.0, 0.5)]
        [InlineData(64, 32, 32, 0.0, 0.33, 0.19)]
        [InlineData(255, 128, 128, 0.0, 1.0, 0.75)]
        [InlineData(128, 128, 128, 0.0, 0.0, 0.5)]
        [InlineData(0, 0, 0, 0.0, 0.0, 0.0)]
        public void Hsl_CoversEachHueBranchAndGreys_AndConvertsBack(int red, int green, int blue, double hue, double saturation, double luminance)
        {
            // The expected values carry two decimals and are compared exactly, so the helper's
            // outputs come rounded. For example, (255,128,0) gives hue 128/255*60 = 30.12, and
            // (64,32,32) gives saturation 32/96 = 0.33 and luminance 96/510 = 0.19.
            ColorHelpers.ColortoHSL(Color.FromArgb(red, green, blue), out double h, out double s, out double l);
            Assert.Equal((hue, saturation, luminance), (h, s, l));
            // That rounding loses a little, so the round trip lets each channel differ by up to 2.
            Color back = ColorHelpers.ColorFromHSL(h, s, l);
            Assert.InRange(back.R - red, -2, 2);
            Assert.InRange(back.G - green, -2, 2);
            Assert.InRange(back.B - blue, -2, 2);
        }

        [Fact]
        public void Hex_IsReadWithOrWithoutHash_AndEmptyGivesEmpty()
        {
            // Spaces around the text are trimmed and the hash may be left out; ab, cd and ef are
            // 171, 205 and 239.
            Assert.Equal(Color.FromArgb(171, 205, 239).ToArgb(), ColorHelpers.ColorFromRGBHexString(" abcdef ").ToArgb());
            // Empty text gives Color.Empty, not black.
            Assert.Equal(Color.Empty, ColorHelpers.ColorFromRGBHexString(""));
        }

        [Fact]
        public void Gradients_RunFromTheGivenColours()
        {
            // Four steps from black to white move R by 255/4 = 63.75, truncated to 0, 63, 127 and
            // 191, so white itself is not among them.
            Assert.Equal(new[] { 0, 63, 127, 191 }, ColorHelpers.CreateRGBGradient(Color.Black, Color.White, 4).Select(color => (int)color.R));
            // Ten colours over two segments give five each, so Lime starts the second segment at
            // index 5.
            Color[] run = ColorHelpers.CreateRGBGradient(10, Color.Red, Color.Lime, Color.Blue);
            Assert.Equal(10, run.Length);
            Assert.Equal(Color.Red.ToArgb(), run[0].ToArgb());
            Assert.Equal(Color.Lime.ToArgb(), run[5].ToArgb());
            // At 100 percent the tints run from white at index 0 to the full colour at the last
            // index.
            Color[] tints = ColorHelpers.CreateSaturatedGradientHSL(5, Color.Red, 100.0);
            Assert.Equal(Color.White.ToArgb(), tints[0].ToArgb());
            Assert.Equal(Color.Red.ToArgb(), tints[4].ToArgb());
        }

        [Fact]
        public void Gradients_LastSegmentTakesTheRest_EndColourNeverAppears_ZeroPercentIsFlat()
        {
            // Seven does not split evenly: the first segment gets 7/2 = 3 and the last takes the
            // remaining 4. So Lime sits at index 3, and Blue, the end colour, is never reached.
            Color[] run = ColorHelpers.CreateRGBGradient(7, Color.Red, Color.Lime, Color.Blue);
            Assert.Equal(7, run.Length);
            Assert.Equal(Color.Lime.ToArgb(), run[3].ToArgb());
            Assert.DoesNotContain(Color.Blue.ToArgb(), run.Select(color => color.ToArgb()));
            // A single colour forms no segment, so the result is empty.
            Assert.Empty(ColorHelpers.CreateRGBGradient(5, Color.Red));
            // At 0 percent every entry is the given colour.
            Assert.All(ColorHelpers.CreateSaturatedGradientHSL(3, Color.Red, 0.0), color => Assert.Equal(Color.Red.ToArgb(), color.ToArgb()));
        }

        [Fact]
        public void AskForColor_OpensOnTheGivenColour_AndOkGivesThePickedOne()
        {
            Color picked = Dialogs.Answer(form =>
            {
                // Mono's dialog has the boxes Hue, Sat, Bri, Red, Green, Blue: 200 is typed into Red.
                TextBox red = form.Controls.OfType<TextBox>().ElementAt(3);
                red.Select();
                red.SelectAll();
                // The box's text is selected first so the typed characters replace it, and each
                // character is delivered straight to the box's window target.
                foreach (char key in "200")
                {
                    Message message = Message.Create(red.Handle, 0x0102, (IntPtr)key, IntPtr.Zero);
                    red.WindowTarget.OnMessage(ref message);
                }
                // OK commits: red becomes 200 while green 20 and blue 30 are kept from the
                // starting colour.
                form.Controls.OfType<Button>().First(button => button.Text == "OK").PerformClick();
            }, () => ColorHelpers.AskForColor(Color.FromArgb(10, 20, 30)));
            Assert.Equal(Color.FromArgb(200, 20, 30).ToArgb(), picked.ToArgb());
        }

        [Fact]
        public void AskForAcadColor_Cancelled_GivesTheGivenColour()
        {
            Gssoft.Gscad.Colors.Color given = Gssoft.Gscad.Colors.Color.FromColor(Color.FromArgb(10, 20, 30));
            // Cancelling returns the very instance that was passed in.
            Assert.Same(given, Dialogs.Answer(form => form.DialogResult = DialogResult.Cancel, () => ColorHelpers.AskForAcadColor(given)));
        }
    }
}
