/*
 * Loads SDK settings from a JSON asset once, when the type is first used, and mirrors them in
 * public static fields. The static constructor calls LoadSharedData, which deserializes the JSON
 * with NZJson into instance. It then rebuilds three sections by reading the same JSON as nested
 * dictionaries: the configuration, the editor SDK configuration and one injection-data section.
 * Each setting has a private serialized field and a public static mirror, and the property setters
 * write both. Load errors are logged, not thrown.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Valrinor.Base;

namespace Valrinor.SDK.Editor
{
    [System.Serializable]
    public class NZSharedData
    {
        #region Class_Definition
        /// <summary>
        /// This holder and the five after it are plain serializable data; LoadSharedData never
        /// assigns their fields by hand.
        /// </summary>
        [System.Serializable]
        public class KakaoInjectionData
        {
            public string urlScheme;
            public string appKey;
            public string appSecret;
        }

        [System.Serializable]
        public class ForKakaoInjectionData
        {
            public string clientId;
            public string clientSecret;
            public string urlScheme;
        }

        [System.Serializable]
        public class ReachKakaoInjectionData
        {
            public string urlScheme;
            public string appKey;
        }

        [System.Serializable]
        public class ForKakao2InjectionData
        {
            public string urlScheme;
            public string appKey;
        }

        [System.Serializable]
        public class NaverInjectionData
        {
            public string urlScheme;
            public string appKey;
            public string appSecret;
            public string appTitle;
        }

        [System.Serializable]
        public class GoogleInjectionData
        {
            public string urlScheme;
            public string clientID;
            public List<string> permissions;
            public string webappClientId;

            /// <summary>
            /// Starts permissions as an empty list, so a freshly built holder never has it null.
            /// </summary>
            public GoogleInjectionData()
            {
                permissions = new List<string>();
            }
        }

        /// <summary>
        /// LoadSharedData builds a new instance of this holder and reads permissions, appKey and
        /// appTitle by hand, so urlScheme keeps its default on that object.
        /// </summary>
        [System.Serializable]
        public class FacebookInjectionData
        {
            public string urlScheme;
            public string appKey;
            public string appTitle;

            public List<string> permissions;

            /// <summary>
            /// Starts permissions empty; LoadSharedData then replaces the list with one built from
            /// the JSON array.
            /// </summary>
            public FacebookInjectionData()
            {
                permissions = new List<string>();
            }
        }

        /// <summary>
        /// LoadSharedData discards whatever the deserializer put here and builds a new instance
        /// whose fields are all read by hand from the configuration object; any missing key aborts
        /// the rest of the load.
        /// </summary>
        [System.Serializable]
        public class NZMutableConfiguration
        {
            /// <summary>
            /// Non-mutable. Configured in application portal.
            /// </summary>
            public string appId;

            /// <summary>
            /// Non-mutable. Configured in application portal.
            /// </summary>
            public string appSecret;

            /// <summary>
            /// Non-mutable. It is configured by Application.version.
            /// If application version is empty, version is configured by appVersion on mutable configuration.
            /// </summary>
            public string appVersion;

            /// <summary>
            /// Non-mutable. It is configured by type of build. (e.g. Android runtime -> google, Webplayer -> web, ...)
            /// (e.g. google, naver, one, web, test, unknown..)
            /// </summary>
            public string market;

            /// <summary>
            /// Debug level.
            /// </summary>
            public NZConfiguration.NZDebugLevel debugLevel;

            /// <summary>
            /// Custom market provides its own path of terms. otherwise, SDK tries to parse market from Application.platform.
            /// otherwise, set the market to 'test' 
            /// </summary>
            public bool isCustomMarket;

            /// <summary>
            /// SDK UI related to terms.
            /// </summary>
            public bool useTermsUI;

            /// <summary>
            /// SDK GameObject related to UI and GameSystem.
            /// </summary>
            public bool useGameFramework;

            /// <summary>
            /// HttpHandler connction timeout.
            /// </summary>
            public int httpTimeOutSec;

            /// <summary>
            /// Private server.
            /// </summary>
            public string serverZone;

            /// <summary>
            /// Private server.
            /// </summary>
            public string serverType; // dev, qa, stg, real

        }

        /// <summary>
        /// Both fields are read by hand from the editorSDKConfiguration object during
        /// LoadSharedData.
        /// </summary>
        [System.Serializable]
        public class NZEditorSDKConfiguration
        {
            public bool useCustomDeviceKey;
            public string deviceKey;
        }
        #endregion

        /// <summary>
        /// Backing store for instance; it stays null until LoadSharedData has deserialized the
        /// JSON.
        /// </summary>
        public static NZSharedData _instance;

        /// <summary>
        /// Each setting is kept twice: as a private serialized field hidden from the Inspector, and
        /// as a public static mirror that other code can read without the instance. Within this
        /// class, the statics are written only by the property setters below.
        /// </summary>
        [HideInInspector]
        [SerializeField] private KakaoInjectionData _kakao;
        /// <summary>
        /// Public and writable, so assigning it directly leaves _kakao unchanged; the same holds
        /// for every static mirror.
        /// </summary>
        public static KakaoInjectionData Kakao;

        [HideInInspector]
        [SerializeField] private ForKakaoInjectionData _forKakao;
        public static ForKakaoInjectionData ForKakao;

        [HideInInspector]
        [SerializeField] private ForKakao2InjectionData _forKakao2;
        public static ForKakao2InjectionData ForKakao2;

        [HideInInspector]
        [SerializeField] private ReachKakaoInjectionData _reachKakao;
        public static ReachKakaoInjectionData ReachKakao;

        [HideInInspector]
        [SerializeField] private NaverInjectionData _naver;
        public static NaverInjectionData Naver;

        [HideInInspector]
        [SerializeField] private GoogleInjectionData _google;
        public static GoogleInjectionData Google;

        [HideInInspector]
        [SerializeField] private FacebookInjectionData _facebook;
        public static FacebookInjectionData Facebook;

        /// <summary>
        /// The boolean flags from here down follow the same field-plus-static pattern; this class
        /// only stores them and does not act on them.
        /// </summary>
        [HideInInspector]
        [SerializeField] private bool _usePush;
        public static bool UsePush;

        [HideInInspector]
        [SerializeField] private bool _useDevice;
        public static bool UseDevice;

        [HideInInspector]
        [SerializeField] private bool _useKakao;
        public static bool UseKakao;

        [HideInInspector]
        [SerializeField] private bool _useForKakao;
        public static bool UseForKakao;

        [HideInInspector]
        [SerializeField] private bool _useForKakaoNative;
        public static bool UseForKakaoNative;

        [HideInInspector]
        [SerializeField] private bool _useForKakao2;
        public static bool UseForKakao2;

        [HideInInspector]
        [SerializeField] private bool _useForKakao2Native;
        public static bool UseForKakao2Native;

        [HideInInspector]
        [SerializeField] private bool _useFacebook;
        public static bool UseFacebook;

        [HideInInspector]
        [SerializeField] private bool _useFacebookNative;
        public static bool UseFacebookNative;

        [HideInInspector]
        [SerializeField] private bool _useGoogle;
        public static bool UseGoogle;

        [HideInInspector]
        [SerializeField] private bool _useGoogleNative;
        public static bool UseGoogleNative;

        /// <summary>
        /// Its static mirror is also written by the useGoogle setter, not only by the
        /// useGoogleManifest setter.
        /// </summary>
        [HideInInspector]
        [SerializeField] private bool _useGoogleManifest;
        public static bool UseGoogleManifest;

        [HideInInspector]
        [SerializeField] private bool _useNaver;
        public static bool UseNaver;

        [HideInInspector]
        [SerializeField] private bool _useReachKakao;
        public static bool UseReachKakao;

        /// <summary>
        /// Replaced wholesale in LoadSharedData, so Configuration ends up pointing at the
        /// hand-built object.
        /// </summary>
        [HideInInspector]
        [SerializeField] private NZMutableConfiguration _configuration;
        public static NZMutableConfiguration Configuration;
        [HideInInspector]
        [SerializeField] private NZEditorSDKConfiguration _editorSDKConfiguration;
        public static NZEditorSDKConfiguration EditorSDKConfiguration;

        [HideInInspector]
        [SerializeField] private bool _useSimulation;
        public static bool UseSimulation;
        [HideInInspector]
        [SerializeField] private bool _useTermsUI;
        public static bool UseTermsUI;
        [HideInInspector]
        [SerializeField] private string _simPath;
        public static string SimPath;
        /// <summary>
        /// Static mirror of _permissions; LoadSharedData sets it through the property only when the
        /// deserialized list is null.
        /// </summary>
        public static List<string> Permissions;

        [HideInInspector]
        [SerializeField] private List<string> _permissions;

        /// <summary>
        /// To prevent re-constructor call.
        /// </summary>
        bool initialized;

        /// <summary>
        /// Runs once, before the first use of any static member or the first instance, so reading
        /// for example Configuration triggers the load from Resources.
        /// </summary>
        static NZSharedData()
        {
            LoadSharedData();
        }

        /// <summary>
        /// Sets initialized and, outside the editor, logs; this is the only place where initialized
        /// is assigned.
        /// </summary>
        public NZSharedData()
        {
            if (initialized)
            {
                NZDebug.Verbose("AlreadyInitialized");
            }
            else
            {
                if(UnityEngine.Application.isEditor == false)
                    NZDebug.Verbose("Initialize NZSharedData");
                initialized = true;
            }
        }

        #region properties

        /// <summary>
        /// Instance of Shared data
        /// </summary>
        public static NZSharedData instance
        {
            // Returns null until LoadSharedData assigns it through the private setter.
            get
            {
                return _instance;
            }
            private set
            {
                _instance = value;
            }
        }

        /// <summary>
        /// Like every property below, the getter reads only the instance field while the setter
        /// writes both it and the static mirror, so the two agree only for values set through the
        /// property.
        /// </summary>
        public KakaoInjectionData kakao
        {
            get { return _kakao; }
            set
            {
                _kakao = value;
                Kakao = value;
            }
        }


        public ForKakaoInjectionData forKakao
        {
            get { return _forKakao; }
            set
            {
                _forKakao = value;
                ForKakao = value;
            }
        }


        public ForKakao2InjectionData forKakao2
        {
            get { return _forKakao2; }
            set
            {
                _forKakao2 = value;
                ForKakao2 = value;
            }
        }

        public ReachKakaoInjectionData reachKakao
        {
            get { return _reachKakao; }
            set
            {
                _reachKakao = value;
                ReachKakao = value;
            }
        }

        public NaverInjectionData naver
        {
            get { return _naver; }
            set
            {
                _naver = value;
                Naver = value;
            }
        }

        public GoogleInjectionData google
        {
            get { return _google; }
            set
            {
                _google = value;
                Google = value;
            }
        }

        public FacebookInjectionData facebook
        {
            get { return _facebook; }
            set
            {
                _facebook = value;
                Facebook = value;
            }
        }


        public bool usePush
        {
            get { return _usePush; }
            set
            {
                _usePush = value;
                UsePush = value;
            }
        }

        public bool useDevice
        {
            get { return _useDevice; }
            set
            {
                _useDevice = value;
                UseDevice = value;
            }
        }

        public bool useKakao
        {
            get { return _useKakao; }
            set
            {
                _useKakao = value;
                UseKakao = value;
            }
        }

        public bool useForKakao
        {
            get { return _useForKakao; }
            set
            {
                _useForKakao = value;
                UseForKakao = value;
            }
        }

        public bool useForKakaoNative
        {
            get { return _useForKakaoNative; }
            set
            {
                _useForKakaoNative = value;
                UseForKakaoNative = value;
            }
        }

        public bool useForKakao2
        {
            get { return _useForKakao2; }
            set
            {
                _useForKakao2 = value;
                UseForKakao2 = value;
            }
        }

        public bool useForKakao2Native
        {
            get { return _useForKakao2Native; }
            set
            {
                _useForKakao2Native = value;
                UseForKakao2Native = value;
            }
        }

        public bool useFacebook
        {
            get { return _useFacebook; }
            set
            {
                _useFacebook = value;
                UseFacebook = value;
            }
        }

        public bool useFacebookNative
        {
            get { return _useFacebookNative; }
            set
            {
                _useFacebookNative = value;
                UseFacebookNative = value;
            }
        }

        /// <summary>
        /// Also writes the static UseGoogleManifest but not _useGoogleManifest, so that static
        /// holds whichever of useGoogle and useGoogleManifest was set last.
        /// </summary>
        public bool useGoogle
        {
            get { return _useGoogle; }
            set
            {
                _useGoogle = value;
                UseGoogle = value;
                UseGoogleManifest = value;
            }
        }

        public bool useGoogleNative
        {
            get { return _useGoogleNative; }
            set
            {
                _useGoogleNative = value;
                UseGoogleNative = value;
            }
        }

        public bool useGoogleManifest
        {
            get { return _useGoogleManifest; }
            set
            {
                _useGoogleManifest = value;
                UseGoogleManifest = value;
            }
        }

        public bool useNaver
        {
            get { return _useNaver; }
            set
            {
                _useNaver = value;
                UseNaver = value;
            }
        }

        public bool useReachKakao
        {
            get { return _useReachKakao; }
            set
            {
                _useReachKakao = value;
                UseReachKakao = value;
            }
        }

        /// <summary>
        /// LoadSharedData assigns a new object here before filling it, so the static Configuration
        /// and this property share that one object.
        /// </summary>
        public NZMutableConfiguration configuration
        {
            get { return _configuration; }
            set
            {
                _configuration = value;
                Configuration = value;
            }
        }

        public NZEditorSDKConfiguration editorSDKConfiguration
        {
            get { return _editorSDKConfiguration; }
            set
            {
                _editorSDKConfiguration = value;
                EditorSDKConfiguration = value;
            }
        }

        public bool useSimulation
        {
            get { return _useSimulation; }
            set
            {
                _useSimulation = value;
                UseSimulation = value;
            }
        }

        public bool useTermsUI
        {
            get { return _useTermsUI; }
            set
            {
                _useTermsUI = value;
                UseTermsUI = value;
            }
        }

        public string simPath
        {
            get { return _simPath; }
            set
            {
                _simPath = value;
                SimPath = value;
            }
        }

        public List<string> permissions
        {
            get { return _permissions; }
            set
            {
                _permissions = value;
                Permissions = value;
            }
        }
        #endregion

        #region methods

        /// <summary>
        /// Load the data from JSON that written by Editor.
        /// </summary>
        public static void LoadSharedData(bool loadByResource = true)
        {
            // Logging here and at the end is suppressed in the editor.
            if (UnityEngine.Application.isEditor == false)
                NZDebug.Verbose("LoadSharedData : " + loadByResource.ToString());

            try
            {
                // The load happens once: a later call returns here as soon as instance is set,
                // including when an earlier load threw after instance had been assigned.
                if (instance != null)
                    return;
            }
            catch (System.Exception e)
            {
                NZDebug.Exception(e);
            }

            try
            {
                string json = "";
                // The default branch reads the asset through Resources, whose paths have no
                // extension. The other branch reads the .json file under Assets/Resources relative
                // to the working directory. A missing source in either branch throws into the
                // catch below.
                if (loadByResource)
                    json = Resources.Load<TextAsset>("Valrinor/ValrinorSharedData").text;
                else
                    json = System.IO.File.ReadAllText("Assets/Resources/Valrinor/ValrinorSharedData.json");

                // Assigned before the hand-read sections, so those steps write into this instance
                // through its property setters.
                instance = NZJson.JsonToObject<NZSharedData>(json);

                //manually read for custom class like mutable configuration.
                Dictionary<string, object> json_obj = NZJson.JsonToObject<Dictionary<string, object>>(json);

                // Guarantees a non-null permissions list for later readers.
                if(instance.permissions == null)
                    instance.permissions = new List<string>();

                Dictionary<string, object> d;

                //
                // for Configuration.
                //
                instance.configuration = new NZMutableConfiguration();
                // Each section is cast straight from the generic dictionary. A missing key throws
                // KeyNotFoundException and a value of another type throws InvalidCastException;
                // both land in the catch.
                d = (Dictionary<string, object>)json_obj["configuration"];
                instance.configuration.appId = (string)d["appId"];
                instance.configuration.appSecret = (string)d["appSecret"];
                instance.configuration.market = (string)d["market"];
                instance.configuration.appVersion = (string)d["appVersion"];
                // Enum.Parse compares case-sensitively, so a stored "Verbose" parses to
                // NZDebugLevel.Verbose but "verbose" would throw.
                instance.configuration.debugLevel = (NZConfiguration.NZDebugLevel)System.Enum.Parse(typeof(NZConfiguration.NZDebugLevel), (string)d["debugLevel"]);
                instance.configuration.serverZone = (string)d["serverZone"];
                instance.configuration.serverType = (string)d["serverType"];
                instance.configuration.useTermsUI = (bool)d["useTermsUI"];
                instance.configuration.useGameFramework = (bool)d["useGameFramework"];
                instance.configuration.isCustomMarket = (bool)d["isCustomMarket"];
                // Unboxing to int needs the parsed value to be a boxed int; a boxed long or double
                // would throw here.
                instance.configuration.httpTimeOutSec = (int)d["httpTimeOutSec"];

                //
                // for editor sdk configuration.
                //
                instance.editorSDKConfiguration = new NZEditorSDKConfiguration();
                // Replaced the same way as configuration; both keys must be present in the
                // editorSDKConfiguration object.
                d = (Dictionary<string, object>)json_obj["editorSDKConfiguration"];
                instance.editorSDKConfiguration.deviceKey = (string)d["deviceKey"];
                instance.editorSDKConfiguration.useCustomDeviceKey = (bool)d["useCustomDeviceKey"];

                //
                // for facebook.
                //
                instance.facebook = new FacebookInjectionData();
                d = (Dictionary<string, object>)json_obj["facebook"];
                // permissions must arrive as an object array whose elements are strings; each
                // element is cast, so a non-string entry throws.
                instance.facebook.permissions = ((object[])d["permissions"]).Select(x => (string)x).ToList();
                instance.facebook.appKey = (string)d["appKey"];
                instance.facebook.appTitle = (string)d["appTitle"];

                if (UnityEngine.Application.isEditor == false)
                {
                    // At Verbose level the raw JSON is logged with appSecret and clientSecret
                    // values masked, so "appSecret" : "abc" becomes "appSecret":"****".
                    if (instance.configuration.debugLevel == NZConfiguration.NZDebugLevel.Verbose)
                        NZDebug.Verbose(System.Text.RegularExpressions.Regex.Replace(json, "\"(appSecret|clientSecret)\"\\s*:\\s*\"[^\"]*\"", "\"$1\":\"****\""));
                }
            }
            catch (System.Exception e)
            {
                // Failures are logged rather than rethrown, so the static constructor completes
                // and statics not yet set keep their defaults.
                NZDebug.Error("Failed to load NZSharedData");
                NZDebug.Exception(e);
                NZDebug.Error("Please set up SDK first. (Menu -> Valrinor -> ConfigureSDK)");
            }
        }
        #endregion
    }
}
