using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using UnityEngine;

using Valrinor.Base;
using Valrinor.SDK.Mock;
using Valrinor.SDK.Editor;
using Valrinor.SDK.Internal;
using Valrinor.SDK.Internal.IDP;

namespace Valrinor.SDK {
    /// <summary>
    /// Only one instance is allowed per GameObject, and adding it also adds an NZRetain component.
    /// </summary>
    [DisallowMultipleComponent]
    [RequireComponent(typeof(NZRetain))]
    public sealed class NZApplication : MonoBehaviour {
        // MonoBehaviour event handlers will run here.
        internal static NZAsyncManager asyncManager;
        /// <summary>
        /// Static guard that makes the setup in Awake run once per process, however many components
        /// are created or however often Awake is called.
        /// </summary>
        static bool initialized;
        /// <summary>
        /// Set to the component whose Awake performed the one-time setup.
        /// </summary>
        static NZApplication instance;

        /// <summary>
        /// Every read sends a new synchronous request with no parameters and returns the
        /// "sdkVersion" entry of the reply. Nothing is cached.
        /// </summary>
        public static string sdkVersion => InterfaceBroker.Request(
            "Valrinor://Application.getSdkVersion",
            () => null,
            (code, description, contents) => (string)contents["sdkVersion"]
        ).Acquire(false).content;

        /// <summary>
        /// Like sdkVersion, every read sends a new request. The nested "configuration" dictionary
        /// is wrapped in a new NZConfiguration each time.
        /// </summary>
        public static NZConfiguration configuration => InterfaceBroker.Request(
            "Valrinor://Application.getConfiguration",
            () => null,
            (code, description, contents) => {
                var configuration = (Dictionary<string, object>)contents["configuration"];
                return new NZConfiguration(configuration);
            }
        ).Acquire(false).content;

        /// <summary>
        /// Returns at once unless shared data enables simulation. The file holds a JSON array of
        /// objects, each with "uri" and "response". For example, [{"uri":"a","response":"b"}] makes
        /// one DefineResponse("a", "b") call. The path is relative to the current directory, and a
        /// missing file throws.
        /// </summary>
        void LoadPresets()
        {
            if (!NZSharedData.instance.useSimulation)
                return;
            NZDebug.Verbose("[Claim Lock]");
            string fileContents = File.ReadAllText("Assets/Valrinor/Editor/ValrinorPresets.json");
            Dictionary<string, string>[] filesDic = NZJson.JsonToObject<Dictionary<string, string>[]>(fileContents);
            NZDebug.Verbose(fileContents);

            foreach (Dictionary<string, string> file in filesDic)
            {
                TestEnv.DefineResponse(file["uri"], file["response"]);                
            }
            NZDebug.Verbose("[Unclaim Lock]");
        }

        void Awake() {
            NZDebug.Verbose("NZApplication::Awake");

            // Awake is called both by Unity and explicitly from CreateNZSdkObject, so without this
            // guard the log callback and the initializers would be registered twice.
            if (!initialized) {
                initialized = true;
                instance = this;

                NZMock.Initialize();

                /***************************************************************
                 *** CAUTION
                 *
                 * Application.RegisterLogCallbackThreaded() should be called
                 * just once for a lifetime of an application process.
                 * 
                ***************************************************************/
                Application.RegisterLogCallbackThreaded((condition, stackTrace, type) => {
                    // Only exceptions are reported. They are written as a "unityClientCrash" basic
                    // log whose parameters carry the message and the stack trace, with empty
                    // predicate and object. Because the callback is threaded, this may run off the
                    // main thread.
                    if (type == LogType.Exception) {
                        NZDebug.Debug("UnhandledException : " + condition);

                        string subject = "unityClientCrash";
                        string predicate = "";
                        string obj = "";

                        var parameters = new Dictionary<string, object> {
                            { "exception", condition },
                            { "trace", stackTrace }
                        };

                        NZLogBucket.WriteBasicLog(subject, predicate, obj, parameters);
                    }
                });

                // Shared data must be loaded here, because the switch below reads its
                // configuration and LoadPresets reads useSimulation.
                NZSharedData.LoadSharedData(true);
                if (NZSharedData.instance == null)
                    NZDebug.Error("NZSharedData -> null");
                // Maps the configured debug level one to one onto NZDebug's level. A value not
                // listed leaves the current level unchanged.
                switch(NZSharedData.instance.configuration.debugLevel) {
                    case NZConfiguration.NZDebugLevel.Verbose:
                        NZDebug.logLevel = NZDebug.LogLevel.VERBOSE;
                        break;
                    case NZConfiguration.NZDebugLevel.Debug:
                	    NZDebug.logLevel = NZDebug.LogLevel.DEBUG;
                        break;
                    case NZConfiguration.NZDebugLevel.Error:
               		     NZDebug.logLevel = NZDebug.LogLevel.ERROR;
                        break;
                    case NZConfiguration.NZDebugLevel.None:
                	    NZDebug.logLevel = NZDebug.LogLevel.NONE;
                        break;
                }
                // Logged at Debug level, so it is printed only when the chosen level allows it.
                NZDebug.Debug("ValrinorSDK::DebugLevel -> " + NZDebug.logLevel.ToString());

                // The broker is initialized before the ID providers and before LoadPresets
                // registers its canned responses.
                InterfaceBroker.Initialize();

                IntegratedIDProvider.Initialize();
                NZDebug.Verbose("Start SDK");

                // Presets load only in the macOS or Windows editor, and LoadPresets also requires
                // useSimulation.
                if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
                {
                    NZDebug.Verbose("Simulation mode");
                    LoadPresets();
                }
            }
        }

        void OnEnable() {
            // The first enable records its thread as the main thread id, and Unity calls OnEnable
            // on the main thread. Each later enable reuses the same manager but starts another
            // coroutine.
            if (asyncManager == null) {
                asyncManager = new NZAsyncManager();
                NZAsyncManager.mainThreadId = Thread.CurrentThread.ManagedThreadId;
            }

            StartCoroutine(asyncManager.MainThreadActionCoroutine());
            NZDebug.Verbose("NZSdk::OnEnable");
        }

        void OnDisable() {
            // Log NZSdk object disabled.
            NZDebug.Error("Error - NZSdk object disabled.");
        }

        /// <summary>
        /// asyncManager was set in OnEnable, so the component must have been enabled at least once
        /// before quitting.
        /// </summary>
        void OnApplicationQuit() {
            NZDebug.Verbose("OnApplicationQuit");

            asyncManager.OnDisable();
        }

#region ISdk vtable

        /// <summary>
        /// Create NZSdk object for registering event handlers related NZSDK.
        /// </summary>
        internal static void CreateNZSdkObject() {
            // These listeners are unregistered on every call, even when a component already exists
            // and the method returns early.
            NZGameServer.UnregisterGameServerMessageListeners();
            NZGameServer.UnregisterConnectionListeners();
            NZSession.UnregisterOnlinePushListeners();

            if (FindObjectOfType<NZApplication>() != null) return;

            var nzSdkObject = new GameObject("NZSdk");
            var nzSdk = nzSdkObject.AddComponent<NZApplication>();
            // Unity already runs Awake during AddComponent, so this explicit call is a no-op once
            // initialized is set.
            nzSdk.Awake();
        }

        public static void Initialize() {
            CreateNZSdkObject();

            // The request's future is ignored, so Initialize returns without waiting for the
            // native reply.
            InterfaceBroker.Request(
                "Valrinor://Application.initialize",
                () => null
            );            
        }

        /// <summary>
        /// Shared body of the public Start overloads. It blocks on the request, and its bool
        /// content means "authorized".
        /// </summary>
        static NZResult<bool> Start() {
            return InterfaceBroker.Request(
                "Valrinor://Application.start",
                () => null,
                (code, description, contents) => {
                  // Test mode switches logging to verbose whatever the result code, overriding the
                  // configured level.
                  if (contents.ContainsKey("isTestMode") && (bool)contents["isTestMode"])
                  {
                        NZDebug.logLevel = NZDebug.LogLevel.VERBOSE;
                        NZDebug.Warning("isTestMode -> True");
                  }

                  // Any code other than Success yields false.
                  if (code == NZResult.NZResultCode.Success)
                  {
                      var isAuthorized = (bool)contents["isAuthorized"];

                      NZIdpAccount account = NZAuth.idpAccount;

                      // The default is null, so null means no code was ever stored, while "" means
                      // an empty code was stored.
                      var lastIdpCode = PlayerPrefs.GetString("NZ_LastIdpCode", null);
                        NZDebug.Verbose("isAuthorized : " + isAuthorized + " / idpAccountIsNull : " + (account == null));

                      if (lastIdpCode == null) NZDebug.Verbose("NZLastIdpCode -> null.");
                      else NZDebug.Verbose("NZLastIdpCode -> |" + lastIdpCode + "|");
                      // An empty stored code together with no IdP account gives false. Null, or a
                      // non-integrated code, falls through to the native isAuthorized flag.
                      if (lastIdpCode == "" && account == null)
                          return false;
                        // For an integrated provider, a fresh account is created from the stored
                        // code. It is then authorized synchronously with its idpCode, accessToken
                        // and userId.
                        if (lastIdpCode != null && IntegratedIDProvider.IsIntegrated(lastIdpCode))
                        {
                            NZAuth.unityAccount = IntegratedIDProvider.Create(lastIdpCode);

                            if (NZAuth.unityAccount != null && NZAuth.unityAccount.isAuthorized)
                            {
                                var unityAccountParam = new Dictionary<string, object>
                                {
                                    { "idpCode", NZAuth.unityAccount.idpCode },
                                    { "accessToken", NZAuth.unityAccount.accessToken },
                                    { "userId", NZAuth.unityAccount.userId }
                                };

                                account = new NZIdpAccount(unityAccountParam);
                                NZResult
                                    authResult = NZAuth.Authorize(account);

                                if (authResult.isSuccess)
                                    return true;
                                else
                                {
                                    NZDebug.Verbose("NZApplication::Start - Authorize failed (" + authResult.code + ")");
                                    // Only NotAuthorized clears the unity account. Other failure
                                    // codes keep it, so a later Start can try again.
                                    if (authResult.code == NZResult.NZResultCode.NotAuthorized)
                                        NZAuth.ResetUnityAccount();
                                    return false;
                                }
                            }
                            else
                            {
                                NZDebug.Verbose("NZApplication::Start - unityAccount not authorized");
                                return false;
                            }
                        }
                        else
                            return isAuthorized;
                }
                else
                    return false;
                }
            ).Acquire(false);
        }

        /// <summary>
        /// Synchronous variant: isAuthorized copies the result's bool content.
        /// </summary>
        public static NZResult Start(out bool isAuthorized) {
            CreateNZSdkObject();

            var result = Start();
            isAuthorized = result.content;
            return result;
        }

        public static void Start(Action<NZResult<bool>> callback) {
            CreateNZSdkObject();

            // Runs the blocking Start through Async.RunAsync and delivers the result to the
            // callback.
            Async.RunAsync(() => Start(), callback);
        }

        public static void Start(Action<NZResult, bool> callback) {
            CreateNZSdkObject();

            // Same as the previous overload, but the callback receives the result and the bool
            // separately.
            Async.RunAsync(() => Start(), callback);
        }

        /// <summary>
        /// With an integrated account, the account refreshes its token first. On success it resumes
        /// with a newly built NZIdpAccount, and a NotAuthorized reply resets the account. On
        /// failure it unauthorizes instead. The future is produced in both branches, so the
        /// blocking Resume() also waits for the refresh path.
        /// </summary>
        static Future<NZResult> _Resume(Action<NZResult> callback) {
            var responseHandler = callback;

            if (NZAuth.unityAccount != null)
            {
                Future<NZResult> future = new Future<NZResult>();
                NZAuth.unityAccount.Refresh((isAuthorized) => {
                    if (isAuthorized)
                    {
                        var unityAccountParam = new Dictionary<string, object>
                        {
                            { "idpCode", NZAuth.unityAccount.idpCode },
                            { "accessToken", NZAuth.unityAccount.accessToken },
                            { "userId", NZAuth.unityAccount.userId }
                        };

                        var account = new NZIdpAccount(unityAccountParam);
                        NZApplication._Resume(account, (result) => {
                            if (result.code == NZResult.NZResultCode.NotAuthorized) NZAuth.ResetUnityAccount();
                            future.Produce(result);
                            responseHandler?.Invoke(result);
                        });
                    }
                    else
                    {
                        NZAuth.Unauthorize((result) => {
                            responseHandler?.Invoke(result);
                            future.Produce(result);
                        });
                    }
                });

                return future;
            }
else            // Fallback to default NZAuth system
                return InterfaceBroker.RequestAsync(
                    "Valrinor://Application.resume",
                    () => null,
                    null,
                    responseHandler
                );
        }

        public static NZResult Resume() {
            // Blocks until either branch of _Resume produces a result.
            return _Resume(null).Acquire(false);
        }

        public static void Resume(Action<NZResult> callback) {
            _Resume(callback);
        }

        static Future<NZResult> _Resume(NZIdpAccount account, Action<NZResult> callback) {
            // account.AsDictionary() is evaluated inside the parameter lambda, so a null account
            // fails only when the broker invokes it.
            return InterfaceBroker.RequestAsync(
                "Valrinor://Application.resume",
                () => new Dictionary<string, object> {
                    { "account", account.AsDictionary() }
                },
                null,
                callback
            );
        }

        public static NZResult Resume(NZIdpAccount account) {
            return _Resume(account, null).Acquire(true);
        }

        public static void Resume(NZIdpAccount account, Action<NZResult> callback) {
            _Resume(account, callback);
        }

        static Future<NZResult> _Pause(Action<NZResult> callback) {
            return InterfaceBroker.RequestAsync(
                "Valrinor://Application.pause",
                () => null,
                null,
                callback
            );
        }

        public static NZResult Pause() {
            return _Pause(null).Acquire(true);
        }

        public static void Pause(Action<NZResult> callback) {
            try
            {
                // The request is sent with an empty handler, and any exception thrown while
                // sending it is dropped.
                _Pause( (NZResult result) => {} );
            }
            catch(Exception e)
            {
            }
            // The callback always receives Success at once, before the pause reply arrives,
            // whatever the reply turns out to be.
            callback(NZResult.Create(NZResult.NZResultCode.Success));
        }

        public static NZResult<bool> RequestPermission(string permission) {
            return InterfaceBroker.Request(
                "Valrinor://Application.requestPermission",
                () => new Dictionary<string, object> {
                    { "permission", permission }
                },
                (code, description, content) => {
                    // Only a Success reply reads "granted". Other codes give false content, with
                    // the original code kept in the result.
                    if (code == NZResult.NZResultCode.Success)
                        return (bool)content["granted"];

                    return false;
                }
            ).Acquire(false);
        }

        public static void RequestPermission(string permission, Action<NZResult<bool>> callback) {
            // Runs the blocking request through Async.RunAsync and passes its result to the
            // callback.
            Async.RunAsync(() => RequestPermission(permission), callback);
        }

#endregion

        // device의 즉각적인 반응 처리
        public void OnResponse(string message) {
            NZDebug.Verbose("NZSdk::OnResponse : " + message);
            // Hands the raw message to the broker, which matches it with a pending request.
            InterfaceBroker.NotifyResponse(message);
        }

        // unity interface의 version에 따라서 hidden function을 분기 처리
        public void OnResponseV1(string message) {
            NZDebug.Verbose("NZSdk::OnResponseV1 : " + message);
            // Does the same as OnResponse: the message is passed on unchanged.
            InterfaceBroker.NotifyResponse(message);
        }
    }
}
