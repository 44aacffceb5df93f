/*
 * Presents one invitation event's raw key/value data as typed read-only properties. Each property
 * looks up its own key through the base-class GetValueOrDefault call, with a fixed fallback for
 * that key. No value is parsed or cached up front, so each read does a fresh lookup.
 */
using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK.Kakao
{
    public class NZKakaoInvitationEvent : NZObject<string, object>
    {
        /// <summary>
        /// Internal, so only code in this assembly can build an event from raw dictionary data.
        /// </summary>
        internal NZKakaoInvitationEvent(Dictionary<string, object> dic) : base(dic) {}

        private static readonly string keyId = "id";
        /// <summary>
        /// The numeric fallbacks in this class are -1, so an id or count that can't be read comes
        /// back as -1 rather than 0.
        /// </summary>
        public int id { get { return this.GetValueOrDefault<string, int>(keyId, -1); } }

        private static readonly string keyEnabled = "enabled";
        /// <summary>
        /// An event whose flag can't be read comes back as not enabled.
        /// </summary>
        public bool enabled { get { return this.GetValueOrDefault<string, bool>(keyEnabled, false); } }

        private static readonly string keyStartsAt = "startsAt";
        /// <summary>
        /// startsAt and endsAt are returned as the stored strings, with no date parsing, and are
        /// null when the lookup falls back.
        /// </summary>
        public string startsAt { get { return this.GetValueOrDefault<string, string>(keyStartsAt, null); } }

        private static readonly string keyEndsAt = "endsAt";
        public string endsAt { get { return this.GetValueOrDefault<string, string>(keyEndsAt, null); } }

        private static readonly string keyMaxSenderRewardsCount = "maxSenderRewardsCount";
        public int maxSenderRewardsCount { get { return this.GetValueOrDefault<string, int>(keyMaxSenderRewardsCount, -1); } }

        private static readonly string keySenderReward = "senderReward";
        public string senderReward { get { return this.GetValueOrDefault<string, string>(keySenderReward, null); } }

        private static readonly string keyReceiverReward = "receiverReward";
        public string receiverReward { get { return this.GetValueOrDefault<string, string>(keyReceiverReward, null); } }

        private static readonly string keyInvitationUrl = "invitationUrl";
        public string invitationUrl { get { return this.GetValueOrDefault<string, string>(keyInvitationUrl, null); } }

        private static readonly string keyTotalReceiversCount = "totalReceiversCount";
        public int totalReceiversCount { get { return this.GetValueOrDefault<string, int>(keyTotalReceiversCount, -1); } }
    }
}
