/*
 * Wraps a string-to-object dictionary that holds an identity provider account and reads its
 * entries as strings. Each property looks up one fixed key through GetValueOrDefault and passes
 * null as the fallback, so callers must expect null for entries the dictionary lacks. NZIdpCode
 * holds the values that idpCode is compared against.
 */
using System;
using System.Collections.Generic;

namespace Valrinor.SDK
{
    [Serializable]
    public sealed class NZIdpAccount : NZObject<string, object>
    {
        public sealed class NZIdpCode
        {
            /// <summary>
            /// These are static readonly fields, not constants, so compare idpCode with them by
            /// string equality; they cannot serve as switch case labels.
            /// </summary>
            public static readonly string OpenKakao = "openKakao";
            public static readonly string Kakao1 = "kakao1";
            public static readonly string Kakao2 = "kakao2";
            public static readonly string Google = "google";
            public static readonly string Facebook = "facebook";
            public static readonly string Device = "zd3";
            public static readonly string Oculus = "oculus";
        }

        /// <summary>
        /// Keys of the wrapped dictionary; some differ from their property names (idpUserId reads
        /// "userId"), so the dictionary must use these strings.
        /// </summary>
        static readonly string keyIdpCode = "idpCode";
        static readonly string keyIdpUserId = "userId";
        static readonly string keyIdpAccessToken = "accessToken";
        static readonly string keyNonce = "nonce";
        static readonly string keyOculusAppId = "oculusAppId";
        static readonly string keyOculusAppSecret = "oculusAppSecret";
        static readonly string keyUuid = "uuid";
        static readonly string keyServiceUserId = "serviceUserId";
        static readonly string keySdkVer = "sdkVer";
        static readonly string keyClientId = "clientId";

        /// <summary>
        /// The dictionary goes to the base unchecked: nothing here requires any key to be present.
        /// </summary>
        public NZIdpAccount(Dictionary<string, object> dic) : base(dic) {}

        public string idpCode {
            get { return this.GetValueOrDefault<string, string>(keyIdpCode, null); }
        }

        public string idpUserId {
            get { return this.GetValueOrDefault<string, string>(keyIdpUserId, null); }
        }

        public string idpAccessToken {
            get { return this.GetValueOrDefault<string, string>(keyIdpAccessToken, null); }
        }

        public string nonce {
            get { return this.GetValueOrDefault<string, string>(keyNonce, null); }
        }

        public string oculusAppId {
            get { return this.GetValueOrDefault<string, string>(keyOculusAppId, null); }
        }

        public string oculusAppSecret {
            get { return this.GetValueOrDefault<string, string>(keyOculusAppSecret, null); }
        }

        public string uuid {
            get { return this.GetValueOrDefault<string, string>(keyUuid, null); }
        }

        public string serviceUserId {
            get { return this.GetValueOrDefault<string, string>(keyServiceUserId, null); }
        }

        public string sdkVer {
            get { return this.GetValueOrDefault<string, string>(keySdkVer, null); }
        }

        public string clientId {
            get { return this.GetValueOrDefault<string, string>(keyClientId, null); }
        }
    }
}
