using System;
using System.Collections.Generic;
using Valrinor.SDK.Internal;
using Valrinor.Base;

namespace Valrinor.SDK {
	[Serializable]
	public sealed class NZPromotion : NZObject<string, object> {
		#region Constants

		private static readonly string keySequence = "seq";
		private static readonly string keyName = "name";
		private static readonly string keyBeginTime = "beginTime";
		private static readonly string keyEndTime = "endTime";
		private static readonly string keyLinkUrl = "linkUrl";
		/// <summary>
		/// Portrait reads the server's "verticalImageUrl" entry, and landscape reads
		/// "horizontalImageUrl".
		/// </summary>
		private static readonly string keyPortraitImageUrl = "verticalImageUrl";
		private static readonly string keyLandscapeImageUrl = "horizontalImageUrl";
		private static readonly string keyApplyType = "applyType";

		#endregion

		#region enum

		public enum NZPromotionType
		{
			Starting,
			Ending,
			Hidden
		}

		public enum NZPromotionApplyType
		{
			None,
			Click,
			Show
		}

		#endregion

		#region Internal

		internal NZPromotion(Dictionary<string, object> dic) : base(dic) { }

		#endregion

		#region Public Properties

		/// <summary>
		/// Sequence for a display order. This is get from server side.
		/// </summary>
		/// <value>This Promotion's sequence.</value>
		public int sequence
		{ get
			{
				// -1 marks a missing or unreadable sequence, as it does for beginTime and endTime.
				return this.GetValueOrDefault<string, int>(keySequence, -1);
			}
		}

		/// <summary>
		/// The name of Promotion.
		/// </summary>
		/// <value>This Promotion's name.</value>
		public string name
		{ get
			{
				return this.GetValueOrDefault<string, string>(keyName, null);
			}
		}
		
		/// <summary>
		/// The beginning timestamp for this Promotion.
		/// </summary>
		/// <value>Unix Timestamp(Milliseconds) for the beginning of Promotion's event duration.</value>
		public long beginTime
		{ get
			{
				// Converted with Convert.ToInt64, so an int or double entry also reads. For
				// example, 1.7e12 as a double gives 1700000000000.
				return this.GetValueOrDefault<string, long>(keyBeginTime, -1);
			}
		}

		/// <summary>
		/// The expiration timestamp for this Promotion.
		/// </summary>
		/// <value>Unix Timestamp(Milliseconds) for the ending of Promotion's event duration.</value>
		public long endTime
		{ get
			{
				return this.GetValueOrDefault<string, long>(keyEndTime, -1);
			}
		}

		/// <summary>
		/// The deeplink to react by taping a popup prepared by this Promotion.
		/// </summary>
		public string linkUrl
		{ get
			{
				return this.GetValueOrDefault<string, string>(keyLinkUrl, null);
			}
		}

		/// <summary>
		/// The path to get VerticalImage when the device is in the portrait.
		/// </summary>
		public string portraitImageUrl
		{ get
			{
				return this.GetValueOrDefault<string, string>(keyPortraitImageUrl, null);
			}
		}

		/// <summary>
		/// The path to get VerticalImage when the device is in the Landscape.
		/// </summary>
		public string landscapeImageUrl
		{ get
			{
				return this.GetValueOrDefault<string, string>(keyLandscapeImageUrl, null);
			}
		}

		/// <summary>
		/// Specifies the way of applying the an action.
		/// </summary>
		/// <value>This Promotion's apply type.</value>
		public NZPromotionApplyType applyType
		{ get
			{
				// The entry is matched by name, ignoring case. A missing or unknown name gives
				// None.
				return this.GetValueOrDefault<string, NZPromotionApplyType>(keyApplyType, NZPromotionApplyType.None);
			}
		}

		#endregion

		#region Public Methods

		private static Future<NZResult<List<NZPromotion>>> _LoadPromotions(NZPromotion.NZPromotionType type, Action<NZResult<List<NZPromotion>>> callback)
		{
			using(new Valrinor.Internal.Logger())
			{
				// 1. Send Request
				string uri = "Valrinor://Promotion.loadPromotions";
				Func<Dictionary<string,object>> generator = () => {
					var dic = new Dictionary<string, object>();
					// The type is sent by its enum name, for example "Ending".
					dic.Add("promotionType", type.ToString());
					return dic;
				};
				Func<int, string, Dictionary<string, object>, List<NZPromotion>> converter = 
					(code, description, contents) => {
						List<NZPromotion> promotions = new List<NZPromotion>();
						// On success "promotions" must be an object[] of
						// Dictionary<string,object>. An empty array or a failure gives an empty
						// list.
						if (code == NZResult.NZResultCode.Success && ((object[])contents["promotions"]).Length > 0)
						{
							NZDebug.Verbose(contents["promotions"].GetType().Name);
							foreach (Dictionary<string, object> promotion in ((object[])contents["promotions"])) {
								promotions.Add(new NZPromotion(promotion));
							}
						}
						return promotions;
					};

				return Internal.InterfaceBroker.RequestAsync(uri, generator, converter, null, callback);
			}
		}

		/// <summary>
		/// Loads available Promotions according to 'type'.
		/// </summary>
		/// <param name="[out] status">NZResult to describe the result of this static method.</param>
		/// <returns>Return the promotion array, {#Valrinor.SDK.NZPromotion}.</returns>
		public static NZResult<List<NZPromotion>> LoadPromotions(NZPromotion.NZPromotionType type)
		{
			// Unlike NZPlayer, this synchronous path does not call Async.EnsureWorkerThread.
			return _LoadPromotions(type, null).Acquire(true);
		}

		public static void LoadPromotions(NZPromotion.NZPromotionType type, Action<NZResult<List<NZPromotion>>> callback)
		{
			// Returns at once. The result reaches the callback through RequestAsync.
			Async.RunAsync(()=>{
				_LoadPromotions(type, callback);
			});
		}

		public static void LoadPromotions(NZPromotion.NZPromotionType type, Action<NZResult, List<NZPromotion>> callback)
		{
			Async.RunAsync(()=>{
				// Splits the typed result into the base result and its content for the
				// two-argument callback.
				_LoadPromotions(type, (NZResult<List<NZPromotion>> result) => {
					callback((NZResult)result, result.content);
				});
			});
		}

		private static Future<NZResult<NZPromotion>> _LoadEndingPromotion(Action<NZResult<NZPromotion>> callback)
		{
			using(new Valrinor.Internal.Logger())
			{
				// 1. Send Request
				string uri = "Valrinor://Promotion.loadEndingPromotion";
				Func<Dictionary<string,object>> generator = () => {
					return new Dictionary<string, object>();
				};
				Func<int, string, Dictionary<string, object>, NZPromotion> converter = 
					(code, description, contents) => {
						// A non-success code yields a null promotion.
						if (code == NZResult.NZResultCode.Success)
							return new NZPromotion((Dictionary<string, object>)contents["promotion"]);
						return null;
					};

				return Internal.InterfaceBroker.RequestAsync(uri, generator, converter, null, callback);
			}
		}

		/// <summary>
		/// Loads the ending Promotion if available.
		/// </summary>
		/// <param name="[out] status">NZResult for describing the result of this static method.</param>
		/// <returns>Return a {#Valrinor.SDK.NZPromotion}, the ending Promotion.</returns>
		public static NZResult<NZPromotion> LoadEndingPromotion()
		{
			return _LoadEndingPromotion(null).Acquire(true);
		}

		public static void LoadEndingPromotion(Action<NZResult<NZPromotion>> callback)
		{
			Async.RunAsync(()=>{
				_LoadEndingPromotion(callback);
			});
		}
		public static void LoadEndingPromotion(Action<NZResult, NZPromotion> callback)
		{
			// This overload runs the synchronous LoadEndingPromotion inside RunAsync, while the
			// other passes the callback to RequestAsync.
			Async.RunAsync<NZPromotion>(()=>{
				return LoadEndingPromotion();
			}, callback);
		}

		#endregion
		/// <summary>
		/// No converter is passed, so the result carries no content.
		/// </summary>
		private Future<NZResult> _Apply(Action<NZResult> callback)
		{
			using(new Valrinor.Internal.Logger())
			{
				// 1. Send Request
				return Internal.InterfaceBroker.RequestAsync(
					"Valrinor://Promotion.apply",
					() => {
						Dictionary<string, object> dic = new Dictionary<string, object>();
						// Sends every entry this object holds, including keys with no property
						// here, so the server receives the promotion as it was loaded.
						dic.Add("promotion", this.AsDictionary());

						return dic;
					},
					null,
					callback
				);
			}
		}

		public NZResult Apply()
		{
			return _Apply(null).Acquire(true);
		}

		public void Apply(Action<NZResult> callback)
		{
			Async.RunAsync(()=>{
				_Apply(callback);
			});
		}
	}
}
