using com.bravoro.zendetro.client;
using Xunit;

namespace ProTrader.Tests.Branding
{
    public class BrandingTests
    {
        [Fact]
        public void AbsentImageYieldsNull()
        {
            Assert.Null(Resources.getBmp("resources.absent.png"));
        }
    }
}
