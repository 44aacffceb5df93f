/*
 * Sends two invitation requests to the native layer through InterfaceBroker: one shows a
 * share-coupon popup and one shows an invitation web view. Each request has a blocking form that
 * builds its parameters and acquires the result. Each also has a callback form that runs the
 * blocking form through Async.RunAsync and passes the result to the callback.
 */
using Valrinor.Internal;
using Valrinor.SDK.Internal;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Valrinor.SDK
{
    /// 초대 관련 API
    public class NZInvitation
    {
        /// <summary>
        /// This private blocking form is reached only through the public callback overload, which
        /// wraps it in Async.RunAsync.
        /// </summary>
        private static NZResult ShowShareCouponPopup()
        {
            using (new Logger())
            {
                return InterfaceBroker.Request("Valrinor://Invitation.showShareCouponPopup", () =>
                {
                    Dictionary<string, object> requestParam = new Dictionary<string, object>();
                    // The request needs no parameters, but the broker is still given an empty
                    // dictionary.
                    return requestParam;
                }).Acquire(false);
            }
        }

        /// <summary>
        /// 공유 팝업창을 띄우는 요청
        /// </summary>
        /// <param name="callback"></param>
        public static void ShowShareCouponPopup(Action<NZResult> callback)
        {
            Async.RunAsync(() =>
            {
                return ShowShareCouponPopup();
            }, callback);
        }

        /// <summary>
        /// 초대 웹뷰를 띄우도록 요청
        /// </summary>
        public static NZResult<string> ShowInvitationWebView()
        {
            using (new Logger())
            {
                return InterfaceBroker.Request<string>("Valrinor://Invitation.showInvitationWebView", () =>
                {
                    Dictionary<string, object> requestParam = new Dictionary<string, object>();
                    return requestParam;
                }, (code, description, content) =>
                {
                    // On success the deep link URL comes from the "deepLinkUrl" content key; any
                    // other code gives a null value.
                    if (code == NZResult.NZResultCode.Success)
                        return (string)content["deepLinkUrl"];
                    else
                        return null;
                }).Acquire(false);
            }
        }

        /// <summary>
        /// 초대 웹뷰를 띄우는 요청(async)
        /// </summary>
        public static void ShowInvitationWebView(Action<NZResult<String>> callback)
        {
            // The blocking overload runs inside Async.RunAsync, and its NZResult<string> is handed
            // to callback.
            Async.RunAsync<string>(() =>
            {
                return ShowInvitationWebView();
            }, callback);
        }
    }
}
