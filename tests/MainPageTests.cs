/*
 * Each test drives the whole app through Application.Start with a string of host lines and checks
 * the window lines it prints. The host prints one line at start and one after each input line, so
 * the index of a printed line maps to the input line that produced it.
 */
using System;
using System.IO;
using System.Linq;
using Windows.UI.Xaml;
using Xunit;

namespace SensorUnlock.Tests
{
    // One class: the stand-in host is static, so the tests run one at a time.
    public class MainPageTests
    {
        private const string Tilt = "accel 0.5 -1 0\n";
        private const string Flick = "press 1 100 500\nrelease 1 800 500";

        // Starts the app on the input lines and returns the window lines that it prints.
        private static string[] Run(string input)
        {
            var output = new StringWriter();
            Application.Start((p) => new App(), new StringReader(input), output);
            // Unknown input also prints its own error line before the window line, which would
            // shift these indexes.
            return output.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// This is the last text box of the final window line, which is the status text in the
        /// layout shown by StartShowsTheXamlTexts.
        /// </summary>
        private static string Status(string input) => Run(input).Last().Split(" | ").Last();

        [Fact]
        public void StartShowsTheXamlTexts()
        {
            Assert.Equal(new[] { "X: 0 | Y: 0 | Z: 0 | Touch Points: 0 | Locked" }, Run(""));
        }

        [Fact]
        public void ReadingShowsInXYZ()
        {
            Assert.StartsWith("X: 0.5 | Y: -1 | Z: 0.25 | ", Run("accel 0.5 -1 0.25").Last());
        }

        [Fact]
        public void FingersCountAndALiftShowsThePeak()
        {
            string[] lines = Run("press 1 100 500\npress 2 120 500\nrelease 1 100 500");
            // lines[2] follows the second press and lines[3] follows the release.
            Assert.Contains("Touch Points: 2 /// NA", lines[2]);
            Assert.Contains("Touch Points: 0 /// 2", lines[3]);
        }

        [Fact]
        public void TiltThenFlickUnlocks()
        {
            Assert.Equal("Unlocked with 2 fingers RIGHT",
                Status(Tilt + "press 1 100 500\npress 2 120 500\nmove 1 250 500\nrelease 1 400 500\nrelease 2 420 500"));
        }

        [Theory]
        [InlineData("release 1 0 500", "LEFT")]
        [InlineData("release 1 400 800", "DOWN")]
        [InlineData("release 1 400 200", "UP")]
        [InlineData("release 1 700 800", "RIGHT")]
        public void FlickDirectionsUnlockAndDiagonalsReadAsHorizontal(string release, string word)
        {
            // With the press at (400, 500), a release at (700, 800) moves 300 on both axes and is
            // expected to read as RIGHT.
            Assert.Equal("Unlocked with 1 fingers " + word, Status(Tilt + "press 1 400 500\n" + release));
        }

        [Theory]
        [InlineData(Flick, "Locked")]
        [InlineData("accel 0.9 0 0\n" + Flick, "Locked")]
        [InlineData(Tilt + "wait 1700\naccel 0 0 0\n" + Flick, "Locked")]
        [InlineData(Tilt + "press 1 100 500\nmove 1 800 500\nrelease 1 800 500", "Locked")]
        [InlineData(Tilt + "press 1 100 500\nrelease 1 150 500", "Magnitude: 1.118033988749895")]
        public void NoUnlockWithoutARecentTiltAndAFlickOf300(string input, string status)
        {
            Assert.Equal(status, Status(input));
        }

        [Fact]
        public void CancelClearsTheCountAndShowsThePeak()
        {
            Assert.Contains("Touch Points: 0 /// 2", Run("press 1 100 500\npress 2 120 500\ncancel 2").Last());
        }
    }
}
