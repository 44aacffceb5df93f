/*
 * Checks how NZApplication reads the SDK version and the configuration answered by
 * Application.getConfiguration, and how that configuration derives its Open API URL from the
 * server zone and the server type. The Configuration helper installs a fresh canned answer before
 * each read, so every property access sees the zone and type it was given.
 */
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J03_ConfigurationTests
    {
        public J03_ConfigurationTests()
        {
            Sdk.Simulation();
        }

        /// <summary>
        /// Zone and type are spliced into the JSON verbatim, which lets the tests vary their letter
        /// case and pass values outside the enums.
        /// </summary>
        static NZConfiguration Configuration(string zone, string type)
        {
            Sdk.Answer("Valrinor://Application.getConfiguration", "[200, \"Success\", {\"configuration\": {\"appId\": \"game.app\", \"appSecret\": \"s3cret\", \"appVersion\": \"1.2.3\", \"market\": \"google\", \"debugLevel\": \"Debug\", \"serverType\": \"" + type + "\", \"serverZone\": \"" + zone + "\", \"useGameFramework\": true}}]");
            return NZApplication.configuration;
        }

        [Fact]
        public void SdkVersionAndConfigurationAreReadFromTheAnswer()
        {
            Assert.Equal("2.9.0", NZApplication.sdkVersion);

            var configuration = Configuration("KR", "Live");
            Assert.Equal("game.app", configuration.appId);
            Assert.Equal("s3cret", configuration.appSecret);
            Assert.Equal("1.2.3", configuration.appVersion);
            Assert.Equal("google", configuration.market);
            Assert.Equal(NZConfiguration.NZDebugLevel.Debug, configuration.debugLevel);
            Assert.Equal(NZConfiguration.NZServerType.Live, configuration.serverType);
            Assert.True(configuration.useGameFramework);
        }

        [Fact]
        public void OpenApiUrlFollowsTheZoneAndTheServerType()
        {
            // The expected URLs show that zone and type are matched without regard to case, that
            // kr and global each get their own host, and that a zone such as jp gets an empty URL.
            // An unknown server type reads as Beta.
            Assert.Equal("https://beta-openapi-kr.example/service", Configuration("kr", "Beta").openAPIUrl);
            Assert.Equal("https://openapi-kr.example/service", Configuration("KR", "Live").openAPIUrl);
            Assert.Equal("https://beta-openapi-us-west-1.example/service", Configuration("Global", "Beta").openAPIUrl);
            Assert.Equal("https://live-openapi-us-west-1.example/service", Configuration("global", "live").openAPIUrl);
            Assert.Equal("", Configuration("jp", "Live").openAPIUrl);
            Assert.Equal(NZConfiguration.NZServerType.Beta, Configuration("KR", "unknown").serverType);
        }
    }
}
