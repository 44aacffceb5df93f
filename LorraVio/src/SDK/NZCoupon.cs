/*
 * Shows a coupon entry popup drawn with Unity's immediate-mode GUI and reports the outcome to the
 * caller as an NZResult. ShowCouponPopup creates a host GameObject through the core's async
 * manager. The nested component draws the form on each OnGUI pass and redeems the typed code
 * through the internal coupon API. It then invokes the callback and destroys itself.
 */
using UnityEngine;
using System;
using ValrinorImpl.Internal;
using ValrinorImpl.SDK;

namespace LorraVio.SDK
{
	public sealed class NZCoupon
	{
		public static void ShowCouponPopup(Action<NZResult> callback) {
			NZCore.instance.asyncManager.RunAsync (() => {
				GameObject obj = new GameObject ("UI");
				var ui = obj.AddComponent<CouponUI> ();
				ui.callback = (bool success) => {
					// A code of 200 means the coupon was redeemed, and 9001 means the popup was
					// cancelled.
					int resultCode = success ? 200 : 9001;
					callback (new NZResult (resultCode));
				};
			});
		}

		private class CouponUI: MonoBehaviour
		{
			public Action<bool> callback;
			private string code = "";

			private void Close() {
				Destroy (gameObject);
			}

			void OnGUI()
			{
				int height = 80;
				int y = Screen.height / 2 - height / 2;
				//draw the background:
				GUI.Box(new Rect(10, y, Screen.width - 20, height), "");
				GUILayout.BeginArea(new Rect(20, y, Screen.width - 40, height));
				GUILayout.Label ("Coupon Code");
				code = GUILayout.TextField (code);
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("OK") && !string.IsNullOrEmpty(code))
				{
					string couponCode = code;
					// The field is cleared before the request is sent, so a rejected code leaves
					// the popup open with an empty field and the callback is not called.
					code = "";
					ValrinorImpl.SDK.NZCoupon.UseCoupon (couponCode, (result) => {
						if (result.isSuccess) {
							callback (true);
							Close ();
						}
					});
				}
				if (GUILayout.Button("Cancel"))
				{
					callback (false);
					Close ();
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
		}
	}
}
