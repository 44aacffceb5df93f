/*
 * Checks that push settings are read and switched per option. The option constant is sent as its
 * string value ("player", "night") and the enable flag as a boolean, through the blocking getter
 * and both forms of EnablePush.
 */
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J13_PushTests
    {
        public J13_PushTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void PushIsReadAndEnabledByOption()
        {
            Sdk.Answer("Valrinor://Push.isEnablePush", "[200, \"Success\", {\"enable\": false}]");
            // IsEnablePush returns the bool directly and needs no worker.
            Assert.False(NZPush.IsEnablePush(NZPush.PushOptionPlayer));
            Assert.Equal("player", Sdk.Sent("Valrinor://Push.isEnablePush")["pushOption"]);

            Assert.Equal(200, Sdk.Worker(() => NZPush.EnablePush(NZPush.PushOptionNight, true)).code);
            var sent = Sdk.Sent("Valrinor://Push.enablePush");
            Assert.Equal("night", sent["pushOption"]);
            Assert.Equal(true, sent["enable"]);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZPush.EnablePush(NZPush.PushOptionPlayer, false, done)).code);
            Assert.Equal(false, Sdk.Sent("Valrinor://Push.enablePush")["enable"]);
        }
    }
}
