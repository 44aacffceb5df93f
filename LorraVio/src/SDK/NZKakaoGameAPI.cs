/*
 * Static entry points for profile, friend, chat and message requests. Profile and list requests
 * read JSON strings from PlayerPrefs under fixed keys and parse them with NZJson. They wrap the
 * result in response objects and deliver it through a callback queued on the main thread with a
 * 200 result. List requests page the parsed array by offset and limit, while totalCount reports
 * the full array length. The send and dialog methods call back at once with 200 and true.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

using ValrinorImpl;
using ValrinorImpl.Common;
using ValrinorImpl.Internal;
using ValrinorImpl.SDK;

namespace LorraVio.SDK
{
	public class NZKakaoGameAPI
	{
		public static NZKakaoUserProfile userProfile
		{
			get
			{
				// Reads and parses the stored string on every access, so each get returns a new
				// profile object. It uses the same key as RequestMe and
				// NZKakaoUserProfile.userProfile.
				var json = PlayerPrefs.GetString("NZ_KakaoMockup_me", "_");
				var dic = NZJson.JsonToObject<Dictionary<string, object>>(json);
				return new NZKakaoUserProfile(dic);
			}
		}

		[ResponseId("userProfile")]
		public static void RequestMe(Action<NZResult, NZKakaoUserProfile> callback)
		{
			// Queued on the main thread, so the callback runs later rather than before RequestMe
			// returns.
			NZCore.instance.asyncManager.QueueOnMainThread(() =>
			{
				var json = PlayerPrefs.GetString("NZ_KakaoMockup_me", "_");
				var dic = NZJson.JsonToObject<Dictionary<string, object>>(json);
				callback(new NZResult(200), new NZKakaoUserProfile(dic));
			});
		}

		[ResponseId("talkProfile")]
		public static void RequestTalkProfile(Action<NZResult, NZKakaoTalkProfile> callback)
		{
			NZCore.instance.asyncManager.QueueOnMainThread(() =>
			{
				// Parsed the same way as RequestMe, but from the talk-profile key and wrapped as
				// NZKakaoTalkProfile.
				var json = PlayerPrefs.GetString("NZ_KakaoMockup_talkProfile", "_");
				var dic = NZJson.JsonToObject<Dictionary<string, object>>(json);
                callback(new NZResult(200), new NZKakaoTalkProfile(dic));
			});
		}

		public static void RequestInvitableFriends(int offset, int limit, Action<NZResult, NZKakaoFriendsResponse> callback)
		{
			NZCore.instance.asyncManager.QueueOnMainThread(() =>
			{
				var json = PlayerPrefs.GetString("NZ_KakaoMockup_invitableFriends", "_");
				// The JSON must hold an array; each element is cast to Dictionary<string, object>
				// below, and an element of another type throws InvalidCastException.
				var friends = NZJson.JsonToObject<List<object>>(json);
				NZKakaoFriendsResponse response = new NZKakaoFriendsResponse();
				// Counts the whole array before paging. With 25 stored friends, offset 20 and
				// limit 10, totalCount is 25 and five entries are returned.
				response.totalCount = friends.Count;
				// Stores a list in the response so the Add calls below go into it.
				response.friendInfoList = new List<NZKakaoFriendInfo>();

				// By LINQ rules, an offset past the end yields an empty page, a negative offset
				// skips nothing, and a non-positive limit takes nothing.
				foreach (var friend in friends.Skip(offset).Take(limit))
				{
					response.friendInfoList.Add(new NZKakaoFriendInfo((Dictionary<string, object>)friend));
				}

				// Logs the serialized response at verbose level before handing it to the callback.
				NZDebug.Verbose(NZJson.ObjectToJson(response));

				callback(new NZResult(200), response);
			});
		}

		/// <summary>
		/// Same steps as RequestInvitableFriends, reading the registered-friends key instead.
		/// </summary>
		public static void RequestRegisteredFriends(int offset, int limit, Action<NZResult, NZKakaoFriendsResponse> callback)
		{
			NZCore.instance.asyncManager.QueueOnMainThread(() =>
			{
				var json = PlayerPrefs.GetString("NZ_KakaoMockup_registeredFriends", "_");
				var friends = NZJson.JsonToObject<List<object>>(json);
				NZKakaoFriendsResponse response = new NZKakaoFriendsResponse();
				response.totalCount = friends.Count;
				response.friendInfoList = new List<NZKakaoFriendInfo>();

				foreach (var friend in friends.Skip(offset).Take(limit))
				{
					response.friendInfoList.Add(new NZKakaoFriendInfo((Dictionary<string, object>)friend));
				}

				NZDebug.Verbose(NZJson.ObjectToJson(response));

				callback(new NZResult(200), response);
			});
		}

		/// <summary>
		/// Same paging as the friend requests, reading the multichat key and filling chatInfoList
		/// instead.
		/// </summary>
		public static void RequestMultiChatList(int offset, int limit, Action<NZResult, NZKakaoChatResponse> callback)
		{
			NZCore.instance.asyncManager.QueueOnMainThread(() =>
			{
				var json = PlayerPrefs.GetString("NZ_KakaoMockup_multichatList", "_");
				var chats = NZJson.JsonToObject<List<object>>(json);
				NZKakaoChatResponse response = new NZKakaoChatResponse();
				response.totalCount = chats.Count;
				response.chatInfoList = new List<NZKakaoChatInfo>();

				foreach (var chatInfo in chats.Skip(offset).Take(limit))
				{
					response.chatInfoList.Add(new NZKakaoChatInfo((Dictionary<string, object>)chatInfo));
				}

				NZDebug.Verbose(NZJson.ObjectToJson(response));

				callback(new NZResult(200), response);
			});
		}

		[ResponseId("result")]
		public static void RequestSendInviteMessage(NZKakaoFriendInfo kakaoFriendInfo,
			string templateId,
			Dictionary<string, string> args,
			Action<NZResult, bool> callback)
		{
			// Called synchronously, before the method returns, unlike the queued requests above;
			// the friend, template and arguments are not read.
			callback(new NZResult(200), true);
		}

		[ResponseId("result")]
		public static void RequestSendGameMessage(NZKakaoFriendInfo kakaoFriendInfo,
			string templateId,
			Dictionary<string, string> args,
			Action<NZResult, bool> callback)
		{
			callback(new NZResult(200), true);
		}

		[ResponseId("result")]
		public static void RequestSendRecommendedInviteMessage(NZKakaoFriendInfo kakaoFriendInfo,
			string templateId,
			Dictionary<string, string> args,
			Action<NZResult, bool> callback)
		{
			callback(new NZResult(200), true);
		}

		[ResponseId("result")]
		public static void RequestSendMultiChatMessage(NZKakaoChatInfo kakaoChatInfo,
			string templateId,
			Dictionary<string, string> args,
			Action<NZResult, bool> callback)
		{
			callback(new NZResult(200), true);
		}

		/// <summary>
		/// Calls back synchronously with 200 and true, without showing anything.
		/// </summary>
		[ResponseId("result")]
		public static void ShowMessageBlockDialog(Action<NZResult, bool> callback)
		{
			callback(new NZResult(200), true);
		}
	}
}
