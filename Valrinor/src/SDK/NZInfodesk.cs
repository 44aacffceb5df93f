/*
 * Wraps the Infodesk response dictionary from the broker as typed, read-only views: update and
 * service status, latest version, store URL, an option map and a list of notices. Every read of
 * currentInfodesk sends a request. On success it builds an NZInfodesk from the "infodesk" entry,
 * and that constructor runs BuildSubitems once to turn the nested option dictionary and the notice
 * entries into NZInfodeskAppOption and NZInfodeskNotice objects. The scalar properties look up the
 * underlying dictionary on each access, while notices and appOption hold the objects built at
 * construction. RegisterWhitelist is a separate request that sends a device nickname, in blocking
 * and callback forms.
 */
using System;
using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;
using Async=Valrinor.SDK.Internal.Async;

namespace Valrinor.SDK
{
    [Serializable]
    public sealed class NZInfodesk: NZObject<string, object>
    {
        /// <summary>
        /// These key strings name entries in the broker's dictionary; if one stops matching, the
        /// property that reads it silently returns its default.
        /// </summary>
        static readonly string keyAppUpdateStatus = "appVerStatus";
        static readonly string keyAppLatestVersion = "verRecent";
        static readonly string keyAppServiceStatus = "svcStatus";
        static readonly string keyMarketUrl = "marketUrl";
        static readonly string keyNotices = "notices";
        static readonly string keyAppOption = "appOption";


        /// <summary>
        /// appUpdateStatus never returns None, because its switch maps missing and unrecognised
        /// values to Latest.
        /// </summary>
        public enum NZInfodeskAppUpdateStatus {
            None = 0,
            Latest = 1,
            UpdateRecommended = 2,
            UpdateRequired = 3
        }

        public enum NZInfodeskAppServiceStatus {
            None = 0,
            Ready = 1,
            Open = 2,
            Close = 3
        }

        [Serializable]
        public sealed class NZInfodeskAppOption : NZObject<string, object>
        {
            /// <summary>
            /// Built only by BuildSubitems, from the "appOption" entry or from an empty dictionary
            /// when that entry is missing or null.
            /// </summary>
            internal NZInfodeskAppOption(Dictionary<string, object> dic): base(dic) {}

            static readonly string keyAgreementUrl = "termsOfServiceUrl";
            static readonly string keyAgreementVersion = "termsOfServiceVersion";

            /// <summary>
            /// Reads any option by its raw key as a string, with null as the default; e.g.
            /// Get("termsOfServiceUrl") looks up exactly that key.
            /// </summary>
            public string Get(string key) {
                return this.GetValueOrDefault<string,string>(key, null);
            }
        }

        [Serializable]
        public sealed class NZInfodeskNotice : NZObject<string, object>
        {
            public enum NZActionOnClose {
                None = 0,
                Terminate = 1
            }

            public enum NZDisplayRule {
                None = 0,
                Once = 1,
                Daily = 2,
                Always = 3
            }

            /// <summary>
            /// Built from one element of the notices collection; each property looks up its key
            /// again on every access.
            /// </summary>
            internal NZInfodeskNotice(Dictionary<string, object> dic): base(dic) {}

            static readonly string keyNoticeId = "noticeId";
            static readonly string keyMessage = "msg";
            static readonly string keyLink = "link";
            static readonly string keyDisplayRule = "displayRule";
            static readonly string keyActionOnClose = "actionOnClose";

            public string noticeId {
                get { return this.GetValueOrDefault<string,string>(keyNoticeId, null); }
            }

            public string message {
                get { return this.GetValueOrDefault<string,string>(keyMessage, null); }
            }

            public string link {
                get { return this.GetValueOrDefault<string,string>(keyLink, null); }
            }

            public NZActionOnClose actionOnClose {
                get { return this.GetValueOrDefault<string, NZActionOnClose>(keyActionOnClose, NZActionOnClose.None); }
            }

            /// <summary>
            /// With no displayRule entry a notice counts as Always, whereas a missing actionOnClose
            /// gives None.
            /// </summary>
            public NZDisplayRule displayRule {
                get { return this.GetValueOrDefault<string, NZDisplayRule>(keyDisplayRule, NZDisplayRule.Always); }
            }
        }

        /// <summary>
        /// Leaves notices and appOption null, because BuildSubitems runs only in the dictionary
        /// constructor.
        /// </summary>
        internal NZInfodesk() {}
        internal NZInfodesk(Dictionary<string, object> dic): base(dic) { BuildSubitems(); }

        /// <summary>
        /// Each read issues a new broker request and returns a new object. It waits on the result
        /// with Acquire(false) and returns null when the call fails or yields no dictionary.
        /// </summary>
        public static NZInfodesk currentInfodesk {
            get {
                var request = "Valrinor://Infodesk.getCurrentInfodesk";
                Func<Dictionary<string, object>> request_contents = () => null;
                // On success the payload must hold an "infodesk" entry that is a
                // Dictionary<string,object>, or the lookup or cast throws; any other code maps to
                // null.
                Func<int, string, Dictionary<string, object>, Dictionary<string, object>> response_contents = (code, description, contents) => {
                    if(code == NZResult.NZResultCode.Success)
                        return (Dictionary<string, object>)contents["infodesk"];
                    else
                        return null;
                };

                Dictionary<string, object> dic = InterfaceBroker.Request(request, request_contents, response_contents).Acquire(false).content;
                if (dic == null) {
                    return null;
                } else {
                    return new NZInfodesk(dic);
                }
            }
        }

        public NZInfodeskAppUpdateStatus appUpdateStatus {
            get { 
                // A missing entry reads as the empty string, which falls to the default branch;
                // e.g. "updateRequired" gives UpdateRequired, while "" or any unknown string gives
                // Latest.
                var status = this.GetValueOrDefault<string,string>(keyAppUpdateStatus, string.Empty);
                switch (status) {
                case "noNeedToUpdate":
                    return NZInfodeskAppUpdateStatus.Latest;
                case "updateRecommended":
                    return NZInfodeskAppUpdateStatus.UpdateRecommended;
                case "updateRequired":
                    return NZInfodeskAppUpdateStatus.UpdateRequired;
                default:
                    return NZInfodeskAppUpdateStatus.Latest;
                }
            }
        }

        public NZInfodeskAppServiceStatus appServiceStatus {
            get {
                // A missing service status reads as Open.
                return this.GetValueOrDefault<string,NZInfodeskAppServiceStatus>(keyAppServiceStatus, NZInfodeskAppServiceStatus.Open);
            }
        }


        public string appLatestVersion {
            // A missing version reads as "0.0.0".
            get { return this.GetValueOrDefault<string,string>(keyAppLatestVersion, "0.0.0"); }
        }

        public string marketUrl {
            get { return this.GetValueOrDefault<string,string>(keyMarketUrl, null); }
        }

        private List<NZInfodeskNotice> _notices;
        public List<NZInfodeskNotice> notices {
            get { return _notices; }
            internal set { _notices = value; }
        }

        private NZInfodeskAppOption _appOption;
        public NZInfodeskAppOption appOption {
            get { return _appOption; }
            internal set { _appOption = value; }
        }
        
        private void BuildSubitems() {
            // The trailing ?? covers an entry that is present but null, so appOption is always set
            // once this line runs.
            appOption = new NZInfodeskAppOption(this.GetValueOrDefault<string, Dictionary<string,object>>(keyAppOption, new Dictionary<string,object>()) ?? new Dictionary<string,object>());
            // notices is assigned an empty list before the early return, so a missing or null
            // "notices" entry yields an empty list rather than null.
            notices = new List<NZInfodeskNotice>();

            IEnumerable<object> noticeItems = null;
            if (!this.ContainsKey(keyNotices) || this[keyNotices] == null) return;
            // The collection may arrive as a typed dictionary array or an object array; any other
            // type is read as List<object>. These exact-type checks choose which of the three to
            // request.
            if(this[keyNotices].GetType() == typeof(Dictionary<string, object>[])) {
                noticeItems = this.GetValueOrDefault<string, Dictionary<string,object>[]>(keyNotices, new Dictionary<string,object>[0]);
            } else if(this[keyNotices].GetType() == typeof(object[])) {
                noticeItems = this.GetValueOrDefault<string, object[]>(keyNotices, new object[0]);
            } else {
                noticeItems = this.GetValueOrDefault<string, List<object>>(keyNotices, new List<object>());
            }

            // Each element must be a Dictionary<string,object>; any other element makes the cast
            // throw, and the constructor fails with it.
            foreach (var n in noticeItems) {
                notices.Add(new NZInfodeskNotice((Dictionary<string,object>)n));
            }
        }

        #region External APIs

        /// <summary>
        /// Sends the nickname under "deviceNickname" and passes null as the response function, so
        /// no payload is read.
        /// </summary>
        public static NZResult RegisterWhitelist(string deviceNickname)
        {
            Func<Dictionary<string, object>> request_contents = () => {
                var contents = new Dictionary<string, object>();
                contents.Add("deviceNickname", deviceNickname);
                return contents;
            };

            using (new Logger()) {
                return InterfaceBroker.Request("Valrinor://Infodesk.registerWhitelist", request_contents, null).Acquire(false);
            }
        }

        /// <summary>
        /// Runs the blocking overload through Async.RunAsync and hands its NZResult to callback.
        /// </summary>
        public static void RegisterWhitelist(string deviceNickname, Action<NZResult> callback)
        {
            Async.RunAsync(() => RegisterWhitelist(deviceNickname), callback);
        }

        #endregion
    }
}
