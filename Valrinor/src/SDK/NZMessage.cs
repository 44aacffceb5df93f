/*
 * Models a mailbox message, along with the broker calls that page through, count, mark and delete
 * messages. LoadMessages turns a flag set and a page key into a request, and its response function
 * builds an NZMessageResponse that holds NZMessage objects. Each NZMessage constructor runs
 * BuildSubitems, which parses the items into NZItem objects and then copies the nested "message"
 * dictionary up to the top level, where the property getters find those fields. MarkAsReadMessages
 * and DeleteMessages send the messages' dictionaries and, on success, rewrite the state entry of
 * those same objects. Each blocking call begins with Async.EnsureWorkerThread, and each callback
 * overload runs its blocking counterpart through Async.RunAsync.
 */
using System;
using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;
using Async=Valrinor.SDK.Internal.Async;

namespace Valrinor.SDK
{
    public sealed class NZMessage: NZObject<string, object>
    {
        /// <summary>
        /// The values are distinct bits so they can be combined; e.g. Read | Unread = 0x3, and
        /// LoadMessages sends one name for each set bit.
        /// </summary>
        [Flags]
        public enum NZMessageState {
            Unread = 0x1,
            Read = 0x2,
            Expired = 0x4,
            Deleted = 0x8,
        }

        /// <summary>
        /// Receives the fields of NZMessageResponse as separate arguments, spread out by the
        /// matching LoadMessages overload.
        /// </summary>
        public delegate void LoadMessageCallback(NZResult result, List<NZMessage> messages, long nextPageKey, int maxCount, int totalCount);

        public enum _NZMessageResultCode
        {
            MessageBoxIdNotFound = 461,
        }

        public class NZMessageResultCode
        {
            /// <summary>
            /// Exposes the enum value 461 as a plain int, for comparison with integer result codes.
            /// </summary>
            public static readonly int MessageBoxIdNotFound = (int)_NZMessageResultCode.MessageBoxIdNotFound;
        }

        /// <summary>
        /// PageKeyInit is long.MaxValue. PageKeyEnd is -1, which is the value NZMessageResponse
        /// starts with and keeps when the request fails.
        /// </summary>
        public static readonly long PageKeyInit = long.MaxValue;   
        public static readonly long PageKeyEnd  = -1;


		public static readonly string SenderIdCoupon = "coupon";
		public static readonly string SenderIdPromotion = "promotion";
		public static readonly string SenderIdAdmin = "admin";
		public static readonly string SenderIdNotice = "notice";
		public static readonly string SenderIdAchievement = "achievement";
		public static readonly string SenderIdTournament = "tournament";

        static readonly string keyMessage = "message";
        static readonly string keyMessageId = "messageId";
        static readonly string keyMessageBoxId = "messageBoxId";
        /// <summary>
        /// MarkAsReadMessages and DeleteMessages also write to the "state" key after a successful
        /// call.
        /// </summary>
        static readonly string keyMessageState = "state";
        static readonly string keySenderId = "senderId";
        static readonly string keyTitle = "title";
        static readonly string keyBody = "body";
        static readonly string keyItems = "items";

        static readonly string keyConfirmedTime = "confirmedTime";
        static readonly string keyExpiryTime = "expiredTime";
        static readonly string keyResourceMap = "resourceMap";

        /// <summary>
        /// Filled only by the LoadMessages response function; a failed request leaves an empty
        /// list, nextPageKey at -1 and both counts at 0.
        /// </summary>
        public sealed class NZMessageResponse {
            internal NZMessageResponse() {
                nextPageKey = PageKeyEnd;
                messages = new List<NZMessage>();
            }

            private long _nextPageKey;
            public long nextPageKey {
                get { return _nextPageKey; }
                internal set { _nextPageKey = value; }
            }

            private List<NZMessage> _messages;
            public List<NZMessage> messages {
                get { return _messages; }
                private set { _messages = value; }
            }

            private int _maxCount;
            public int maxCount {
                get { return _maxCount; }
                internal set { _maxCount = value; }
            }

            private int _totalCount;
            public int totalCount {
                get { return _totalCount; }
                internal set { _totalCount = value; }
            }
        }

        /// <summary>
        /// Runs BuildSubitems so that items and the copied message fields exist from construction
        /// on.
        /// </summary>
        internal NZMessage(Dictionary<string, object> dic): base(dic) { BuildSubitems(); }

        /// <summary>
        /// Blocks until the broker answers. nextPageKey and count are sent unchanged, and
        /// messageBoxId goes under "messageBoxId".
        /// </summary>
        public static NZResult<NZMessageResponse> LoadMessages(string messageBoxId, NZMessageState states, long nextPageKey, int count)
        {
            Async.EnsureWorkerThread();
            using (new Logger()) {
                var request = "Valrinor://Message.loadMessages";
                Func<Dictionary<string, object>> request_contents = () => {
                    // Flag names are added in the fixed order Read, Unread, Deleted, Expired; e.g.
                    // states = Unread | Expired (0x5) sends ["Unread", "Expired"], and 0 sends an
                    // empty list.
                    List<string> strstates = new List<string>();
                    if ((states & NZMessageState.Read)    != 0) strstates.Add(NZMessageState.Read.ToString());
                    if ((states & NZMessageState.Unread)  != 0) strstates.Add(NZMessageState.Unread.ToString());
                    if ((states & NZMessageState.Deleted) != 0) strstates.Add(NZMessageState.Deleted.ToString());
                    if ((states & NZMessageState.Expired) != 0) strstates.Add(NZMessageState.Expired.ToString());

                    var contents = new Dictionary<string, object>();
                    contents.Add("pageKey", nextPageKey);
                    contents.Add("states", strstates);
                    contents.Add("count", count);
                    contents.Add("messageBoxId", messageBoxId);
                    return contents;
                };
                // Builds a response for every code, and fills it from the payload only on success.
                Func<int, string, Dictionary<string, object>, NZMessageResponse> response_contents = (code, description, contents) => {
                    NZMessageResponse response = new NZMessageResponse();
                    if (code == NZResult.NZResultCode.Success) {
                        // Convert.ToInt64 and Convert.ToInt32 accept any boxed numeric type,
                        // unlike a direct unboxing cast.
                        response.nextPageKey = Convert.ToInt64(contents["nextPageKey"]);
                        response.maxCount = Convert.ToInt32(contents["maxCount"]);
                        response.totalCount = Convert.ToInt32(contents["totalCount"]);
                        // The length is read through an object[] view, while the loop needs the
                        // array to actually be Dictionary<string,object>[]; an empty array skips
                        // the loop.
                        if(((object[])contents["messages"]).Length > 0) {
                            foreach (var message in (Dictionary<string, object>[])contents["messages"]) {
                                response.messages.Add(new NZMessage(message));
                            }
                        }
                    }
                    return response;
                };

                return InterfaceBroker.Request(request, request_contents, response_contents).Acquire(false);
            }
        }

        /// <summary>
        /// Copies result.content into the out parameters; offset is passed on as the page key.
        /// </summary>
        public static NZResult LoadMessages(string messageBoxId, NZMessageState states, long offset, int count, out List<NZMessage> messages, out long nextPageKey, out int maxCount, out int totalCount)
        {
            var result = LoadMessages(messageBoxId, states, offset, count);

            messages = result.content.messages;
            nextPageKey = result.content.nextPageKey;
            maxCount = result.content.maxCount;
            totalCount = result.content.totalCount;

            return result;
        }

        public static void LoadMessages(string messageBoxId, NZMessageState states, long offset, int count, Action<NZResult<NZMessageResponse>> callback)
        {
            Async.RunAsync(() => LoadMessages(messageBoxId, states, offset, count), callback);
        }

        /// <summary>
        /// The callback gets the result together with its content fields as separate arguments.
        /// </summary>
        public static void LoadMessages(string messageBoxId, NZMessageState states, long offset, int count, LoadMessageCallback callback)
        {
            Async.RunAsync(() => LoadMessages(messageBoxId, states, offset, count), result => callback(result, result.content.messages, result.content.nextPageKey, result.content.maxCount, result.content.totalCount));
        }

        /// <summary>
        /// Returns the value under "messageCount", or 0 for any non-success code.
        /// </summary>
        public static NZResult<int> LoadUnreadMessageCount(string messageBoxId)
        {
            Async.EnsureWorkerThread();
            using (new Logger()) {
                var request = "Valrinor://Message.loadUnreadMessageCount";
                Func<Dictionary<string, object>> request_contents = () => {
                    var contents = new Dictionary<string, object>();
                    contents.Add("messageBoxId", messageBoxId);
                    return contents;
                };
                Func<int, string, Dictionary<string, object>, int> response_contents = (code, description, contents) => {
                    // The (int) cast is an unboxing, so the payload value must be a boxed int; a
                    // long or double there throws InvalidCastException.
                    if (code == NZResult.NZResultCode.Success)
                        return (int)contents["messageCount"];
                    else
                        return 0;
                };
                
                return InterfaceBroker.Request(request, request_contents, response_contents).Acquire(false);
            }       
        }

        public static NZResult LoadUnreadMessageCount(string messageBoxId, out int messageCount)
        {
            var result = LoadUnreadMessageCount(messageBoxId);
            messageCount = result.content;
            return result;
        }

        public static void LoadUnreadMessageCount(string messageBoxId, Action<NZResult<int>> callback)
        {
            Async.RunAsync(() => LoadUnreadMessageCount(messageBoxId), callback);
        }

        /// <summary>
        /// Passes both the result and its int content to the two-argument callback.
        /// </summary>
        public static void LoadUnreadMessageCount(string messageBoxId, Action<NZResult, int> callback)
        {
            Async.RunAsync(() => LoadUnreadMessageCount(messageBoxId), result => callback(result, result.content));
        }

        private List<NZItem> _items;
        public List<NZItem> items
        {
            get { return _items; }
            private set { _items = value; }
        }

        /// <summary>
        /// Items are parsed from the top-level "items" entry before the copy. An "items" key inside
        /// "message" therefore overwrites that entry but is never parsed into NZItem objects.
        /// </summary>
        private void BuildSubitems()
        {

            items = new List<NZItem>();

            // A missing entry gives an empty array, and so an empty items list.
            Dictionary<string,object>[] value = this.GetValueOrDefault<string, Dictionary<string,object>[]>(keyItems, new Dictionary<string,object>[0]);

            foreach (var item in value)
                items.Add( new NZItem(item) );

            Dictionary<string,object> content = this.GetValueOrDefault<string, Dictionary<string,object>>(keyMessage, new Dictionary<string,object>());

            // Each nested key is written to the top level and overwrites any existing entry with
            // the same name; e.g. a nested "messageId" becomes what messageId returns.
            foreach (var kv in content) {
                this[kv.Key] = kv.Value;
            }
        }


        /// <summary>
        /// Sends every message's full dictionary under "messages". On success the state entry of
        /// each passed object becomes the string "Read"; on failure the objects are left unchanged.
        /// </summary>
        public static NZResult MarkAsReadMessages(List<NZMessage> messages)
        {
            Async.EnsureWorkerThread();
            using (new Logger()) {
                Func<Dictionary<string, object>> request_contents = () => {
                    var messagelist = new List<Dictionary<string, object>>();
                    foreach (var message in messages)
                        messagelist.Add(message.AsDictionary());

                    var contents = new Dictionary<string, object>();
                    contents.Add("messages", messagelist);
                    return contents;
                };
                Action<int,string> response_contents = (code, description) => {
                    if(code == NZResult.NZResultCode.Success) {
                        foreach (var message in messages)
                            message[keyMessageState] = NZMessageState.Read.ToString();
                    }
                };
                return InterfaceBroker.Request("Valrinor://Message.markAsReadMessages", request_contents, response_contents).Acquire(false);
            }
        }

        public static void MarkAsReadMessages(List<NZMessage> messages, Action<NZResult> callback)
        {
            Async.RunAsync(() => MarkAsReadMessages(messages), callback);
        }

        /// <summary>
        /// Follows the same flow as MarkAsReadMessages but with the deleteMessages request; on
        /// success each state entry is set to "Deleted".
        /// </summary>
        public static NZResult DeleteMessages(List<NZMessage> messages)
        {
            Async.EnsureWorkerThread();
            using (new Logger()) {

                Func<Dictionary<string, object>> request_contents = () => {
                    var messagelist = new List<Dictionary<string, object>>();
                    foreach (var message in messages)
                        messagelist.Add(message.AsDictionary());
                    
                    var contents = new Dictionary<string, object>();
                    contents.Add("messages", messagelist);
                    return contents;
                };
                Action<int,string> response_contents = (code, description) => {
                    if(code == NZResult.NZResultCode.Success) {
                        foreach (var message in messages)
                            message[keyMessageState] = NZMessageState.Deleted.ToString();
                    }
                };
                return InterfaceBroker.Request("Valrinor://Message.deleteMessages", request_contents, response_contents).Acquire(false);
            }
        }

        public static void DeleteMessages(List<NZMessage> messages, Action<NZResult> callback)
        {
            Async.RunAsync(() => DeleteMessages(messages), callback);
        }

        public string messageId {
            get { return this.GetValueOrDefault<string,String>(keyMessageId, null); }
        }

        public string messageBoxId {
            get { return this.GetValueOrDefault<string,String>(keyMessageBoxId, null); }
        }

        /// <summary>
        /// A missing state reads as Expired.
        /// </summary>
        public NZMessageState state {
            get { return this.GetValueOrDefault<string,NZMessageState>(keyMessageState, NZMessageState.Expired); }
        }

        public string senderId {
            get { return this.GetValueOrDefault<string,string>(keySenderId, null); }
        }

        public string title {
            get { return this.GetValueOrDefault<string,string>(keyTitle, null); }
        }

        public string body {
            get { return this.GetValueOrDefault<string,string>(keyBody, null); }
        }

        /// <summary>
        /// readTime reads the "confirmedTime" entry; readTime and expiryTime both default to 0 when
        /// their entry is absent.
        /// </summary>
        public long readTime {
            get { return this.GetValueOrDefault<string, long>(keyConfirmedTime, 0L); }
        }

        public long expiryTime {
            get { return this.GetValueOrDefault<string, long>(keyExpiryTime, 0L); }
        }

        public Dictionary<string, object> resourceMap
        {
            // Returns null when the message has no resource map.
            get { return this.GetValueOrDefault<string,  Dictionary<string,object>>(keyResourceMap, null); }
        }

    }
}
