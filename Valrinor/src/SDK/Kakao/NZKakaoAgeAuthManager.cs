using System;
using System.Collections.Generic;
using Valrinor.Base;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK.Kakao
{
    /// <summary>
    /// All members are static, and nothing is stored between calls.
    /// </summary>
    public class NZKakaoAgeAuthManager
    {
        /// <summary>
        /// 카카오 인증 상태
        /// </summary>
        public enum NZKakaoAgeAuthStatus
        {
            /// <summary>
            /// Values follow declaration order: None is 0, Verified 1 and Expired 2. None is also
            /// what CheckAgeAuthOnPurchase returns when the request does not succeed, so it can
            /// mean either a missing status or a failed call.
            /// </summary>
            None = 0,
            Verified,
            Expired
        }

        /// <summary>
        /// 카카오 CI 가져오기
        /// </summary>
        public static string CI
        {
            get
            {
                using (new Logger())
                {
                    // Only .content of the acquired result is returned, so the result code is
                    // dropped and a failed request shows up only as null. On success the reply
                    // must hold a string under "ci", or the cast fails.
                    return InterfaceBroker.Request<string>("Valrinor://KakaoUserProfile.getCI",
                                                            () => new Dictionary<string, object>(),
                                                            (code, description, contents) => {
                                                                if (code == NZResult.NZResultCode.Success)
                                                                {
                                                                    return (string)contents["ci"];
                                                                }
                                                                return null;
                                                            },
                                                            null).Acquire().content;
                }
            }
        }

        /// <summary>
        /// 카카오 인증 날짜
        /// </summary>
        public static string authenticatedAt
        {
            get
            {
                using (new Logger())
                {
                    // Same shape as CI: the date comes back as the raw string from the reply,
                    // unparsed, and null stands for any non-success code.
                    return InterfaceBroker.Request<string>("Valrinor://KakaoUserProfile.getAuthenticatedAt",
                                                            () => new Dictionary<string, object>(),
                                                            (code, description, contents) => {
                                                                if (code == NZResult.NZResultCode.Success)
                                                                {
                                                                    return (string)contents["authenticatedAt"];
                                                                }
                                                                return null;
                                                            },
                                                            null).Acquire().content;
                }
            }
        }

        /// <summary>
        /// [동기] 제한 연령에 따른 풀 휴식 알림 띄워줘야 하는지 체크 (true:표시해주어야하는 연령대)
        /// </summary>
        /// <returns>제한 연령에 따른 풀 휴식 알림 Flag</returns>
        public static NZResult<bool> CheckAgeAuth()
        {
            using (new Logger())
            {
                // Unlike the properties, the whole NZResult is returned. Callers can therefore
                // tell a failed request (code not Success, content false) from a real false
                // answer, as long as they check the code.
                return InterfaceBroker.Request<bool>("Valrinor://KakaoAgeAuthManager.checkAgeAuth",
                                                      () => new Dictionary<string, object>(),
                                                      (code, description, contents) => {
                                                          if (code == NZResult.NZResultCode.Success)
                                                          {
                                                              return (bool)contents["needToShow"];
                                                          }
                                                          return false;
                                                      },
                                                      null).Acquire();
            }
        }

        /// <summary>
        /// [비동기] 제한 연령에 따른 풀 휴식 알림 띄워줘야 하는지 체크 (true:표시해주어야하는 연령대)
        /// </summary>
        /// <param name="callback">callback 제한 연령에 따른 풀 휴식 알림 Flag</param>
        public static void CheckAgeAuth(Action<NZResult<bool>> callback)
        {
            // The request, logging and conversion are exactly those of the synchronous overload
            // above, whose NZResult is handed to callback.
            Async.RunAsync(     () => { return CheckAgeAuth(); },
                            callback);
        }

        /// <summary>
        /// [동기] 로그인 시 카카오 인증 유무 확인
        /// </summary>
        /// <returns>NZResult.NZResultCode.Success : 유효함, NZResult.NZResultCode.AuthDataExpired : 유효하지 않음</returns>
        public static NZResult CheckAgeAuthOnLogin()
        {
            using (new Logger())
            {
                // No converter is given, so the outcome is carried only by the result code and the
                // reply contents are not read.
                return InterfaceBroker.Request("Valrinor://KakaoAgeAuthManager.checkAgeAuthOnLogin",
                                               () => new Dictionary<string, object>(),
                                               null).Acquire();
            }
        }

        /// <summary>
        /// [비동기] 로그인 시 카카오 인증 유무 확인
        /// </summary>
        /// <param name="callback">NZResult.NZResultCode.Success : 유효함, NZResult.NZResultCode.AuthDataExpired : 유효하지 않음</param>
        public static void CheckAgeAuthOnLogin(Action<NZResult> callback)
        {
            // Delegates to the synchronous CheckAgeAuthOnLogin and passes its NZResult on to
            // callback.
            Async.RunAsync(     () => { return CheckAgeAuthOnLogin(); },
                            callback);
        }

        /// <summary>
        /// [동기] 결제 시 카카오 인증 유무 확인
        /// </summary>
        /// <returns>카카오 인증 상태</returns>
        public static NZResult<NZKakaoAgeAuthStatus> CheckAgeAuthOnPurchase()
        {
            using (new Logger())
            {
                return InterfaceBroker.Request<NZKakaoAgeAuthStatus>("Valrinor://KakaoAgeAuthManager.checkAgeAuthOnPurchase",
                                                      () => new Dictionary<string, object>(),
                                                      (code, description, content) => {
                                                          if (code == NZResult.NZResultCode.Success)
                                                          {
                                                              // Enum.Parse with ignoreCase true maps the string to
                                                              // a member by name regardless of case, e.g.
                                                              // "verified" or "VERIFIED" both give Verified (1). A
                                                              // name that matches no member makes Enum.Parse
                                                              // throw, and so does a null value.
                                                              NZKakaoAgeAuthManager.NZKakaoAgeAuthStatus ageAuthStatus = (NZKakaoAgeAuthStatus)Enum.Parse(typeof(NZKakaoAgeAuthStatus), (string)content["ageAuthStatus"], true);
                                                              // The parsed status is logged at verbose level
                                                              // before being returned.
                                                              NZDebug.Verbose("CheckAgeAuthOnPurchase : " + ageAuthStatus.ToString());
                                                              return ageAuthStatus;
                                                          }
                                                          // A non-success code falls back to None (0).
                                                          return NZKakaoAgeAuthStatus.None;
                                                      },
                                                      null).Acquire();
            }
        }

        /// <summary>
        /// [비동기] 결제 시 카카오 인증 유무 확인
        /// </summary>
        /// <param name="callback">카카오 인증 상태</param>
        public static void CheckAgeAuthOnPurchase(Action<NZResult<NZKakaoAgeAuthStatus>> callback)
        {
            // Delegates to the synchronous CheckAgeAuthOnPurchase, so parsing failures surface
            // there.
            Async.RunAsync(     () => { return CheckAgeAuthOnPurchase(); },
                            callback);
        }

        /// <summary>
        /// [동기] 구매 인증 요청 - 인증 성공 시 callback으로 인증된 CI를 넘김
        /// </summary>
        /// <returns>인증된 CI</returns>
        public static NZResult<string> ShowAgeAuthDialog()
        {
            using (new Logger())
            {
                // Returns the CI from the reply on success and null otherwise, wrapped in the full
                // NZResult so the code stays visible to the caller.
                return InterfaceBroker.Request<string>("Valrinor://KakaoAgeAuthManager.showAgeAuthDialog",
                                                      () => new Dictionary<string, object>(),
                                                      (code, description, contents) => {
                                                          if (code == NZResult.NZResultCode.Success)
                                                          {
                                                              return (string)contents["ci"];
                                                          }
                                                          return null;
                                                      },
                                                      null).Acquire();
            }
        }

        /// <summary>
        /// [비동기] 구매 인증 요청 - 인증 성공 시 callback으로 인증된 CI를 넘김
        /// </summary>
        /// <param name="callback">인증된 CI</param>
        public static void ShowAgeAuthDialog(Action<NZResult<string>> callback)
        {
            // Delegates to the synchronous ShowAgeAuthDialog and passes its NZResult on to
            // callback.
            Async.RunAsync(     () => { return ShowAgeAuthDialog(); },
                            callback);
        }
    }
}
