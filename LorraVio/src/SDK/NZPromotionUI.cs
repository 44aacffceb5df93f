/*
 * Displays promotion popups with Unity's immediate-mode GUI. Starting promotions are loaded first
 * and, when any exist, handed to a component that shows one per OK click and downloads each
 * landscape image in a coroutine. The ending popup component is created first, receives its
 * promotion once that loads, and asks whether to quit. Each caller's callback receives code 200
 * once its popup closes, or at once when there are no starting promotions.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using ValrinorImpl.Common;
using ValrinorImpl.Internal;
using ValrinorImpl.SDK;

namespace LorraVio.SDK
{
	public class NZPromotionUI
	{
		/// <summary>
		/// Shows the starting promotion popups. 
		/// </summary>
		/// <param name="callback">returns #NZResult and promotion deeplikurl string</param>
		[ResponseId("deepLinkUrl")]
		public static void ShowStartingPromotionPopups (Action<NZResult, string> callback)
		{
			NZPromotion.LoadPromotions(NZPromotion.NZPromotionType.NZPromotionStartingPopup, (NZResult result, List<NZPromotion> promotions) => {
				// The count check ensures the component's first LoadNext can read promotions[0]. A
				// failed or empty load still reports 200 without showing anything.
				if (result.isSuccess && promotions.Count > 0) {
					// Show popups
					GameObject obj = new GameObject("UI");
					var ui = obj.AddComponent<StartingPromotionsUI> ();
					ui.promotions = promotions;
					ui.callback = () => {
						callback(new NZResult(200), "");
					};
				} else {
					// Nope!
					callback(new NZResult(200), "");
				}
			});
		}

		/// <summary>
		/// Shows the ending promotion popup
		/// </summary>
		/// <param name="callback">Callback.</param>
		[ResponseId("deepLinkUrl")]
		public static void ShowEndingPromotionPopup (Action<NZResult, string> callback)
		{
			// The popup is built on the main thread before the promotion is known. Until the image
			// arrives, it shows a 50-pixel box with only the question and buttons.
			NZCore.instance.asyncManager.QueueOnMainThread (() => {
				GameObject obj = new GameObject ("UI");
				var ui = obj.AddComponent<EndingPromotionsUI> ();
				ui.callback = () => {
					callback (new NZResult (200), "");
				};
				// Get ending promotion
				NZPromotion.LoadEndingPromotion ((result, promotion) => {
					if (result.isSuccess && promotion != null) {
						ui.SetPromotion (promotion);
					} else {
						NZDebug.Verbose ("Cannot show ending promotion image.");
					}
				});
			});
		}

		private class StartingPromotionsUI: MonoBehaviour
		{
			public Action callback;
			private Vector2 _scroll;
			public List<NZPromotion> promotions;
			private Texture2D _image;
			/// <summary>
			/// Index of the promotion on screen. OnGUI advances it on OK and closes the popup once
			/// it equals the list count.
			/// </summary>
			private int _cursor;

			void Start() {
				// Start loading promotion image
				LoadNext ();
			}

			/// <summary>
			/// Drops the previous texture so OnGUI falls back to the short box while the next image
			/// downloads, then starts that download. View-type promotions are applied as soon as
			/// they are shown, and the result is ignored.
			/// </summary>
			private void LoadNext() {
				// update render
				Destroy (_image);
				_image = null;

				var promotion = promotions [_cursor];
				// Start Loading
				StartCoroutine (LoadImage (promotion.landscapeImageUrl));
				// Apply promotion if view type
				if (promotion.applyType == NZPromotion.NZPromotionApplyType.NZPromotionApplyTypeView) {
					promotion.Apply ((NZResult result) => {
					});
				}
			}

			private void Close() {
				Destroy (_image);
				callback ();
				Destroy (gameObject);
			}

			IEnumerator LoadImage (string url)
			{
				WWW www = new WWW (url);
				yield return www;
				// The URL comparison discards a download that finishes after the cursor has moved
				// to a promotion with a different image.
				if (www.error == null && url == promotions [_cursor].landscapeImageUrl) {
					_image = www.texture;
				}
				www.Dispose ();
			}

			void OnGUI()
			{
				// With an image the box is 230 pixels tall: the texture is drawn 10 pixels down
				// and 180 tall, and a 200-pixel layout space pushes the buttons below it. On a
				// 1080-pixel screen, y is 540 - 115 = 425.
				int height = _image != null ? 230 : 50;
				int y = Screen.height / 2 - height / 2;
				//draw the background:
				GUI.Box(new Rect(10, y, Screen.width - 20, height), "");
				GUILayout.BeginArea(new Rect(20, y, Screen.width - 40, height));
				if (_image != null) {
					GUI.DrawTexture (new Rect (0, 10, Screen.width - 30, 180), _image);
					GUILayout.Space (200);
				}

				GUILayout.BeginHorizontal();
				if (GUILayout.Button("OK"))
				{
					_cursor++;
					if (promotions.Count == _cursor) {
						// All shows, Close!
						Close();
					} else {
						// More to show!
						LoadNext ();
					}
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
		}

		private class EndingPromotionsUI: MonoBehaviour
		{
			public Action callback;
			private Vector2 _scroll;
			private Texture2D _image;

			public void SetPromotion(NZPromotion promotion) {
				StartCoroutine (LoadImage (promotion.landscapeImageUrl));
			}

			IEnumerator LoadImage (string url)
			{
				WWW www = new WWW (url);
				yield return www;
				if (www.error == null) {
					_image = www.texture;
				}
				www.Dispose ();
			}

			void OnGUI()
			{
				int height = _image != null ? 250 : 50;
				int y = Screen.height / 2 - height / 2;
				//draw the background:
				GUI.Box(new Rect(10, y, Screen.width - 20, height), "");
				GUILayout.BeginArea(new Rect(20, y, Screen.width - 40, height));
				GUILayout.Label ("Do you want to quit the game?");
				if (_image != null) {
					GUI.DrawTexture (new Rect (0, 30, Screen.width - 30, 180), _image);
					GUILayout.Space (200);
				}
				GUILayout.BeginHorizontal();
				if (GUILayout.Button("OK"))
				{
					// The callback runs before quitting. In the editor, Debug.Break pauses
					// playback instead of calling Application.Quit.
					callback();
					Destroy (_image);
					Destroy (gameObject);
					if (Application.isEditor) {
						Debug.Break ();
					} else {
						Application.Quit ();
					}
				}
				if (GUILayout.Button("Cancel"))
				{
					callback();
					Destroy (_image);
					Destroy (gameObject);
				}
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
			}
		}
	}
}
