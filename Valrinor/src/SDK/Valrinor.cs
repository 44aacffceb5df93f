/*
 * Exposes static facades for authentication, coupons and SDK configuration; most calls become a
 * named request through InterfaceBroker, and each returns a Future that synchronous wrappers wait
 * on. Login and Connect take a different route for providers that IntegratedIDProvider reports as
 * integrated. For those, the provider's own login runs in the client first, and the resulting
 * credentials are then sent to the broker as Authorize or ConnectWithAccount. NZAuth keeps one
 * shared static provider, unityAccount, which is set after a successful login or connect. Logout
 * and the unregister calls check that field to choose which path to take.
 */
using System;
using System.Collections.Generic;

using MiniJSON;
using Valrinor.Base;
using Valrinor.SDK.Internal;
using Valrinor.SDK.Internal.IDP;
using Valrinor.Internal;
using UnityEngine;
using Logger = Valrinor.Internal.Logger;

namespace Valrinor.SDK
{
public sealed class NZAuth {
    /// <summary>
    /// Holds the integrated provider account only after the server accepted it (or the authorize
    /// attempt failed only on the network); null means the broker-only paths are used by Logout,
    /// Unregister and RequestUnregister.
    /// </summary>
    private static IntegratedIDProvider _unityAccount;

    internal static IntegratedIDProvider unityAccount {
        get {
            return _unityAccount;
        } set {
            _unityAccount = value;
        }
    }

    public static NZIdpAccount idpAccount {
        get {
            // The parser turns any failure into a null account rather than an error: a null entry
            // is thrown deliberately and caught with everything else, and an entry that is not a
            // dictionary fails the cast and is caught the same way.
            return InterfaceBroker.Request<NZIdpAccount>(
                "Valrinor://Auth.getIdpAccount",
                () => null,
                (code, description, contents) => {
                    try {
                        if (contents["idpAccount"] == null) {
                            throw new Exception();
                        }
                        return new NZIdpAccount((Dictionary<string, object>)contents["idpAccount"]);
                    } catch (Exception) {
                        return null;
                    }
                }
            ).Acquire().content;
        }
    }
    [Obsolete]
    public static NZIdpAccount account {
        get {
            return idpAccount;
        }
    }

    public static bool isAuthorized {
        get {
            // Unlike idpAccount, this parser has no guard, so a missing or non-boolean
            // "isAuthorized" entry is not mapped to false here.
            return InterfaceBroker.Request<bool>(
                "Valrinor://Auth.isAuthorized",
                () => null,
                (code, description, contents) => (bool)contents["isAuthorized"]
            ).Acquire().content;
        }
    }
    [Obsolete("This API is deprecated since 2.8.0, use NZAuth::valrinorAccessToken instead.")]
    public static string accessToken {
        get {
            // Uses the same endpoint as valrinorAccessToken but reads the "accessToken" entry of
            // the reply instead of "valrinorAccessToken".
            return InterfaceBroker.Request<string>(
                "Valrinor://Auth.getValrinorAccessToken",
                () => null,
                (code, description, contents) => (string)contents["accessToken"]
            ).Acquire().content;
        }
    }

    public static string valrinorAccessToken {
        get {
            return InterfaceBroker.Request<string>(
                "Valrinor://Auth.getValrinorAccessToken",
                () => null,
                (code, description, contents) => (string)contents["valrinorAccessToken"]
            ).Acquire().content;
        }
    }

    private static Future<NZResult> _Login(string idpCode, System.Action<NZResult> callback) {
        using (new Logger()) {
            // Integrated providers need a client-side login before the server sees anything, so
            // the broker's login request is bypassed and a Future is produced by hand from the
            // nested callbacks.
            if (IntegratedIDProvider.IsIntegrated(idpCode)) {
                Future<NZResult> ft = new Future<NZResult>();
                var accountCandidate = IntegratedIDProvider.Create(idpCode);
                accountCandidate.Login((result) => {
                    // A false login result is reported as UserCanceled; no account is built and
                    // unityAccount is left as it was.
                    if (!result) {
                        var resultObj = NZResult.Create(NZResult.NZResultCode.UserCanceled);
                        if (callback != null) callback(resultObj);
                        ft.Produce(resultObj);
                        return;
                    }
                    // Only these three values from the provider go into the account, so every
                    // other field that _Authorize reads from NZIdpAccount comes from the account's
                    // own handling of this dictionary.
                    var accountInfo = new Dictionary<string, object> {
                        { "idpCode",    accountCandidate.idpCode    },
                        { "accessToken",accountCandidate.accessToken},
                        { "userId",     accountCandidate.userId     },
                    };
                    var account = new NZIdpAccount(accountInfo);
                    NZAuth.Authorize(account, (authorizeResult) => {
                        // A NetworkFailure still keeps the candidate: for example, with the
                        // provider login succeeding and authorize returning NetworkFailure, the
                        // provider session stays open and unityAccount is set to the candidate.
                        // Any other failure code logs the provider out instead.
                        if (!authorizeResult.isSuccess && authorizeResult.code != NZResult.NZResultCode.NetworkFailure) {
                            // IDP에 붙어있는 계정과 서버에 등록된 계정이 다른 경우 계정 초기화
                            accountCandidate.Logout((logoutResult) => {});
                        } else {
                            NZAuth.unityAccount = accountCandidate;
                        }
                        // The caller's callback runs before the Future is produced, so a thread
                        // waiting in Login(string) resumes only after the callback has returned.
                        if (callback != null) callback(authorizeResult);
                        ft.Produce(authorizeResult);
                    });
                });
                return ft;
            }
            // Providers that are not integrated are handled entirely by the broker's login
            // request, and unityAccount is not touched.
            return InterfaceBroker.RequestAsync(
                "Valrinor://Auth.login",
                () =>
                new Dictionary<string, object> {
                    {
                        "idpCode", idpCode
                    },
                },
                null, callback
            );
        }
    }
    public static NZResult Login(string idpCode) {
        Async.EnsureWorkerThread();
        // Calls Async.EnsureWorkerThread, then waits on the Future; the callback is null here, so
        // the result reaches the caller only through Acquire.
        return _Login(idpCode, null).Acquire(true);
    }
    public static void Login(string idpCode, System.Action<NZResult> callback) {
        _Login(idpCode, callback);
    }

    private static Future<NZResult> _Authorize(NZIdpAccount account, System.Action<NZResult> callback) {
        using (new Logger()) {
            // Sends the account as an explicit list of fields, unlike _ConnectWithAccount, which
            // sends account.AsDictionary().
            return InterfaceBroker.RequestAsync(
                "Valrinor://Auth.authorize",
                () =>
                new Dictionary<string, object> {
                    { "account", new Dictionary<string, object>{
                        {"idpCode",        account.idpCode        },
                        {"userId",         account.idpUserId      },
                        {"accessToken",    account.idpAccessToken },
                        {"nonce",          account.nonce          },
                        {"oculusAppId",    account.oculusAppId    },
                        {"oculusAppSecret",account.oculusAppSecret},
                        {"uuid",           account.uuid           },
                        {"serviceUserId",  account.serviceUserId  },
                        {"sdkVer",         account.sdkVer         },
                        {"clientId",       account.clientId       },
                    }}
                },
                null, callback
            );
        }
    }
    public static NZResult Authorize(NZIdpAccount account) {
        Async.EnsureWorkerThread();
        // Unlike the other synchronous wrappers, this one calls Acquire with no argument.
        return _Authorize(account, null).Acquire();
    }
    public static void Authorize(NZIdpAccount account, System.Action<NZResult> callback){
        _Authorize(account, callback);
    }

    private static Future<NZResult> _ConnectWithAccount(NZIdpAccount account, System.Action<NZResult> callback) {
        using (new Logger()) {
            return InterfaceBroker.RequestAsync(
                "Valrinor://Auth.connectWithAccount",
                () =>
                new Dictionary<string, object> {
                    { "account", account.AsDictionary()
                    }
                },
                null, callback
            );
        }
    }
    /// <summary>
    /// This method is private; it is reached only from the integrated branch of _Connect.
    /// </summary>
    private static void ConnectWithAccount(NZIdpAccount account, System.Action<NZResult> callback) {
        _ConnectWithAccount(account, callback);
    }

    private static Future<NZResult> _Connect(string idpCode, System.Action<NZResult> callback) {
        using (new Logger()) {
            if (IntegratedIDProvider.IsIntegrated(idpCode)) {
                Future<NZResult> ft = new Future<NZResult>();
                var accountCandidate = IntegratedIDProvider.Create(idpCode);
                accountCandidate.Login((result) => {
                    if (!result) {
                        var resultObj = NZResult.Create(NZResult.NZResultCode.UserCanceled);
                        if (callback != null) callback(resultObj);
                        ft.Produce(resultObj);
                        return;
                    }
                    var accountInfo = new Dictionary<string, object> {
                        { "idpCode",    accountCandidate.idpCode    },
                        { "accessToken",accountCandidate.accessToken},
                        { "userId",     accountCandidate.userId     },
                    };
                    var account = new NZIdpAccount(accountInfo);
                    ConnectWithAccount(account, (result2) => {
                        // Any failure logs the provider out, with no exception made for network
                        // errors as in _Login, and the previous unityAccount is kept.
                        if (!result2.isSuccess) {
                            accountCandidate.Logout((logoutResult) => {});
                        } else {
                            unityAccount = accountCandidate;
                        }
                        // send result to caller
                        ft.Produce(result2);
                        if (callback != null) callback(result2);
                    });
                });
                return ft;
            }
            return InterfaceBroker.RequestAsync(
                "Valrinor://Auth.connect",
                () => new Dictionary<string, object> {
                    {
                        "idpCode", idpCode
                    },
                },
                null, callback
            );
        }
    }

    public static NZResult Connect(string idpCode) {
        Async.EnsureWorkerThread();
        return _Connect(idpCode, null).Acquire(true);
    }
    public static void Connect(string idpCode, System.Action<NZResult> callback) {
        _Connect(idpCode,callback);
    }

    private static Future<NZResult> _Unauthorize(System.Action<NZResult> callback) {
        using (new Logger()) {
            // Sends only the broker request; it does not touch unityAccount or the provider
            // session, which _Logout and _Unregister handle themselves.
            return InterfaceBroker.RequestAsync(
                "Valrinor://Auth.unauthorize",
                () => new Dictionary<string, object>(),
                null, callback
            );
        }
    }
    public static NZResult Unauthorize() {
        Async.EnsureWorkerThread();
        return _Unauthorize(null).Acquire(true);
    }
    public static void Unauthorize(System.Action<NZResult> callback) {
        _Unauthorize(callback);
    }

    private static Future<NZResult> _Logout(System.Action<NZResult> callback) {
        using (new Logger()) {
            // With an integrated account, the local provider state is cleared first through
            // ResetUnityAccount, and only then is the server session dropped through Unauthorize.
            // The broker's logout request is not sent on this path.
            if (unityAccount != null) {
                Future<NZResult> ft = new Future<NZResult>();
                ResetUnityAccount();
                Unauthorize(result => {
                    // Here the Future is produced before the caller's callback runs.
                    ft.Produce(result);
                    if (callback != null) callback(result);
                });
                return ft;
            }
            return InterfaceBroker.RequestAsync(
                "Valrinor://Auth.logout",
                () => new Dictionary<string, object>(),
                null, callback
            );
        }
    }
    public static NZResult Logout() {
        Async.EnsureWorkerThread();
        return _Logout(null).Acquire(true);
    }
    public static void Logout(System.Action<NZResult> callback) {
        _Logout(callback);
    }

    private static Future<NZResult> _Unregister(System.Action<NZResult> callback) {
        using (new Logger()) {
            // For an integrated account, the server session is unauthorized first. The provider's
            // unregistration is then started without waiting for it, and its result is ignored.
            // The caller therefore receives the Unauthorize result, not the unregister result.
            if (unityAccount != null) {
                Future<NZResult> ft = new Future<NZResult>();
                Unauthorize(result => {
                    // unityAccount is read when the Unauthorize callback runs, not when
                    // _Unregister was called, so it depends on nothing having cleared the field in
                    // between.
                    unityAccount.Unregister(_=>{});
                    unityAccount = null;
                    if (callback != null) callback(result);
                    ft.Produce(result);
                });
                return ft;
            }
            return InterfaceBroker.RequestAsync(
                "Valrinor://Auth.unregister",
                () => new Dictionary<string, object>(),
                null, callback
            );
        }
    }
    public static NZResult Unregister() {
        Async.EnsureWorkerThread();
        return _Unregister(null).Acquire(true);
    }
    public static void Unregister(Action<NZResult> callback) {
        _Unregister(callback);
    }

    private static Future<NZResult> _RequestUnregister(System.Action<NZResult> callback) {
        using (new Logger()) {
            // The integrated branch is the same as in _Unregister; the two methods differ only in
            // the broker request sent when no integrated account is held.
            if (unityAccount != null) {
                Future<NZResult> ft = new Future<NZResult>();
                Unauthorize(result => {
                    unityAccount.Unregister(_=>{});
                    unityAccount = null;
                    if (callback != null) callback(result);
                    ft.Produce(result);
                });
                return ft;
            }
            return InterfaceBroker.RequestAsync(
                "Valrinor://Auth.requestUnregister",
                () => new Dictionary<string, object>(),
                null, callback
            );
        }
    }
    public static NZResult RequestUnregister() {
        Async.EnsureWorkerThread();
        return _RequestUnregister(null).Acquire(true);
    }
    public static void RequestUnregister(Action<NZResult> callback) {
        _RequestUnregister(callback);
    }

    /// <summary>
    /// Logs the provider out without waiting for the result, clears the shared field and removes
    /// the stored last provider code. When the field is already null, it only logs a warning and
    /// changes nothing else, so calling it twice is harmless.
    /// </summary>
    internal static void ResetUnityAccount() {
        if (unityAccount == null) {
            NZDebug.Warning("NZAuth::ResetUnityAccount : account already null");
            return;
        }
        NZDebug.Verbose("NZAuth::ResetUnityAccount");
        unityAccount.Logout(_=>{});
        unityAccount = null;
        PlayerPrefs.DeleteKey("NZ_LastIdpCode");
    }
}


public sealed class NZCoupon {

    /// <summary>
    /// Sends an empty request and has only an asynchronous public form; there is no blocking
    /// overload for this call.
    /// </summary>
    private static Future<NZResult> _ShowCouponPopup(System.Action<NZResult> callback) {
        using (new Logger()) {
            return InterfaceBroker.RequestAsync(
                "Valrinor://Coupon.showCouponPopup",
                () => new Dictionary<string, object>(),
                null, callback
            );
        }
    }
    public static void ShowCouponPopup(Action<NZResult> callback) {
        _ShowCouponPopup(callback);
    }

    private static Future<NZResult> _UseCoupon(string couponCode, System.Action<NZResult> callback) {
        using (new Logger()) {
            return InterfaceBroker.RequestAsync(
                "Valrinor://Coupon.useCoupon",
                () => new Dictionary<string, object>{
                    {"couponCode", couponCode}
                },
                null, callback
            );
        }
    }
    public static NZResult UseCoupon(string couponCode) {
        Async.EnsureWorkerThread();
        return _UseCoupon(couponCode, null).Acquire();
    }
    public static void UseCoupon(string couponCode, Action<NZResult> callback) {
        _UseCoupon(couponCode, callback);
    }

    /// <summary>
    /// Mirrors _NZCouponResultCode value for value as static readonly ints; nothing links the two,
    /// so a code added or changed in one must be copied to the other by hand.
    /// </summary>
    public class NZCouponResultCode {
        public static readonly int CouponInvalid = 403;
        public static readonly int CouponUsed = 460;
        public static readonly int CouponSoldout = 461;
        public static readonly int CouponExpired = 462;
        public static readonly int CouponExceed = 463;
        public static readonly int CouponNotOwner = 464;
        public static readonly int CouponInProgressing = 465;
        public static readonly int CouponServerError = 503;
    }
    public enum _NZCouponResultCode : int {
        CouponInvalid       = 403,
        CouponUsed          = 460,
        CouponSoldout       = 461,
        CouponExpired       = 462,
        CouponExceed        = 463,
        CouponNotOwner      = 464,
        CouponInProgressing = 465,
        CouponServerError   = 503,
    }
}

/// <summary>
/// Wraps a string-keyed dictionary and exposes typed, read-only settings over it; every getter
/// looks up its key on each access, so it reflects the dictionary's current contents.
/// </summary>
[Serializable]
public sealed class NZConfiguration : NZObject<string, object> {
    /// <summary>
    /// These key names are the dictionary entries each property reads, so renaming one changes
    /// which entry the matching property reads.
    /// </summary>
    private static readonly string keyAppId = "appId";
    private static readonly string keyAppSecret = "appSecret";
    private static readonly string keyAppVersion = "appVersion";
    private static readonly string keyMarket = "market";
    private static readonly string keyDebugLevel = "debugLevel";
    private static readonly string keyServerType = "serverType";
    private static readonly string keyServerZone = "serverZone";
    private static readonly string keyUseGameFramework = "useGameFramework";
    public enum NZDebugLevel : int {
        None = 0,
        Verbose = 1, Debug = 2, Error = 3
    }
    public enum NZServerType : int {
        Beta = 0,
        Live = 1
    };
    internal NZConfiguration() {}
    internal NZConfiguration(Dictionary<string, object> dic)
    :base(dic) {}
    public string appId {
        get { return this.GetValueOrDefault<string,string>(keyAppId); }
    }
    public string appSecret {
        get { return this.GetValueOrDefault<string,string>(keyAppSecret); }
    }
    public string appVersion {
        get { return this.GetValueOrDefault<string,string>(keyAppVersion); }
    }
    public string market {
        get { return this.GetValueOrDefault<string,string>(keyMarket); }
    }
    public NZDebugLevel debugLevel {
        // Falls back to Verbose, not None, when the entry is missing.
        get { return this.GetValueOrDefault<string,NZDebugLevel>(keyDebugLevel, NZDebugLevel.Verbose); }
    }
    public NZServerType serverType {
        // Falls back to Beta when the entry is missing, so a configuration without a server type
        // goes to the beta endpoints.
        get { return this.GetValueOrDefault<string,NZServerType>(keyServerType, NZServerType.Beta); }
    }
    internal string serverZone {
        // Falls back to "KR" when the entry is missing; openAPIUrl compares this value after
        // lower-casing it.
        get { return this.GetValueOrDefault<string,string>(keyServerZone, "KR"); }
    }
    public bool useGameFramework {
        get { return this.GetValueOrDefault<string, bool>(keyUseGameFramework, false); }
    }
    internal string openAPIUrl{
        get {
            // The zone match ignores case, so "KR", "Kr" and "kr" all select the same branch. For
            // example, an empty configuration gives the default zone "KR" and the default type
            // Beta, which returns the first URL.
            if (this.serverZone.ToLower() == "kr") {
                if (serverType == NZServerType.Beta) {
                    return "https://beta-openapi-kr.example/service";
                } else if (serverType == NZServerType.Live) {
                    return "https://openapi-kr.example/service";
                }
            } else if (this.serverZone.ToLower() == "global") {
                if (serverType == NZServerType.Beta) {
                    return "https://beta-openapi-us-west-1.example/service";
                } else if (serverType == NZServerType.Live) {
                    return "https://live-openapi-us-west-1.example/service";
                }
            }
            // Reached when the zone is neither "kr" nor "global" after lower-casing, or when the
            // server type is a value other than Beta or Live. Callers get an empty string rather
            // than an exception and must check for it.
            NZDebug.Warning("getOpenAPIUrl : Unknown ServerZone");
            return "";
        }
    }
}

}
