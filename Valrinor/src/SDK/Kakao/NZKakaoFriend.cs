using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK.Kakao
{
    public sealed class NZKakaoFriend
    {
        /// <summary>
        /// 카카오 전체 친구 수
        /// </summary>
        public static int totalCount
        {
            get
            {
                using (new Logger())
                {
                    // Only the content is kept, so a failed request reads as 0 friends, the same
                    // as a real count of zero. The cast requires an int in the reply.
                    return InterfaceBroker.Request<int>("Valrinor://KakaoFriend.getTotalCount",
                                                () => new Dictionary<string, object>(),
                                                (code, description, contents) => {
                                                    if (code == NZResult.NZResultCode.Success)
                                                    {
                                                        return (int)contents["totalCount"];
                                                    }
                                                    return 0;
                                                }).Acquire().content;
                }
            }
        }
        /// <summary>
        /// 카카오 친구 목록
        /// </summary>
        public static List<NZKakaoFriendInfo> friendInfoList
        {
            get
            {
                using (new Logger())
                {
                    // A fresh list is built on every read. A failed request gives an empty list
                    // rather than null, so callers cannot tell failure from having no friends.
                    return InterfaceBroker.Request<List<NZKakaoFriendInfo>>("Valrinor://KakaoFriend.getFriendInfoList",
                                                () => new Dictionary<string, object>(),
                                                (code, description, contents) => {
                                                    var list = new List<NZKakaoFriendInfo>();
                                                    if (code == NZResult.NZResultCode.Success)
                                                    {
                                                        // The reply holds an object[], and the foreach casts
                                                        // each element to Dictionary<string, object>, so any
                                                        // other element type throws InvalidCastException.
                                                        foreach(Dictionary<string, object> info in (object[])contents["friendInfoList"])
                                                        {
                                                            list.Add(new NZKakaoFriendInfo(info));
                                                        }
                                                    }
                                                    return list;
                                                }).Acquire().content;
                }
            }
        }

    }

    public sealed class NZKakaoFriendsResponse : NZObject<string, object>
    {
        internal static readonly string keyTotalCount = "totalCount";
        internal static readonly string keyFriendInfoList = "friendInfoList";

        /// <summary>
        /// BuildSubitems runs in the constructor, so friendInfoList is filled once and can only be
        /// replaced from inside the class.
        /// </summary>
        internal NZKakaoFriendsResponse(Dictionary<string, object> dic) : base(dic) { BuildSubitems(); }

        public int totalCount {
            get { 
                return this.GetValueOrDefault<string, int>(keyTotalCount, -1);
            }
        }

        public List<NZKakaoFriendInfo> friendInfoList {
            get;
            private set;
        }

        private void BuildSubitems()
        {
            friendInfoList = new List<NZKakaoFriendInfo>();
            // This expects a Dictionary<string, object>[] under friendInfoList, unlike the
            // object[] read by NZKakaoFriend.friendInfoList.
            foreach (var item in (Dictionary<string, object>[])this[keyFriendInfoList])
                friendInfoList.Add(new NZKakaoFriendInfo(item));
        }
    }

    /// <summary>
    /// Each property looks up its key on every access. The fallbacks passed are 0 for the numeric
    /// ids, false for the flags and null for the strings.
    /// </summary>
    public sealed class NZKakaoFriendInfo : NZObject<string, object>
    {
        /// <summary>
        /// The key strings match the public property names except for isAppRegistered and
        /// isAllowMsg, which read appRegistered and allowMsg.
        /// </summary>
        static readonly string keyId = "id";
        static readonly string keyUuid = "uuid";
        static readonly string keyServiceUserId = "serviceUserId";
        static readonly string keyNickname = "profileNickname";
        static readonly string keyThumbnailImagePath = "profileThumbnailImage";
        static readonly string keyAppRegistered = "appRegistered";
        static readonly string keyAllowMsg = "allowMsg";
        static readonly string keyTalkOs = "talkOs";
        static readonly string keyPlayerId = "playerId";

        internal NZKakaoFriendInfo(Dictionary<string, object> dic) : base(dic) { }

        /// <summary>
        /// Kakao 친구 ID
        /// </summary>
        public long id
        { 
            get { 
                return this.GetValueOrDefault<string, long>(keyId, 0);
            }
        }
        /// <summary>
        /// API에 사용가능한 친구 UUID
        /// </summary>
        public string uuid { 
            get { 
                return this.GetValueOrDefault<string, string>(keyUuid, null);
            }
        }
        /// <summary>
        /// Application에서 독자적으로 운영하는 사용자 식별 ID (-1: 알려지지 않음)
        /// </summary>
        public long serviceUserId {
            get {
                // The fallback passed here is 0, not -1.
                return this.GetValueOrDefault<string, long>(keyServiceUserId, 0);
            }
        }
        /// <summary>
        /// 프로필 닉네임
        /// </summary>
        public string profileNickname {
            get {
                return this.GetValueOrDefault<string, string>(keyNickname, null);
            }
        }
        /// <summary>
        /// 프로필 썸네일 사진 URL
        /// </summary>
        public string profileThumbnailImage {
            get {
                return this.GetValueOrDefault<string, string>(keyThumbnailImagePath, null);
            }
        }
        /// <summary>
        /// 앱 가입 여부
        /// </summary>
        public bool isAppRegistered {
            get {
                return this.GetValueOrDefault<string, bool>(keyAppRegistered, false);
            }
        }
        /// <summary>
        /// 메시지 허용 여부
        /// </summary>
        public bool isAllowMsg {
            get {
                return this.GetValueOrDefault<string, bool>(keyAllowMsg, false);
            }
        }
        /// <summary>
        /// 가입된 디바이스 OS 종류
        /// </summary>
        public string talkOs {
            get {
                return this.GetValueOrDefault<string, string>(keyTalkOs, null);
            }
        }
        /// <summary>
        /// PlayerID
        /// </summary>
        public string playerId { 
            get { 
                return this.GetValueOrDefault<string, string>(keyPlayerId, null);
            }
        }
    }
}
