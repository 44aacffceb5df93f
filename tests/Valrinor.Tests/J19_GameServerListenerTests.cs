/*
 * Drives the native layer's game server directly to check listener dispatch. Messages and
 * connection changes raised on the implementation side must reach each registered public listener.
 * Unregistering removes only the given delegate. A listener may unregister itself while it is
 * being called without stopping delivery to the others. Implementation connection states and
 * result codes are translated into the public enum and result codes on the way.
 */
using System;
using System.Collections.Generic;
using Valrinor.SDK;
using Xunit;
using Server = ValrinorImpl.SDK.NZGameServer;
using State = Valrinor.SDK.NZGameServer.NZGameServerState;

namespace Valrinor.Tests
{
    public class J19_GameServerListenerTests
    {
        public J19_GameServerListenerTests()
        {
            // Native mode is used so that the implementation-side server calls reach the public
            // listeners.
            Sdk.Native();
        }

        [Fact]
        public void MessagesAndConnectionStatesReachEachRegisteredListener()
        {
            var first = new List<string>();
            var second = new List<string>();
            Action<string, Dictionary<string, object>> one = (uri, message) => first.Add(uri + " " + message["text"]);
            Action<string, Dictionary<string, object>> two = (uri, message) => second.Add(uri + " " + message["text"]);
            NZGameServer.RegisterGameServerMessageListener(one);
            NZGameServer.RegisterGameServerMessageListener(two);
            Server.SendMessage("/chat", new Dictionary<string, object> { { "text", "hi" } });
            // Both listeners receive the one message, which each formats as its URI followed by
            // the text.
            Sdk.Until(() => first.Count == 1 && second.Count == 1);
            Assert.Equal("/chat hi", first[0]);

            NZGameServer.UnregisterGameServerMessageListener(one);
            Server.SendMessage("/chat", new Dictionary<string, object> { { "text", "bye" } });
            Sdk.Until(() => second.Count == 2);
            // The unregistered listener still has only its first entry.
            Assert.Single(first);
            NZGameServer.UnregisterGameServerMessageListener(two);
            Action<string, Dictionary<string, object>> once = null;
            // A delegate that removes itself needs the variable assigned first, hence the null
            // declaration above.
            once = (uri, message) => { NZGameServer.UnregisterGameServerMessageListener(once); first.Add(uri); };
            NZGameServer.RegisterGameServerMessageListener(once);
            NZGameServer.RegisterGameServerMessageListener(two);
            Server.SendMessage("/chat", new Dictionary<string, object> { { "text", "again" } });
            // Waiting on the second listener and then finding first at 2 shows that the
            // self-removing listener ran once and the listener after it was still called.
            Sdk.Until(() => second.Count == 3);
            Assert.Equal(2, first.Count);
            NZGameServer.UnregisterGameServerMessageListener(two);

            var states = new List<Tuple<State, NZResult>>();
            Action<State, NZResult> listener = (state, result) => states.Add(Tuple.Create(state, result));
            NZGameServer.RegisterGameServerConnectionListener(listener);
            // CONNECTION_FAILED with code 2004 is translated to State.ConnectionFailed and
            // NZResultCode.ServerConnectionFailed, keeping the description.
            Server.ChangeConnectionState(Server.NZGameServerConnectionState.CONNECTION_FAILED, new ValrinorImpl.SDK.NZResult(2004, "refused"));
            Server.ChangeConnectionState(Server.NZGameServerConnectionState.CONNECTED, new ValrinorImpl.SDK.NZResult(200));
            Sdk.Until(() => states.Count == 2);
            Assert.Equal(State.ConnectionFailed, states[0].Item1);
            Assert.Equal(NZResult.NZResultCode.ServerConnectionFailed, states[0].Item2.code);
            Assert.Equal("refused", states[0].Item2.description);
            Assert.Equal(State.Connected, states[1].Item1);

            NZGameServer.UnregisterGameServerConnectionListener(listener);
            Action<State, NZResult> leaving = null;
            leaving = (state, result) => NZGameServer.UnregisterGameServerConnectionListener(leaving);
            NZGameServer.RegisterGameServerConnectionListener(leaving);
            NZGameServer.RegisterGameServerConnectionListener(listener);
            Server.ChangeConnectionState(Server.NZGameServerConnectionState.CONNECTED, new ValrinorImpl.SDK.NZResult(200));
            // leaving removes itself while the change is dispatched, and listener, registered
            // after it, still records the third state.
            Sdk.Until(() => states.Count == 3);
            NZGameServer.UnregisterGameServerConnectionListener(listener);
            // With both listeners unregistered, this change must reach neither.
            Server.ChangeConnectionState(Server.NZGameServerConnectionState.DISCONNECTED, new ValrinorImpl.SDK.NZResult(200));
            var probe = new List<State>();
            NZGameServer.RegisterGameServerConnectionListener((state, result) => probe.Add(state));
            Server.ChangeConnectionState(Server.NZGameServerConnectionState.DISCONNECTED, new ValrinorImpl.SDK.NZResult(200));
            // The last entry is checked rather than a count, so the assertion holds whether or not
            // probe also saw the change raised before it was registered.
            Sdk.Until(() => probe.Count > 0);
            Assert.Equal(State.Disconnected, probe[probe.Count - 1]);
            // states stays at 3, showing that the unregistered listener received neither
            // disconnection.
            Assert.Equal(3, states.Count);
        }
    }
}
