/*
 * Queries and toggles push options by key (player or night) through InterfaceBroker requests.
 * IsEnablePush blocks on Acquire and returns the converted enable flag. EnablePush either waits on
 * the Future, or runs the request inside Async.RunAsync and reports through the callback.
 */
using System.Collections.Generic;
using System;

using Valrinor.SDK.Internal;
using Valrinor.Base;


namespace Valrinor.SDK {

	public sealed class NZPush {
		public readonly static string PushOptionPlayer = "player";
		public readonly static string PushOptionNight = "night";

		public static bool IsEnablePush (string pushOption)
		{
			// 1. Send Request
			return InterfaceBroker.Request<bool>(
				"Valrinor://Push.isEnablePush",
				() => {
					return new Dictionary<string, object> ()
					{
						{ "pushOption", pushOption }
					};
				},
				(code, description, contents) => {
					// The cast expects a boxed bool under the enable key of the response contents.
					return (bool)contents["enable"];
				},
				null
			).Acquire().content;
		}

		private static Future<NZResult> _EnablePush (string pushOption, bool enable, Action<NZResult> callback)
		{
			// Runs before the request is built, for both the blocking and the callback overloads
			// of EnablePush.
			Async.EnsureWorkerThread ();

			using(new Valrinor.Internal.Logger())
			{
				return InterfaceBroker.RequestAsync(
					"Valrinor://Push.enablePush",
					() => {
						return new Dictionary<string, object> ()
						{
							{ "pushOption", pushOption },
							{ "enable", enable }
						};
					},
					null,
					callback
				);
			}
		}
		
		public static NZResult EnablePush (string pushOption, bool enable)
		{
			return _EnablePush(pushOption, enable, null).Acquire();
		}

		public static void EnablePush (string pushOption, bool enable, Action<NZResult> callback)
		{
			Async.RunAsync(()=>{
				_EnablePush(pushOption,enable,callback);
			});
		}
	}
}
