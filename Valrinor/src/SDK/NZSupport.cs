using System;
using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK
{
    /// <summary>
    /// 게임 지원 기능을 제공 하는 모듈.
    /// 고객센터 및 운영정책/이벤트 화면을 보기 위한 기능이 포함되어 있습니다.
    /// 이 모듈이 제공 하는 화면들은 게임의 담당자가 Valrinor LiveOps에서 설정할 수 있습니다.
    /// </summary>
    public sealed class NZSupport
    {
        /// <summary>
        /// 고객센터 화면을 표시한다.
        /// </summary>
        public static void ShowCSView()
        {
            using (new Logger())
            {
                // The result of the request is not returned, so callers learn of neither success
                // nor failure.
                InterfaceBroker.Request(
                    "Valrinor://Support.showCSView",
                    () => new Dictionary<string, object>()
                );
            }
        }

        /// <summary>
        /// 운영정책 화면을 표시한다. <see cref="NZSupport.ShowNoticeView(string)">ShowNoticeView(string)</see>를 사용해주세요
        /// </summary>
        [Obsolete]
        public static void ShowNoticeView()
        {
            // Same request as ShowNoticeView(string), but without a noticeKey.
            using (new Logger())
            {
                InterfaceBroker.Request(
                    "Valrinor://Support.showNoticeView",
                    () => new Dictionary<string, object>()
                );
            }
        }

        /// <summary>
        /// 운영정책 화면을 표시한다.
        /// </summary>
        public static void ShowNoticeView(string noticeKey)
        {
            using (new Logger())
            {
                InterfaceBroker.Request(
                    "Valrinor://Support.showNoticeView",
                    () => new Dictionary<string, object>()
                        {
                            { "noticeKey", noticeKey },
                        }
                );
            }
        }
        /// <summary>
        /// Show operation policy screen.
        /// </summary>
        /// <param name="callback">For receiving the result of async operation</param>
        private static void _ShowNoticeView(Action<NZResult<string>> callback)
        {
            using (new Logger())
            {
                // Sends no noticeKey. The content is the "deepLinkUrl" entry, and it is null on
                // failure or when that entry is absent.
                InterfaceBroker.RequestAsync(
                    "Valrinor://Support.showNoticeView",
                    () => new Dictionary<string, object>()
                    ,
                    (code, description, contents) =>
                    {
                        if ((code == NZResult.NZResultCode.Success) && contents.ContainsKey("deepLinkUrl"))

                            return (string)contents["deepLinkUrl"];
                        else
                            return null;

                    }
                    , null, callback
                );
            }
        }

        public static void ShowNoticeView(Action<NZResult<string>> callback)
        {
            // Unlike the other callback overloads, this does not go through Async.RunAsync, so the
            // request starts on the calling thread.
            _ShowNoticeView(callback);
        }

        /// <summary>
        /// 이벤트 화면을 표시한다.
        /// </summary>
        public static void ShowEventView(string eventKey)
        {
            using (new Logger())
            {
                InterfaceBroker.Request(
                    "Valrinor://Support.showEventView",
                    () => new Dictionary<string, object>()
                        {
                            { "eventKey", eventKey },
                        }
                );
            }
        }
    }
}
