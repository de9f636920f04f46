using com.bravoro.zendetro.util;
using Xunit;

namespace ProTrader.Tests.Branding
{
    public class BrandingTests
    {
        // brending.dll is loaded the way the programs load it: through the core's branding loader,
        // from the folder of the build, then asked for its rules, a URL and an image.
        [Fact]
        public void BrandingPlugInGivesRulesUrlsAndImages()
        {
            ProTrader.Tests.Screens.Branding.Load();

            Assert.Equal("1", ImageLists.GetBrending("brending").BrendingRules["FUNCTION_MULTI_CONNECTION"]);
            Assert.Equal(com.bravoro.zendetro.client.Const.analysisURL, Const.getAnalysisURL("brending", "demo"));
            Assert.NotNull(Resources.getBmp("resources.builder.icons.Build.ico"));
            Assert.Null(Resources.getBmp("resources.builder.icons.NoSuchImage.ico"));
        }
    }
}
