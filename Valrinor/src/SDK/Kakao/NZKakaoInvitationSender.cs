/*
 * Presents an invitation sender's data from a string-keyed dictionary as typed read-only
 * properties, using the same lookup-with-fallback pattern as the other wrappers here. Each
 * property read does its own lookup.
 */
using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK.Kakao
{
    public sealed class NZKakaoInvitationSender : NZObject<string, object>
    {
        /// <summary>
        /// Only code in this assembly can construct a sender.
        /// </summary>
        internal NZKakaoInvitationSender(Dictionary<string, object> dic) : base(dic) {}

        private static readonly string keyPlayerId = "playerId";
        public string playerId { get { return this.GetValueOrDefault<string, string>(keyPlayerId, null); } }

        private static readonly string keyEventId = "eventId";
        /// <summary>
        /// eventId and userId are read as long, while the event's own id is read as int. Both fall
        /// back to -1 when no usable value is found.
        /// </summary>
        public long eventId { get { return this.GetValueOrDefault<string, long>(keyEventId, -1); } }

        private static readonly string keyInvitationUrl = "invitationUrl";
        public string invitationUrl { get { return this.GetValueOrDefault<string, string>(keyInvitationUrl, null); } }

        private static readonly string keyUserId = "userId";
        public long userId { get { return this.GetValueOrDefault<string, long>(keyUserId, -1); } }

        private static readonly string keyProfileImageUrl = "profileImageUrl";
        public string profileImageUrl { get { return this.GetValueOrDefault<string, string>(keyProfileImageUrl, null); } }

        private static readonly string keyNickname = "nickname";
        /// <summary>
        /// Text fields fall back to null, so callers must check before using them.
        /// </summary>
        public string nickname { get { return this.GetValueOrDefault<string, string>(keyNickname, null); } }

        private static readonly string keyTotalReceiversCount = "totalReceiversCount";
        /// <summary>
        /// Falls back to -1, not 0, so a missing count can be told apart from an empty one.
        /// </summary>
        public int totalReceiversCount { get { return this.GetValueOrDefault<string, int>(keyTotalReceiversCount, -1); } }
    }
}
