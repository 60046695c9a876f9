using Lordevan.Common;
using Xunit;

namespace CookDiary.Tests
{
    public class StringGeneratorTests
    {
        [Fact]
        public void Placeholder()
        {
            Assert.True(true);
        }
    }
}
