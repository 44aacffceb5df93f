/*
 * Checks that online push messages raised on the native side reach the registered listeners on the
 * main thread, and that NZApplication.Initialize removes listeners registered before it.
 */
using System.Collections.Generic;
using Valrinor.SDK;
using Valrinor.Base;
using Xunit;
using Server = ValrinorImpl.SDK.NZSession;

namespace Valrinor.Tests
{
    public class J20_OnlinePushTests
    {
        public J20_OnlinePushTests()
        {
            Sdk.Native();
        }

        [Fact]
        public void OnlinePushMessagesReachTheListenersUntilStartUpClearsThem()
        {
            var first = new List<object>();
            var second = new List<object>();
            // The listener asserts that it runs on the main thread.
            NZSession.RegisterOnlinePushListener(message => { Assert.True(NZAsyncManager.isMainThread); first.Add(message["event"]); });
            Server.PushOnlineMessage(new Dictionary<string, object> { { "event", "raid" } });
            Sdk.Until(() => first.Count == 1);
            Assert.Equal("raid", first[0]);

            Sdk.OnMain(() => NZApplication.Initialize());
            NZSession.RegisterOnlinePushListener(message => second.Add(message["event"]));
            Server.PushOnlineMessage(new Dictionary<string, object> { { "event", "sale" } });
            Sdk.Until(() => second.Count == 1);
            // The listener registered before Initialize got no second message.
            Assert.Single(first);
        }
    }
}
