/*
 * Checks that GetJson reads both quoted and bare header values, and that Unicodetostr turns one
 * escape into its character.
 */
using Xunit;

namespace DocDown3_net40.Tests
{
    public class RuleTests
    {
        [Fact]
        public void ChunkHeaderValuesAndTextEscapesAreRead()
        {
            // Mixes a quoted value after a space with bare numbers.
            string header = "{\"totalPage\": \"12\",\"fromPage\":6,\"toPage\":10}";
            Assert.Equal("12", crifanLib.GetJson(header, "\"totalPage\""));
            Assert.Equal("10", crifanLib.GetJson(header, "\"toPage\""));
            using (var form = new frmMain())
            {
                Assert.Equal("中", form.Unicodetostr("\\u4e2d"));
                Assert.Equal("A", form.Unicodetostr("\\u0041"));
            }
        }
    }
}
