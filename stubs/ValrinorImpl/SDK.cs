// Stand-in for the maker's ValrinorImpl plugin (ValrinorImpl.dll, outside code) and the servers behind it:
// only the SDK classes that the project names. The servers' data (coupons used, promotions, notices) is held here
// and set by the run; the push and game-server sides let the run deliver a message or a connection state.
using System;
using System.Collections.Generic;
using System.Linq;
using ValrinorImpl.Internal;

namespace ValrinorImpl.SDK
{
    public class NZObject<K, V> : Dictionary<K, V>
    {
        public NZObject()
        {
        }

        public NZObject(IDictionary<K, V> dic) : base(dic ?? new Dictionary<K, V>())
        {
        }

        public object GetDictionary()
        {
            return this;
        }

        public T GetValueOrDefault<T>(K key, T defaultValue)
        {
            if (!TryGetValue(key, out var value) || value == null)
                return defaultValue;
            if (value is T typed)
                return typed;
            try
            {
                return (T)Convert.ChangeType(value, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        public string GetValueOrDefault(K key, string defaultValue)
        {
            return GetValueOrDefault<string>(key, defaultValue);
        }
    }

    public class NZResult : NZObject<string, object>
    {
        public NZResult(int code) : this(code, code.ToString())
        {
        }

        public NZResult(int code, string description)
        {
            this["code"] = code;
            this["description"] = description;
            this["message"] = "";
        }

        public int code { get { return GetValueOrDefault("code", 9999); } }
        public string description { get { return GetValueOrDefault("description", ""); } }
        public string message { get { return GetValueOrDefault("message", ""); } }
        public bool isSuccess { get { return code == 200; } }
    }

    public sealed class NZCoupon
    {
        static readonly HashSet<string> usedCodes = new HashSet<string>();

        /// <summary>The coupon server: a code is taken once (200), again it answers 460 (already used).</summary>
        public static void UseCoupon(string couponCode, Action<NZResult> callback)
        {
            bool taken;
            lock (usedCodes)
                taken = usedCodes.Add(couponCode);
            callback(new NZResult(taken ? 200 : 460));
        }
    }

    public sealed class NZPromotion : NZObject<string, object>
    {
        public enum NZPromotionType
        {
            NZPromotionStartingPopup
        }

        public enum NZPromotionApplyType
        {
            NZPromotionApplyTypeNone,
            NZPromotionApplyTypeView
        }

        /// <summary>The promotion server's data, set by the run: the starting promotions, the ending one, and those applied.</summary>
        public static List<NZPromotion> startingPromotions = new List<NZPromotion>();
        public static NZPromotion endingPromotion;
        public static List<NZPromotion> appliedPromotions = new List<NZPromotion>();

        public NZPromotion(IDictionary<string, object> dic) : base(dic)
        {
        }

        public string landscapeImageUrl { get { return GetValueOrDefault("horizontalImageUrl", null); } }

        // The server names the apply type as the SDK's NZPromotion reads it: "show" is applied on view.
        public NZPromotionApplyType applyType
        {
            get { return string.Equals(GetValueOrDefault("applyType", ""), "show", StringComparison.OrdinalIgnoreCase) ? NZPromotionApplyType.NZPromotionApplyTypeView : NZPromotionApplyType.NZPromotionApplyTypeNone; }
        }

        [ResponseId("promotions")]
        public static void LoadPromotions(NZPromotionType type, Action<NZResult, List<NZPromotion>> callback)
        {
            NZCore.instance.asyncManager.RunAsync(() => callback(new NZResult(200), startingPromotions.ToList()));
        }

        public static void LoadEndingPromotion(Action<NZResult, NZPromotion> callback)
        {
            var promotion = endingPromotion;
            callback(new NZResult(promotion != null ? 200 : 404), promotion);
        }

        public void Apply(Action<NZResult> callback)
        {
            lock (appliedPromotions)
                appliedPromotions.Add(this);
            callback(new NZResult(200));
        }
    }

    public sealed class NZInfodesk : NZObject<string, object>
    {
        public sealed class NZInfodeskNotice : NZObject<string, object>
        {
            public NZInfodeskNotice(IDictionary<string, object> dic) : base(dic)
            {
            }

            public string message { get { return GetValueOrDefault("message", null); } }
            public string link { get { return GetValueOrDefault("link", null); } }
        }

        /// <summary>The infodesk server's notices, set by the run.</summary>
        public static NZInfodesk currentInfodesk { get; } = new NZInfodesk();

        public List<NZInfodeskNotice> notices { get; } = new List<NZInfodeskNotice>();
    }

    public sealed class NZSession
    {
        static Action<Dictionary<string, object>> onlinePushListener;

        public static void RegisterOnlinePushListener(Action<Dictionary<string, object>> listener)
        {
            onlinePushListener = listener;
        }

        /// <summary>The session server pushes a message: the listener gets it on the main thread.</summary>
        public static void PushOnlineMessage(Dictionary<string, object> message)
        {
            NZCore.instance.asyncManager.QueueOnMainThread(() => onlinePushListener?.Invoke(message));
        }
    }

    public sealed class NZGameServer
    {
        public enum NZGameServerConnectionState
        {
            CONNECTED,
            DISCONNECTED,
            CONNECTION_FAILED
        }

        static Action<string, Dictionary<string, object>> messageListener;
        static Action<NZGameServerConnectionState, NZResult> connectionListener;

        public static void RegisterGameServerMessageListener(Action<string, Dictionary<string, object>> listener)
        {
            messageListener = listener;
        }

        public static void RegisterGameServerConnectionListener(Action<NZGameServerConnectionState, NZResult> listener)
        {
            connectionListener = listener;
        }

        /// <summary>The game server sends a message: the listener gets it on the main thread.</summary>
        public static void SendMessage(string uri, Dictionary<string, object> message)
        {
            NZCore.instance.asyncManager.QueueOnMainThread(() => messageListener?.Invoke(uri, message));
        }

        /// <summary>The connection to the game server changes: the listener gets it on the main thread.</summary>
        public static void ChangeConnectionState(NZGameServerConnectionState state, NZResult result)
        {
            NZCore.instance.asyncManager.QueueOnMainThread(() => connectionListener?.Invoke(state, result));
        }
    }
}
