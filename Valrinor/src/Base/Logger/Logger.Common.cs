/*
 * String constants: channel name prefixes used to build logger channel names, and the subscribe
 * and publish key values.
 */
using UnityEngine;

namespace Valrinor.Base.Logger
{
    internal class ChannelPrefix
    {
        public static readonly string HerenowDiscovery = "herenow";
        public static readonly string Log              = "log";
    }

    internal class Keys
    {
        public static readonly string SubscribeKey = "YOUR_SUBSCRIBE_KEY";
        public static readonly string PublishKey   = "YOUR_PUBLISH_KEY";
    }

} // namespace
