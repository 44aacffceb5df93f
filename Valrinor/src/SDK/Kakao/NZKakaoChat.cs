/*
 * Wraps Kakao chat data held in string-keyed dictionaries. NZKakaoChatInfo reads one chat's fields
 * on demand, and NZKakaoChatResponse reads a total count and converts its list entry into
 * NZKakaoChatInfo objects once, when it is constructed.
 */
using System.Collections.Generic;
using Valrinor.Internal;

namespace Valrinor.SDK.Kakao
{
    public sealed class NZKakaoChatInfo : NZObject<string, object>
    {
        static readonly string keyChatId = "chatId";
        static readonly string keyTitle = "title";
        static readonly string keyImageUrl = "imageUrl";
        static readonly string keyMemberCount = "memberCount";

        internal NZKakaoChatInfo(Dictionary<string, object> dic) : base(dic) { }

        /// <summary>
        /// -1 is passed as the fallback for chatId and memberCount, and null for the string fields.
        /// </summary>
        public long chatId { 
            get { 
                return this.GetValueOrDefault<string, long>(keyChatId, -1);
            }
        }
        public string title {
            get { 
                return this.GetValueOrDefault<string, string>(keyTitle, null);
            }
        }
        public string imageUrl {
            get {
                return this.GetValueOrDefault<string, string>(keyImageUrl, null);
            }
        }

        public int memberCount {
            get { 
                return this.GetValueOrDefault<string, int>(keyMemberCount, -1);
            }
        }
    }

    public sealed class NZKakaoChatResponse : NZObject<string, object>
    {
        internal static readonly string keyTotalCount = "totalCount";
        internal static readonly string keyChatInfoList = "chatInfoList";

        /// <summary>
        /// BuildSubitems runs in the constructor, so the list is fixed at construction while
        /// totalCount is read from the dictionary on each access.
        /// </summary>
        internal NZKakaoChatResponse(Dictionary<string, object> dic) : base(dic) { BuildSubitems(); }

        public int totalCount {
            get { 
                return this.GetValueOrDefault<string, int>(keyTotalCount, -1);
            }
        }

        public List<NZKakaoChatInfo> chatInfoList {
            get;
            private set;
        }

        private void BuildSubitems()
        {
            chatInfoList = new List<NZKakaoChatInfo>();
            // The entry must be a Dictionary<string, object>[]. An array of another element type,
            // such as object[], fails this cast and the constructor throws.
            foreach (var item in (Dictionary<string, object>[])this[keyChatInfoList])
                chatInfoList.Add(new NZKakaoChatInfo(item));
        }
    }
}
