using Xunit;

namespace Tests {
    public class TextFormatterTests : GameTest {
        // saved records and config floats are read with a comma for the decimal mark too
        [Fact]
        public void FloatsParseWithACommaDecimalMark() {
            Assert.Equal(512.5f, TextFormatter.ConvertStringToFloat("512,5"));
        }

        // timers show the two largest units
        [Theory]
        [InlineData(5f, "05{3}")]
        [InlineData(65f, "01{2} 05{3}")]
        [InlineData(3725f, "01{1} 02{2}")]
        [InlineData(90061f, "01{0} 01{1}")]
        public void TimersShowTheTwoLargestUnits(float seconds, string shown) {
            string expected = string.Format(shown, TextPresets.Get(TextPresets.TEXT_FORMATTER_D), TextPresets.Get(TextPresets.TEXT_FORMATTER_H),
                TextPresets.Get(TextPresets.TEXT_FORMATTER_M), TextPresets.Get(TextPresets.TEXT_FORMATTER_S));
            Assert.Equal(expected, TextFormatter.FormatTimeHhmmss(seconds));
        }
    }
}
