/*
 * Holds one outgoing request (its scheme, content and a random transaction number) and serializes
 * it as a JSON array for protocol V1 or V2.
 */
using System;
using System.Collections.Generic;

using Valrinor.Base;

namespace Valrinor.SDK.Internal
{
    internal class NZRawRequest
    {
        #region Constructor

        public NZRawRequest ()
        {
            // System.Random is not thread-safe, so the shared instance is used under a static
            // lock. Next() returns a non-negative int, and two requests can still draw the same
            // txNo.
            lock(syncLock) {
                this.txNo = random.Next();
            }
        }

        #endregion

        #region Properties

        public string scheme { get; set; }
        public int txNo { get; set; }
        public Dictionary<string, object> content { get; set; }

        #endregion

        #region Methods

        public string BuildForProtocolV1 ()
        {
            List<object> request = new List<object> {
                this.scheme,
                this.content,
            };

            return NZJson.ObjectToJson(request);
        }

        /// <summary>
        /// V2 layout is [scheme, {"txNo": n}, content], with null content sent as an empty object.
        /// V1 leaves out txNo and sends content as it is.
        /// </summary>
        public string BuildForProtocolV2 ()
        {
            List<object> request = new List<object> {
                this.scheme,
                new Dictionary<string, object>{
                    {"txNo", this.txNo}
                },
                this.content ?? new Dictionary<string, object>{}
            };

            return NZJson.ObjectToJson(request);
        }

        #endregion

        #region Members

        private static readonly System.Random random = new System.Random();
        private static readonly object syncLock = new object();

        #endregion
    }
}
