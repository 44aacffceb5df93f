using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK
{
    /// <summary>
    /// 뉴 약관 모듈.
    /// </summary>
    public sealed class NZTerms
    {
        /// <summary>
        /// 서비스 약관의 키.
        /// </summary>
        public static readonly string TermsCodeService = "E001";

        /// <summary>
        /// 개인정보 약관의 키.
        /// </summary>
        public static readonly string TermsCodePrivacy = "E002";

        /// <summary>
        /// 플레이어 마케팅 수신동의 약관의 키.
        /// </summary>
        public static readonly string TermsCodePushPlayer = "N002";

        /// <summary>
        /// 야간 수신동의 약관의 키.
        /// </summary>
        public static readonly string TermsCodePushNight = "N003";

        /// <summary>
        /// 약관 개정됨 여부 체크.
        /// </summary>
        public static bool hasNewTerms
        {
            get
            {
                // Every read sends a new request and blocks on it. Nothing is cached, so keep the
                // value in a local instead of reading it repeatedly.
                return InterfaceBroker.Request<bool>("Valrinor://Terms.hasNewTerms",
                    // build
                    () => new Dictionary<string, object>()
                    ,
                    // parse
                    (code, description, contents) =>
                    {
                        // Unboxing throws if "hasNewTerms" is missing or not a bool.
                        return (bool)contents["hasNewTerms"];
                    }
                ).Acquire(false).content;
            }
        }

        /// <summary>
        /// 약관 버전 정보 가져오기.
        /// </summary>
        public static string termsVersion
        {
            get
            {
                return InterfaceBroker.Request<string>("Valrinor://Terms.getTermsVersion",
                    // build
                    () => new Dictionary<string, object>()
                    ,
                    // parse
                    (code, description, contents) =>
                    {
                        // Yields null if "termsVersion" is present with a null value. A missing
                        // key throws.
                        return (string)contents["termsVersion"];
                    }
                ).Acquire(false).content;
            }
        }

        /// <summary>
        /// 약관 표시 화면 보여주기.
        /// </summary>
        /// <param name="termsCode">약관의 키</param>
        public static void ShowTermsView(string termsCode)
        {
            using (new Logger())
            {
                // The request is never acquired, so this returns without waiting for or reporting
                // the outcome.
                InterfaceBroker.Request("Valrinor://Terms.showTermsView",
                    // build
                    () => new Dictionary<string, object>()
                    {
                        { "termsCode", termsCode },
                    }
                );
            }
        }

        /// <summary>
        /// 약관 동의 정보 저장하기.
        /// </summary>
        /// <param name="termsVersion">약관 버전</param>
        /// <param name="agreements">약관 동의 여부 정보</param>
        /// <returns>처리 결과</returns>
        public static NZResult SaveAgreement(string termsVersion, Dictionary<string, bool> agreements)
        {
            // The blocking overload has to run on a worker thread. The callback overload below
            // provides one.
            Async.EnsureWorkerThread();
            using (new Logger())
            {
                // The version is sent with the agreements so they are saved against that terms
                // version.
                var task = InterfaceBroker.Request("Valrinor://Terms.saveAgreement",
                    // build
                    () => new Dictionary<string, object>()
                    {
                        { "agreements", agreements },
                        { "termsVersion", termsVersion },
                    }
                );
                return task.Acquire(false);
            }
        }

        /// <summary>
        /// 약관 동의 정보 저장하기.
        /// </summary>
        /// <param name="termsVersion">약관 버전</param>
        /// <param name="agreements">약관 동의 여부 정보</param>
        /// <param name="callback">비동기 처리 후, 전달될 callback</param>
        public static void SaveAgreement(string termsVersion, Dictionary<string, bool> agreements, System.Action<NZResult> callback)
        {
            // Routing through Async.RunAsync meets the worker-thread requirement of the blocking
            // overload.
            Async.RunAsync(() => NZTerms.SaveAgreement(termsVersion, agreements), callback);
        }
    }
}
