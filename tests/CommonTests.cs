using TormeTix.Common;
using Xunit;

namespace braleLix.Tests
{
    public class CommonTests
    {
        [Fact]
        public void HexConversionPadsToWholeWords()
        {
            Assert.Equal("00FF", TormeTixCommonMethods.FormatToZeroPadding(TormeTixCommonMethods.ConvertDecimalToHex("255")));
            Assert.Equal("12345", TormeTixCommonMethods.ConvertDecimalToHex("12345x").Substring(0, 5));
        }
    }
}
