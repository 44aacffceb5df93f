/*
 * Opens a URL in an in-app web view through the Utility.showInAppWebView request and reports any
 * deepLinkUrl string that the response carries.
 */
using System;
using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK
{
    public sealed class NZUtility
    {
        public NZUtility()
        {
        }

        /// <summary>
        /// The handler yields deepLinkUrl only when the code is Success and the key is present.
        /// Otherwise it yields null, so a null content does not by itself tell failure apart from
        /// "no deep link".
        /// </summary>
        private static Future<NZResult<string>> _ShowInAppWebView(
            string url,
            Action<NZResult<string>> callback
        )
        {
            using (new Logger())
            {
                return InterfaceBroker
                    .RequestAsync<string>(
                        "Valrinor://Utility.showInAppWebView",
                        () => new Dictionary<string, object>()
                        {
                            { "url", url }
                        },
                        (code, description, content) =>
                        {
                            if (code == NZResult.NZResultCode.Success && content.ContainsKey("deepLinkUrl"))
                                return (string)content["deepLinkUrl"];
                            return null;
                        },
                        null,
                        callback
                    );
            }
        }

        /// <summary>
        /// Calls the builder directly on the calling thread instead of through Async.RunAsync, and
        /// discards the returned future.
        /// </summary>
        public static void ShowInAppWebView(string url)
        {
            _ShowInAppWebView(url, callback: null);
        }

        /// <summary>
        /// Schedules the request through Async.RunAsync, and the deep link or null reaches the
        /// callback.
        /// </summary>
        public static void ShowInAppWebView(string url, Action<NZResult<string>> callback)
        {
            Async.RunAsync(() => _ShowInAppWebView(url, callback));
        }
    }
}
