/*
 * Presents the reward state of one invitation as typed read-only properties over a string-keyed
 * dictionary. Each property reads one key through the base-class lookup and falls back to null for
 * text or -1 for the user id.
 */
using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK.Kakao
{
    public sealed class NZKakaoInvitationState : NZObject<string, object>
    {
        /// <summary>
        /// Only code in this assembly can construct a state object.
        /// </summary>
        internal NZKakaoInvitationState(Dictionary<string, object> dic) : base(dic) {}

        private static readonly string keyPlayerId = "playerId";
        public string playerId { get { return this.GetValueOrDefault<string, string>(keyPlayerId, null); } }

        private static readonly string keyUserId = "userId";
        public long userId { get { return this.GetValueOrDefault<string, long>(keyUserId, -1); } }

        private static readonly string keySenderReward = "senderReward";
        public string senderReward { get { return this.GetValueOrDefault<string, string>(keySenderReward, null); } }

        private static readonly string keySenderRewardState = "senderRewardState";
        /// <summary>
        /// Each reward and its state are stored under separate keys and read independently, so
        /// either one can be null while the other is set.
        /// </summary>
        public string senderRewardState { get { return this.GetValueOrDefault<string, string>(keySenderRewardState, null); } }

        private static readonly string keyReceiverReward = "receiverReward";
        public string receiverReward { get { return this.GetValueOrDefault<string, string>(keyReceiverReward, null); } }

        private static readonly string keyReceiverRewardState = "receiverRewardState";
        public string receiverRewardState { get { return this.GetValueOrDefault<string, string>(keyReceiverRewardState, null); } }

        private static readonly string keyCreatedAt = "createdAt";
        /// <summary>
        /// createdAt is returned as the stored string, with no conversion to a time value.
        /// </summary>
        public string createdAt { get { return this.GetValueOrDefault<string, string>(keyCreatedAt, null); } }
    }
}
