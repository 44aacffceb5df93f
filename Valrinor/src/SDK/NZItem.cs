/*
 * Exposes one item entry of a message as typed, read-only properties. Each property looks up its
 * key in the underlying dictionary on every access and has a fixed default.
 */
using System;
using System.Collections.Generic;
using Valrinor.Internal;
using Valrinor.SDK.Internal;

namespace Valrinor.SDK
{
    [Serializable]
    public sealed class NZItem: NZObject<string, object>
    {
        /// <summary>
        /// Registered, Sent and Unconfirmed all share the value 0, so they compare equal, and a
        /// stored 0 matches each of them.
        /// </summary>
        public enum NZItemState {
            Registered = 0,
            Sent = 0,
            Unconfirmed = 0,
            Confirmed = 1,
            Expired = 2
        }

        static readonly string keyItemId = "itemId";
        static readonly string keyItemCode = "itemCode";
        static readonly string keyQuantity = "quantity";
        static readonly string keyExpiryTime = "expiredTime";
        static readonly string keyValidateTime = "validityTime";
        static readonly string keyState = "state";

        internal NZItem(Dictionary<string, object> dic): base(dic) {}

        public string itemId {
            get { return this.GetValueOrDefault<string,string>(keyItemId, null); }
        }

        public string itemCode {
            get { return this.GetValueOrDefault<string,string>(keyItemCode, null); }
        }

        /// <summary>
        /// Quantity and both times default to 0 when their entry is absent.
        /// </summary>
        public long quantity {
            get { return this.GetValueOrDefault<string,long>(keyQuantity, 0L); }
        }

        public long validateTime {
            get { return this.GetValueOrDefault<string,long>(keyValidateTime, 0L); }
        }

        public long expiryTime {
            get { return this.GetValueOrDefault<string,long>(keyExpiryTime, 0L); }
        }


        /// <summary>
        /// A missing state reads as Expired, not as the shared 0 value.
        /// </summary>
        public NZItemState state {
            get { return this.GetValueOrDefault<string,NZItemState>(keyState, NZItemState.Expired); }
        }

    }
}
