using System;
using System.Collections.Generic;
using Valrinor.SDK.Internal;
using Valrinor.Base;
using UnityEngine;
using Logger = Valrinor.Internal.Logger;

namespace Valrinor.SDK.Kakao
{
    /// <summary>
    /// Every blocking call wraps one InterfaceBroker request in a Logger scope and maps the reply
    /// with a converter that checks the code itself. On a non-Success code each converter returns
    /// null or false, so content must be read together with the result code. The callback overloads
    /// run the blocking overload through Async.RunAsync and hand its result to the callback.
    /// </summary>
    public sealed class NZKakaoGameAPI
    {
        /// <summary>
        /// 사용자 본인의 카카오계정 닉네임 및 기사용자 여부 정보를 반환합니다.
        /// </summary>
        /// <returns>결과와 사용자 본인의 닉네임과 기사용자 여부 정보.</returns>
        public static NZResult<NZKakaoUserProfile> RequestMe()
        {
			using (new Logger())
			{
				return InterfaceBroker.Request<NZKakaoUserProfile>(
					"Valrinor://KakaoGameAPI.requestMe",
					() => new Dictionary<string, object>(),
					(code, description, contents) =>
					{
						// On Success, contents must hold a userProfile object. Without it, the
						// indexer throws KeyNotFoundException.
						if (code == NZResult.NZResultCode.Success)
							return new NZKakaoUserProfile((Dictionary<string, object>)contents["userProfile"]);
						return null;
					}).Acquire(false);
			}
        }

        /// <summary>
        /// 사용자 본인의 카카오계정 닉네임 및 기사용자 여부 정보를 반환합니다.
        /// </summary>
        /// <param name="callback">사용자 본인의 닉네임과 기사용자 여부를 처리할 콜백 함수.</param>
        public static void RequestMe(Action<NZResult<NZKakaoUserProfile>> callback)
        {
			// Runs the blocking RequestMe through Async.RunAsync. The callback receives the whole
			// NZResult.
			Async.RunAsync(() => RequestMe(), callback);
		}

        /// <summary>
        /// 사용자 본인의 카카오계정 닉네임 및 기사용자 여부 정보를 반환합니다.
        /// </summary>
        /// <param name="callback">사용자 본인의 닉네임과 기사용자 여부를 처리할 콜백 함수.</param>
		public static void RequestMe(Action<NZResult, NZKakaoUserProfile> callback)
		{
			// Same call as above. This callback form takes the result and the content as two
			// arguments.
			Async.RunAsync(() => RequestMe(), callback);
		}

		/// <summary>
		/// 사용자의 카카오톡 프로필 정보를 반환합니다.
		/// 카카오톡을 통해 사용자(자신)의 프로필 정보를 가져옵니다. (닉네임/프로필사진)
		/// </summary>
		/// <returns>카카오톡 프로필 정보.</returns>
		public static NZResult<NZKakaoTalkProfile> RequestTalkProfile()
        {
			using (new Logger())
			{
				return InterfaceBroker.Request<NZKakaoTalkProfile>(
					"Valrinor://KakaoGameAPI.requestTalkProfile",
					() => new Dictionary<string, object>(),
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
						{
							// Falls back to the result key when talkProfile is absent. With
							// neither key present, the indexer throws.
							if (contents.ContainsKey("talkProfile"))
							{
								return new NZKakaoTalkProfile((Dictionary<string, object>)contents["talkProfile"]);
							}
							return new NZKakaoTalkProfile((Dictionary<string, object>)contents["result"]);
						}
						return null;
					}).Acquire(false);
			}
        }

		/// <summary>
		/// 사용자의 카카오톡 프로필 정보를 반환합니다.
		/// 카카오톡을 통해 사용자(자신)의 프로필 정보를 가져옵니다. (닉네임/프로필사진)
		/// </summary>
		/// <param name="callback">카카오톡 프로필 정보를 처리할 콜백 함수.</param>
		public static void RequestTalkProfile(Action<NZResult<NZKakaoTalkProfile>> callback)
        {
			Async.RunAsync(() => RequestTalkProfile(), callback);
		}

		/// <summary>
		/// 사용자의 카카오톡 프로필 정보를 반환합니다.
		/// 카카오톡을 통해 사용자(자신)의 프로필 정보를 가져옵니다. (닉네임/프로필사진)
		/// </summary>
		/// <param name="callback">카카오톡 프로필 정보를 처리할 콜백 함수.</param>
		public static void RequestTalkProfile(Action<NZResult, NZKakaoTalkProfile> callback)
		{
			Async.RunAsync(() => RequestTalkProfile(), callback);
		}

		/// <summary>
		/// 카카오 계정 친구목록을 통해 invite 가능한 친구정보를 반환합니다.
		/// 카카오 계정 친구목록을 통해 invite 가능한 친구정보를 가져옵니다.
		/// </summary>
		/// <param name="offset">리턴받을 invitable 친구의 시작 offset.</param>
		/// <param name="limit">리턴받을 invitable 친구의 최대 목록.</param>
		/// <returns>invite가 가능한 친구정보.</returns>
		public static NZResult<NZKakaoFriendsResponse> RequestInvitableFriends(int offset, int limit)
        {
			using (new Logger())
			{
				// offset and limit are forwarded unchanged. No range check is done here.
				return InterfaceBroker.Request<NZKakaoFriendsResponse>(
					"Valrinor://KakaoGameAPI.requestInvitableFriends",
					() => new Dictionary<string, object>
					{
						{ "offset", offset },
						{ "limit", limit }
					},
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
						{
							// An empty list may not arrive as a Dictionary<string, object>[], so
							// it is replaced by a fresh typed array. NZKakaoFriendsResponse casts
							// this value to exactly that type.
							Dictionary<string, object>[] friendInfoListArray = new Dictionary<string, object>[] { };
							// Non-empty lists are cast straight to Dictionary<string, object>[].
							// That cast holds only if the parsed array already has that element
							// type.
							if (((object[])contents["friendInfoList"]).Length > 0)
								friendInfoListArray = (Dictionary<string, object>[])contents["friendInfoList"];

							// totalCount is unboxed as int, so it must arrive as a boxed int, not
							// as a long or double.
							return new NZKakaoFriendsResponse(new Dictionary<string, object>
							{
								{ NZKakaoFriendsResponse.keyTotalCount, (int)contents["totalCount"] },
								{ NZKakaoFriendsResponse.keyFriendInfoList, friendInfoListArray }
							});
						}
						return null;
					}).Acquire(false);
			}
        }

		/// <summary>
		/// 카카오 계정 친구목록을 통해 invite 가능한 친구정보를 반환합니다.
		/// 카카오 계정 친구목록을 통해 invite 가능한 친구정보를 가져옵니다.
		/// </summary>
		/// <param name="offset">리턴받을 invitable 친구의 시작 offset.</param>
		/// <param name="limit">리턴받을 invitable 친구의 최대 목록.</param>
		/// <param name="callback">invite 가능한 친구정보를 처리할 콜백 함수.</param>
		public static void RequestInvitableFriends(int offset, int limit, Action<NZResult<NZKakaoFriendsResponse>> callback)
        {
			Async.RunAsync(() => RequestInvitableFriends(offset, limit), callback);
		}

		/// <summary>
		/// 카카오 계정 친구목록을 통해 invite 가능한 친구정보를 반환합니다.
		/// 카카오 계정 친구목록을 통해 invite 가능한 친구정보를 가져옵니다.
		/// </summary>
		/// <param name="offset">리턴받을 invitable 친구의 시작 offset.</param>
		/// <param name="limit">리턴받을 invitable 친구의 최대 목록.</param>
		/// <param name="callback">invite 가능한 친구정보를 처리할 콜백 함수.</param>
		public static void RequestInvitableFriends(int offset, int limit, Action<NZResult, NZKakaoFriendsResponse> callback)
		{
			Async.RunAsync(() => RequestInvitableFriends(offset, limit), callback);
		}

		/// <summary>
		/// 앱등록자와 이용동의한 유저 친구정보를 반환합니다.
		/// 앱 가입자이면서 이용동의한 유저의 경우 이 API를 통해 친구 정보를 가져옵니다.
		/// </summary>
		/// <param name="offset">리턴받을 앱 가입한 유저들의 시작 offset.</param>
		/// <param name="limit">리턴받을 앱 가입한 유저들의 최대 목록.</param>
		/// <returns>앱 가입자이면서 이용동의한 유저들의 친구정보.</returns>
		public static NZResult<NZKakaoFriendsResponse> RequestRegisteredFriends(int offset, int limit)
        {
			using (new Logger())
			{
				return InterfaceBroker.Request<NZKakaoFriendsResponse>(
					"Valrinor://KakaoGameAPI.requestRegisteredFriends",
					() => new Dictionary<string, object>
					{
						{ "offset", offset },
						{ "limit", limit }
					},
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
						{
							Dictionary<string, object>[] friendInfoListArray = new Dictionary<string, object>[] { };
							// Same typed-array handling as RequestInvitableFriends, for registered
							// friends.
							if (((object[])contents["friendInfoList"]).Length > 0)
								friendInfoListArray = (Dictionary<string, object>[])contents["friendInfoList"];

							return new NZKakaoFriendsResponse(new Dictionary<string, object>
							{
								{ NZKakaoFriendsResponse.keyTotalCount, (int)contents["totalCount"] },
								{ NZKakaoFriendsResponse.keyFriendInfoList, friendInfoListArray }
							});
						}
						return null;
					}).Acquire(false);
			}
        }

		/// <summary>
		/// 앱등록자와 이용동의한 유저 친구정보를 반환합니다.
		/// 앱 가입자이면서 이용동의한 유저의 경우 이 API를 통해 친구 정보를 가져옵니다.
		/// </summary>
		/// <param name="offset">리턴받을 앱 가입한 유저들의 시작 offset.</param>
		/// <param name="limit">리턴받을 앱 가입한 유저들의 최대 목록.</param>
		/// <param name="callback">앱 가입자이면서 이용동의한 유저들의 친구정보를 처리할 콜백 함수.</param>
		public static void RequestRegisteredFriends(int offset, int limit, Action<NZResult<NZKakaoFriendsResponse>> callback)
        {
			Async.RunAsync(() => RequestRegisteredFriends(offset, limit), callback);
		}

		/// <summary>
		/// 앱등록자와 이용동의한 유저 친구정보를 반환합니다.
		/// 앱 가입자이면서 이용동의한 유저의 경우 이 API를 통해 친구 정보를 가져옵니다.
		/// </summary>
		/// <param name="offset">리턴받을 앱 가입한 유저들의 시작 offset.</param>
		/// <param name="limit">리턴받을 앱 가입한 유저들의 최대 목록.</param>
		/// <param name="callback">앱 가입자이면서 이용동의한 유저들의 친구정보를 처리할 콜백 함수.</param>
		public static void RequestRegisteredFriends(int offset, int limit, Action<NZResult, NZKakaoFriendsResponse> callback)
		{
			Async.RunAsync(() => RequestRegisteredFriends(offset, limit), callback);
		}

        /// <summary>
        /// 카카오톡 메시지 템플릿을 통한 초대 메시지를 지정한 친구에게 전달합니다.
        /// 사전에 생성한 메시지 템플릿(text,feed,list,location,커머스 템플릿)에 
        /// 변수를 치환하여 초대 메시지를 전달합니다. (기본템플릿 API와 동일)
        /// </summary>
        /// <param name="kakaoFriendInfo">친구에 대한 정보 (kakaoFriendAPI를 통해 가져온).</param>
        /// <param name="templateId">미리 생성된 메시지 template ID.</param>
        /// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
        /// <returns>성공 여부.</returns>
        public static NZResult<bool> RequestSendInviteMessage(NZKakaoFriendInfo kakaoFriendInfo, string templateId, Dictionary<string, string> args)
        {
			using (new Logger())
			{
				// The payload sends the friend's dictionary form, so kakaoFriendInfo must not be
				// null. args pass through FormatArgs, which accepts null.
				return InterfaceBroker.Request<bool>(
					"Valrinor://KakaoGameAPI.requestSendInviteMessage",
					() => new Dictionary<string, object>
					{
						{ "kakaoFriendInfo", kakaoFriendInfo.AsDictionary() },
						{ "templateId", templateId },
						{ "args", FormatArgs(args) },
					},
					(code, description, contents) =>
					{
						// result must be a boxed bool. false is also returned for any non-Success
						// code, so a false content alone does not tell which case happened.
						if (code == NZResult.NZResultCode.Success)
							return (bool)contents["result"];
						return false;
					}).Acquire(false);
			}
		}

		/// <summary>
		/// 카카오톡 메시지 템플릿을 통한 초대 메시지를 지정한 친구에게 전달합니다.
		/// 사전에 생성한 메시지 템플릿(text,feed,list,location,커머스 템플릿)에 
		/// 변수를 치환하여 초대 메시지를 전달합니다. (기본템플릿 API와 동일)
		/// </summary>
		/// <param name="kakaoFriendInfo">친구에 대한 정보 (kakaoFriendAPI를 통해 가져온).</param>
		/// <param name="templateId">미리 생성된 메시지 template ID.</param>
		/// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
		/// <param name="callback">성공 여부를 처리할 콜백 함수.</param>
		public static void RequestSendInviteMessage(NZKakaoFriendInfo kakaoFriendInfo, string templateId, Dictionary<string, string> args, Action<NZResult<bool>> callback)
        {
			Async.RunAsync(() => RequestSendInviteMessage(kakaoFriendInfo, templateId, args), callback);
		}

		/// <summary>
		/// 카카오톡 메시지 템플릿을 통한 초대 메시지를 지정한 친구에게 전달합니다.
		/// 사전에 생성한 메시지 템플릿(text,feed,list,location,커머스 템플릿)에 
		/// 변수를 치환하여 초대 메시지를 전달합니다. (기본템플릿 API와 동일)
		/// </summary>
		/// <param name="kakaoFriendInfo">친구에 대한 정보 (kakaoFriendAPI를 통해 가져온).</param>
		/// <param name="templateId">미리 생성된 메시지 template ID.</param>
		/// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
		/// <param name="callback">성공 여부를 처리할 콜백 함수.</param>
		public static void RequestSendInviteMessage(NZKakaoFriendInfo kakaoFriendInfo, string templateId, Dictionary<string, string> args, Action<NZResult, bool> callback)
		{
			Async.RunAsync(() => RequestSendInviteMessage(kakaoFriendInfo, templateId, args), callback);
		}

		/// <summary>
		/// 카카오톡 메시지 템플릿을 통한 게임 초대 메시지 전달을 요청합니다.
		/// </summary>
		/// <param name="kakaoFriendInfo">친구에 대한 정보 (kakaoFriendAPI를 통해 가져온 정보).</param>
		/// <param name="templateId">미리 생성된 메시지 template ID.</param>
		/// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
		/// <returns>성공 여부.</returns>
		public static NZResult<bool> RequestSendGameMessage(NZKakaoFriendInfo kakaoFriendInfo, string templateId, Dictionary<string, string> args)
		{
			using (new Logger())
			{
				// Same payload and result mapping as RequestSendInviteMessage. Only the scheme
				// differs.
				return InterfaceBroker.Request<bool>(
					"Valrinor://KakaoGameAPI.requestSendGameMessage",
					() => new Dictionary<string, object>
					{
						{ "kakaoFriendInfo", kakaoFriendInfo.AsDictionary() },
						{ "templateId", templateId },
						{ "args", FormatArgs(args) },
					},
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
							return (bool)contents["result"];
						return false;
					}).Acquire(false);
			}
		}

		/// <summary>
		/// 카카오톡 메시지 템플릿을 통한 게임 초대 메시지 전달을 요청합니다.
		/// </summary>
		/// <param name="kakaoFriendInfo">친구에 대한 정보 (kakaoFriendAPI를 통해 가져온 정보).</param>
		/// <param name="templateId">미리 생성된 메시지 template ID.</param>
		/// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
		/// <param name="callback">초대 메시지 전달 여부를 처리할 콜백 함수.</param>
		public static void RequestSendGameMessage(NZKakaoFriendInfo kakaoFriendInfo, string templateId, Dictionary<string, string> args, Action<NZResult<bool>> callback)
        {
			Async.RunAsync(() => RequestSendGameMessage(kakaoFriendInfo, templateId, args), callback);
		}

		/// <summary>
		/// 카카오톡 메시지 템플릿을 통한 게임 초대 메시지 전달을 요청합니다.
		/// </summary>
		/// <param name="kakaoFriendInfo">친구에 대한 정보 (kakaoFriendAPI를 통해 가져온 정보).</param>
		/// <param name="templateId">미리 생성된 메시지 template ID.</param>
		/// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
		/// <param name="callback">초대 메시지 전달 여부를 처리할 콜백 함수.</param>
		public static void RequestSendGameMessage(NZKakaoFriendInfo kakaoFriendInfo, string templateId, Dictionary<string, string> args, Action<NZResult, bool> callback)
		{
			Async.RunAsync(() => RequestSendGameMessage(kakaoFriendInfo, templateId, args), callback);
		}

		/// <summary>
		/// 이미지 초대 메시지 요청
		/// 친구에게 이미지를 넣어서 초대 메시지 전달을 요청합니다.
		/// 이미지가 포함된 초대 메시지를 친구에게 전달하기 위한 API입니다.
		/// </summary>
		/// <param name="kakaoFriendInfo">친구에 대한 정보 (kakaoFriendAPI를 통해 가져온 정보).</param>
		/// <param name="templateId">미리 생성된 메시지 template ID.</param>
		/// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
		/// <param name="texture">template 항목 치환에 이용될 이미지 텍스쳐.</param>
		/// <returns>성공 여부.</returns>
		public static NZResult<bool> RequestSendImageMessage(NZKakaoFriendInfo kakaoFriendInfo, string templateId, Dictionary<string, string> args, Texture2D texture)
        {
			NZResult<bool> result;
			using (new Logger())
			{
				// A null texture is rejected with InvalidParameter before any request is sent or
				// any file is written.
				if (texture == null)
				{
					result = new NZResult<bool>(NZResult.NZResultCode.InvalidParameter, "texture -> null");
				}
				else
				{
					Future<byte[]> future = new Future<byte[]>();

					string name = "";
					// EncodeToPNG and temporaryCachePath are Unity calls, so they run on the main
					// thread while this thread waits on the future.
					NZApplication.asyncManager.QueueOnMainThread(() =>
					{
						// name is assigned before Produce so that the path is already set by the
						// time Acquire returns below.
						name = System.IO.Path.Combine(Application.temporaryCachePath, System.IO.Path.GetRandomFileName());
						future.Produce(texture.EncodeToPNG());
					});
					// Blocks until the queued action has encoded the texture. The bytes are
					// written to disk only after that.
					byte[] textureBytes = future.Acquire(false);
					NZDebug.Verbose(name);
					// The PNG goes to a randomly named file in the temporary cache. Only its path
					// reaches the request, as imagePath.
					System.IO.File.WriteAllBytes(name, textureBytes);

					result = InterfaceBroker.Request<bool>(
					"Valrinor://KakaoGameAPI.requestSendImageMessage",
					() => new Dictionary<string, object>
					{
						{ "kakaoFriendInfo", kakaoFriendInfo.AsDictionary() },
						{ "templateId", templateId },
						{ "args", FormatArgs(args) },
						{ "imagePath", name },
					},
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
							return (bool)contents["result"];
						return false;
					}).Acquire(false);
				}
			}
			return result;
        }

		/// <summary>
		/// 이미지 초대 메시지 요청
		/// 친구에게 이미지를 넣어서 초대 메시지 전달을 요청합니다.
		/// 이미지가 포함된 초대 메시지를 친구에게 전달하기 위한 API입니다.
		/// </summary>
		/// <param name="kakaoFriendInfo">친구에 대한 정보 (kakaoFriendAPI를 통해 가져온 정보).</param>
		/// <param name="templateId">미리 생성된 메시지 template ID.</param>
		/// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
		/// <param name="texture">template 항목 치환에 이용될 이미지 텍스쳐.</param>
		/// <param name="callback">초대 메시지 전달 여부를 처리할 콜백 함수.</param>
		public static void RequestSendImageMessage(NZKakaoFriendInfo kakaoFriendInfo, string templateId, Dictionary<string, string> args, Texture2D texture, Action<NZResult<bool>> callback)
        {
			Async.RunAsync(() => RequestSendImageMessage(kakaoFriendInfo, templateId, args, texture), callback);
		}

		/// <summary>
		/// 이미지 초대 메시지 요청
		/// 친구에게 이미지를 넣어서 초대 메시지 전달을 요청합니다.
		/// 이미지가 포함된 초대 메시지를 친구에게 전달하기 위한 API입니다.
		/// </summary>
		/// <param name="kakaoFriendInfo">친구에 대한 정보 (kakaoFriendAPI를 통해 가져온 정보).</param>
		/// <param name="templateId">미리 생성된 메시지 template ID.</param>
		/// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
		/// <param name="texture">template 항목 치환에 이용될 이미지 텍스쳐.</param>
		/// <param name="callback">초대 메시지 전달 여부를 처리할 콜백 함수.</param>
		public static void RequestSendImageMessage(NZKakaoFriendInfo kakaoFriendInfo, string templateId, Dictionary<string, string> args, Texture2D texture, Action<NZResult, bool> callback)
		{
			Async.RunAsync(() => RequestSendImageMessage(kakaoFriendInfo, templateId, args, texture), callback);
		}

		/// <summary>
		/// 사용자가 가입한 멀티채팅방 정보를 요청합니다.
		/// </summary>
		/// <param name="offset">리턴받을 멀티채팅방의 시작 offset.</param>
		/// <param name="limit">리턴받을 멀티채팅방의 최대 목록.</param>
		/// <returns>멀티채팅방의 정보.</returns>
		public static NZResult<NZKakaoChatResponse> RequestMultiChatList(int offset, int limit)
        {
			using (new Logger())
			{
				return InterfaceBroker.Request<NZKakaoChatResponse>(
					"Valrinor://KakaoGameAPI.requestMultiChatList",
					() => new Dictionary<string, object>
					{
						{ "offset", offset },
						{ "limit", limit }
					},
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
						{
							Dictionary<string, object>[] chatInfoListArray = new Dictionary<string, object>[] { };
							// Same typed-array handling as the friend lists, applied to
							// chatInfoList.
							if (((object[])contents["chatInfoList"]).Length > 0)
								chatInfoListArray = (Dictionary<string, object>[])contents["chatInfoList"];

							return new NZKakaoChatResponse(new Dictionary<string, object>
							{
								{ NZKakaoChatResponse.keyTotalCount, (int)contents["totalCount"] },
								{ NZKakaoChatResponse.keyChatInfoList, chatInfoListArray }
							});
						}
						return null;
					}).Acquire(false);
			}
        }

		/// <summary>
		/// 사용자가 가입한 멀티채팅방 정보를 요청합니다.
		/// </summary>
		/// <param name="offset">리턴받을 멀티채팅방의 시작 offset.</param>
		/// <param name="limit">리턴받을 멀티채팅방의 최대 목록.</param>
		/// <param name="callback">멀티채팅방 정보를 처리할 콜백 함수.</param>
		public static void RequestMultiChatList(int offset, int limit, Action<NZResult<NZKakaoChatResponse>> callback)
        {
			Async.RunAsync(() => RequestMultiChatList(offset, limit), callback);
		}


		/// <summary>
		/// 사용자가 가입한 멀티채팅방 정보를 요청합니다.
		/// </summary>
		/// <param name="offset">리턴받을 멀티채팅방의 시작 offset.</param>
		/// <param name="limit">리턴받을 멀티채팅방의 최대 목록.</param>
		/// <param name="callback">멀티채팅방 정보를 처리할 콜백 함수.</param>
		public static void RequestMultiChatList(int offset, int limit, Action<NZResult, NZKakaoChatResponse> callback)
		{
			Async.RunAsync(() => RequestMultiChatList(offset, limit), callback);
		}

		/// <summary>
		/// 사용자가 가입한 멀티채팅방 중 일부에 커머스템플릿 메시지를 전달합니다.
		/// </summary>
		/// <param name="kakaoChatInfo">멀티채팅방 정보 (멀티채팅방 정보 요청 API를 통해 가져온 정보).</param>
		/// <param name="templateId">미리 생성된 메시지 template ID.</param>
		/// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
		/// <returns>성공 여부.</returns>
		public static NZResult<bool> RequestSendMultiChatMessage(NZKakaoChatInfo kakaoChatInfo, string templateId, Dictionary<string, string> args)
        {
			using (new Logger())
			{
				// kakaoChatInfo must not be null, because its dictionary form is sent in the
				// payload.
				return InterfaceBroker.Request<bool>(
					"Valrinor://KakaoGameAPI.requestSendMultiChatMessage",
					() => new Dictionary<string, object>
					{
						{ "kakaoChatInfo", kakaoChatInfo.AsDictionary() },
						{ "templateId", templateId },
						{ "args", FormatArgs(args) },
					},
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
							return (bool)contents["result"];
						return false;
					}).Acquire(false);
			}
        }

		/// <summary>
		/// 사용자가 가입한 멀티채팅방 중 일부에 커머스템플릿 메시지를 전달합니다.
		/// </summary>
		/// <param name="kakaoChatInfo">멀티채팅방 정보 (멀티채팅방 정보 요청 API를 통해 가져온 정보).</param>
		/// <param name="templateId">미리 생성된 메시지 template ID.</param>
		/// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
		/// <param name="callback">메시지 전송 결과를 처리할 콜백 함수.</param>
		public static void RequestSendMultiChatMessage(NZKakaoChatInfo kakaoChatInfo, string templateId, Dictionary<string, string> args, Action<NZResult<bool>> callback)
        {
			Async.RunAsync(() => RequestSendMultiChatMessage(kakaoChatInfo, templateId, args), callback);
		}

		/// <summary>
		/// 사용자가 가입한 멀티채팅방 중 일부에 커머스템플릿 메시지를 전달합니다.
		/// </summary>
		/// <param name="kakaoChatInfo">멀티채팅방 정보 (멀티채팅방 정보 요청 API를 통해 가져온 정보).</param>
		/// <param name="templateId">미리 생성된 메시지 template ID.</param>
		/// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
		/// <param name="callback">메시지 전송 결과를 처리할 콜백 함수.</param>
		public static void RequestSendMultiChatMessage(NZKakaoChatInfo kakaoChatInfo, string templateId, Dictionary<string, string> args, Action<NZResult, bool> callback)
		{
			Async.RunAsync(() => RequestSendMultiChatMessage(kakaoChatInfo, templateId, args), callback);
		}

		/// <summary>
		/// 앱설정에서 설정된 메시지 차단 Url로 사용자를 유도하는 다이얼로그를 보여줍니다.
		/// </summary>
		/// <returns>성공여부.</returns>
		static NZResult<bool> ShowMessageBlockDialog()
        {
			// This overload has no access modifier, so it is private. Outside callers reach it
			// only through the callback overload.
			using (new Logger())
			{
				return InterfaceBroker.Request<bool>(
					"Valrinor://KakaoGameAPI.showMessageBlockDialog",
					() => new Dictionary<string, object>(),
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
							return (bool)contents["result"];
						return false;
					}).Acquire(false);
			}
        }

		/// <summary>
		/// 앱설정에서 설정된 메시지 차단 Url로 사용자를 유도하는 다이얼로그를 보여줍니다.
		/// </summary>
		/// <param name="callback">성공여부를 처리할 콜백 함수.</param>
		public static void ShowMessageBlockDialog(Action<NZResult<bool>> callback)
        {
			Async.RunAsync(() => ShowMessageBlockDialog(), callback);
		}

		/// <summary>
		/// 초대이벤트의 eventId를 통해 초대가능한/초대완료 여부를 보여줍니다.
		/// </summary>
		/// <param name="eventId">초대이벤트 ID.</param>
		/// <returns>성공여부와 초대이벤트의 eventId를 통한 초대가능한/초대완료 여부.</returns>
		public static NZResult<List<NZKakaoInvitationState>> RequestInvitationStates(int eventId)
		{
			using (new Logger())
			{
				return InterfaceBroker.Request<List<NZKakaoInvitationState>>(
					"Valrinor://KakaoGameAPI.requestInvitationStates",
					() => new Dictionary<string, object>
					{
						{ "eventId", eventId },
					},
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
						{
							List<NZKakaoInvitationState> result = new List<NZKakaoInvitationState>();
							// Empty arrays are skipped before the typed cast. A Success reply with
							// no entries gives an empty list, and a failure gives null.
							if (((object[])contents["invitationStates"]).Length > 0)
							{
								foreach (Dictionary<string, object> element in (Dictionary<string, object>[])contents["invitationStates"])
								{
									result.Add(new NZKakaoInvitationState(element));
								}
							}
							return result;
						}
						return null;
					}).Acquire(false);
			}
		}

		/// <summary>
		/// 초대이벤트의 eventId를 통해 초대가능한/초대완료 여부를 보여줍니다.
		/// </summary>
		/// <param name="eventId">초대이벤트 ID.</param>
		/// <param name="callback">성공여부와 초대이벤트의 eventId를 통한 초대가능한/초대완료 여부를 처리할 콜백 함수.</param>
		public static void RequestInvitationStates(int eventId, Action<NZResult<List<NZKakaoInvitationState>>> callback)
        {
			Async.RunAsync(() => RequestInvitationStates(eventId), callback);
		}

		/// <summary>
		/// 초대이벤트의 eventId를 통해 초대가능한/초대완료 여부를 보여줍니다.
		/// </summary>
		/// <param name="eventId">초대이벤트 ID.</param>
		/// <param name="callback">성공여부와 초대이벤트의 eventId를 통한 초대가능한/초대완료 여부를 처리할 콜백 함수.</param>
		public static void RequestInvitationStates(int eventId, Action<NZResult, List<NZKakaoInvitationState>> callback)
		{
			Async.RunAsync(() => RequestInvitationStates(eventId), callback);
		}

		/// <summary>
		/// 초대이벤트의 eventId를 통해 초대 보상을 지급한 사용자의 kakaoId를 보여줍니다.
		/// </summary>
		/// <param name="eventId">초대이벤트 ID.</param>
		/// <returns>성공여부와 초대이벤트의 eventId를 통한 사용자 주체의 보상지급 초대자 kakaoId.</returns>
		public static NZResult<NZKakaoInvitationSender> RequestInvitationSender(int eventId)
		{
			using (new Logger())
			{
				return InterfaceBroker.Request<NZKakaoInvitationSender>(
					"Valrinor://KakaoGameAPI.requestInvitationSender",
					() => new Dictionary<string, object>
					{
						{ "eventId", eventId },
					},
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
						{
							// A Success reply without an invitationSender entry yields null
							// content, the same as a failure.
							if (!contents.ContainsKey("invitationSender")) return null;
							return new NZKakaoInvitationSender((Dictionary<string, object>)contents["invitationSender"]);
						}
						return null;
					}).Acquire(false);
			}
		}

		/// <summary>
		/// 초대이벤트의 eventId를 통해 초대 보상을 지급한 사용자의 kakaoId를 보여줍니다.
		/// </summary>
		/// <param name="eventId">초대이벤트 ID.</param>
		/// <param name="callback">성공여부와 초대이벤트의 eventId를 통한 사용자 주체의 보상지급 초대자 kakaoId를 처리할 콜백 함수.</param>
		public static void RequestInvitationSender(int eventId, Action<NZResult<NZKakaoInvitationSender>> callback)
        {
			Async.RunAsync(() => RequestInvitationSender(eventId), callback);
		}

		/// <summary>
		/// 초대이벤트의 eventId를 통해 초대 보상을 지급한 사용자의 kakaoId를 보여줍니다.
		/// </summary>
		/// <param name="eventId">초대이벤트 ID.</param>
		/// <param name="callback">성공여부와 초대이벤트의 eventId를 통한 사용자 주체의 보상지급 초대자 kakaoId를 처리할 콜백 함수.</param>
		public static void RequestInvitationSender(int eventId, Action<NZResult, NZKakaoInvitationSender> callback)
		{
			Async.RunAsync(() => RequestInvitationSender(eventId), callback);
		}

        /// <summary>
        /// 카카오 계정 친구목록을 통해 추천 invite 가능한 친구정보를 반환합니다.
        /// 카카오 계정 친구목록을 통해 추천 invite 가능한 친구정보를 가져옵니다.
        /// </summary>
        /// <param name="offset">리턴받을 추천 invitable 친구의 시작 offset.</param>
        /// <param name="limit">리턴받을 추천 invitable 친구의 최대 목록.</param>
        /// <returns>추천 invite가 가능한 친구정보.</returns>
        public static NZResult<NZKakaoFriendsResponse> RequestRecommendedInvitableFriends(int offset, int limit)
		{
			using (new Logger())
			{
				return InterfaceBroker.Request<NZKakaoFriendsResponse>(
					"Valrinor://KakaoGameAPI.requestRecommendedInvitableFriends",
					() => new Dictionary<string, object>
					{
						{ "offset", offset },
						{ "limit", limit }
					},
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
						{
							Dictionary<string, object>[] friendInfoListArray = new Dictionary<string, object>[] { };
							// The recommended list arrives under recommendedInvitableFriends but
							// is stored under the friendInfoList key, so callers read it through
							// friendInfoList like the other friend lists.
							if (((object[])contents["recommendedInvitableFriends"]).Length > 0)
								friendInfoListArray = (Dictionary<string, object>[])contents["recommendedInvitableFriends"];

							return new NZKakaoFriendsResponse(new Dictionary<string, object>
							{
								{ NZKakaoFriendsResponse.keyTotalCount, (int)contents["totalCount"] },
								{ NZKakaoFriendsResponse.keyFriendInfoList, friendInfoListArray }
							});
						}
						return null;
					}).Acquire(false);
			}
        }

        /// <summary>
        /// 카카오 계정 친구목록을 통해 추천 invite 가능한 친구정보를 반환합니다.
        /// 카카오 계정 친구목록을 통해 추천 invite 가능한 친구정보를 가져옵니다.
        /// </summary>
        /// <param name="offset">리턴받을 추천 invitable 친구의 시작 offset.</param>
        /// <param name="limit">리턴받을 추천 invitable 친구의 최대 목록.</param>
        /// <param name="callback">추천 invite 가능한 친구정보를 처리할 콜백 함수.</param>
        public static void RequestRecommendedInvitableFriends(int offset, int limit, Action<NZResult<NZKakaoFriendsResponse>> callback)
        {
			Async.RunAsync(() => RequestRecommendedInvitableFriends(offset, limit), callback);

		}

		/// <summary>
		/// 카카오 계정 친구목록을 통해 추천 invite 가능한 친구정보를 반환합니다.
		/// 카카오 계정 친구목록을 통해 추천 invite 가능한 친구정보를 가져옵니다.
		/// </summary>
		/// <param name="offset">리턴받을 추천 invitable 친구의 시작 offset.</param>
		/// <param name="limit">리턴받을 추천 invitable 친구의 최대 목록.</param>
		/// <param name="callback">추천 invite 가능한 친구정보를 처리할 콜백 함수.</param>
		public static void RequestRecommendedInvitableFriends(int offset, int limit, Action<NZResult, NZKakaoFriendsResponse> callback)
        {
			Async.RunAsync(() => RequestRecommendedInvitableFriends(offset, limit), callback);

		}

		/// <summary>
		/// 카카오톡 메시지 템플릿을 통한 추천 초대 메시지를 지정한 친구에게 전달합니다.
		/// 초대이벤트에 대한 추천 초대 
		/// 사전에 생성한 메시지 템플릿(text,feed,list,location,커머스 템플릿)에 
		/// 변수를 치환하여 초대 메시지를 전달합니다. (기본템플릿 API와 동일)
		/// </summary>
		/// <param name="friendInfo">친구에 대한 정보 (KakaoFriendAPI를 통해 가져온 정보).</param>
		/// <param name="templateId">미리 생성된 메시지 template ID.</param>
		/// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
		/// <returns>성공 여부.</returns>
		public static NZResult<bool> RequestSendRecommendedInviteMessage(NZKakaoFriendInfo friendInfo, string templateId, Dictionary<string, string> args)
		{
			using (new Logger())
			{
				// Same payload and result mapping as RequestSendInviteMessage. friendInfo must not
				// be null.
				return InterfaceBroker.Request<bool>(
					"Valrinor://KakaoGameAPI.requestSendRecommendedInviteMessage",
					() => new Dictionary<string, object>
					{
						{ "kakaoFriendInfo", friendInfo.AsDictionary() },
						{ "templateId", templateId },
						{ "args", FormatArgs(args) },
					},
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
						{
							return (bool)contents["result"];
						}
						return false;
					}).Acquire(false);
			}
        }

        /// <summary>
        /// 카카오톡 메시지 템플릿을 통한 추천 초대 메시지를 지정한 친구에게 전달합니다.
        /// 초대이벤트에 대한 추천 초대
        /// 사전에 생성한 메시지 템플릿(text,feed,list,location,커머스 템플릿)에 
        /// 변수를 치환하여 초대 메시지를 전달합니다. (기본템플릿 API와 동일)
        /// </summary>
        /// <param name="friendInfo">친구에 대한 정보 (KakaoFriendAPI를 통해 가져온 정보).</param>
        /// <param name="templateId">미리 생성된 메시지 template ID.</param>
        /// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
        /// <param name="callback">성공 여부를 처리할 콜백 함수.</param>
        public static void RequestSendRecommendedInviteMessage(NZKakaoFriendInfo friendInfo, string templateId, Dictionary<string, string> args, Action<NZResult<bool>> callback)
        {
			Async.RunAsync(() => RequestSendRecommendedInviteMessage(friendInfo, templateId, args), callback);
		}

		/// <summary>
		/// 카카오톡 메시지 템플릿을 통한 추천 초대 메시지를 지정한 친구에게 전달합니다.
		/// 초대이벤트에 대한 추천 초대
		/// 사전에 생성한 메시지 템플릿(text,feed,list,location,커머스 템플릿)에 
		/// 변수를 치환하여 초대 메시지를 전달합니다. (기본템플릿 API와 동일)
		/// </summary>
		/// <param name="friendInfo">친구에 대한 정보 (KakaoFriendAPI를 통해 가져온 정보).</param>
		/// <param name="templateId">미리 생성된 메시지 template ID.</param>
		/// <param name="args">메시지 템플릿 항목 치환에 사용될 인자.</param>
		/// <param name="callback">성공 여부를 처리할 콜백 함수.</param>
		public static void RequestSendRecommendedInviteMessage(NZKakaoFriendInfo friendInfo, string templateId, Dictionary<string, string> args, Action<NZResult, bool> callback)
        {
			Async.RunAsync(() => RequestSendRecommendedInviteMessage(friendInfo, templateId, args), callback);

		}

		/// <summary>
		/// 초대이벤트의 조회
		/// </summary>
		/// <param name="id">초대이벤트 ID.</param>
		/// <returns>초대이벤트에 대한 정보data.</returns>
		public static NZResult<NZKakaoInvitationEvent> RequestInvitationEvent(int id)
		{
			using (new Logger())
			{
				// The blocking overload sends its argument under the key id. The callback
				// overloads pass their eventId through to it.
				return InterfaceBroker.Request<NZKakaoInvitationEvent>(
					"Valrinor://KakaoGameAPI.requestInvitationEvent",
					() => new Dictionary<string, object>
					{
						{ "id", id },
					},
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
						{
							// On Success, contents must hold an invitationEvent object. Without
							// it, the indexer throws.
							return new NZKakaoInvitationEvent((Dictionary<string, object>)contents["invitationEvent"]);
						}
						return null;
					}).Acquire(false);
			}
		}

		/// <summary>
		/// 초대이벤트의 조회
		/// </summary>
		/// <param name="eventId">초대이벤트 ID.</param>
		/// <param name="callback">초대이벤트에 대한 정보data를 처리할 콜백 함수.</param>
		public static void RequestInvitationEvent(int eventId, Action<NZResult<NZKakaoInvitationEvent>> callback)
        {
			Async.RunAsync(() => RequestInvitationEvent(eventId), callback);

		}

		/// <summary>
		/// 초대이벤트의 조회
		/// </summary>
		/// <param name="eventId">초대이벤트 ID.</param>
		/// <param name="callback">초대이벤트에 대한 정보data를 처리할 콜백 함수.</param>
		public static void RequestInvitationEvent(int eventId, Action<NZResult, NZKakaoInvitationEvent> callback)
		{
			Async.RunAsync(() => RequestInvitationEvent(eventId), callback);
		}

		/// <summary>
		/// 초대이벤트의 조회
		/// </summary>
		/// <returns>초대이벤트에 대한 정보data.</returns>
		public static NZResult<List<NZKakaoInvitationEvent>> RequestInvitationEventList()
		{
			using (new Logger())
			{
				return InterfaceBroker.Request<List<NZKakaoInvitationEvent>>(
					"Valrinor://KakaoGameAPI.requestInvitationEventList",
					() => new Dictionary<string, object>(),
					(code, description, contents) =>
					{
						if (code == NZResult.NZResultCode.Success)
						{
							List<NZKakaoInvitationEvent> result = new List<NZKakaoInvitationEvent>();
							// Same empty-array handling as RequestInvitationStates. An empty list
							// means Success with no events, and null means failure.
							if (((object[])contents["invitationEventList"]).Length > 0)
							{
								foreach (Dictionary<string, object> element in (Dictionary<string, object>[])contents["invitationEventList"])
								{
									result.Add(new NZKakaoInvitationEvent(element));
								}
							}
							return result;
						}
						return null;
					}).Acquire(false);
			}
        }

		/// <summary>
		/// 초대이벤트의 조회
		/// </summary>
		/// <param name="callback">초대이벤트에 대한 정보data를 처리할 콜백 함수.</param>
		public static void RequestInvitationEventList(Action<NZResult<List<NZKakaoInvitationEvent>>> callback)
        {
			Async.RunAsync(() => RequestInvitationEventList(), callback);

		}

		/// <summary>
		/// 초대이벤트의 조회
		/// </summary>
		/// <param name="callback">초대이벤트에 대한 정보data를 처리할 콜백 함수.</param>
		public static void RequestInvitationEventList(Action<NZResult, List<NZKakaoInvitationEvent>> callback)
		{
			Async.RunAsync(() => RequestInvitationEventList(), callback);
		}

		/// <summary>
		/// Prepares template arguments. null becomes an empty dictionary. On Android, each key not
		/// starting with "$" is wrapped as "${key}", so "name" becomes "${name}" while "$name"
		/// stays as is. Other platforms get the caller's dictionary unchanged.
		/// </summary>
		static Dictionary<string, string> FormatArgs(Dictionary<string, string> args)
        {
			if (args == null) return new Dictionary<string, string>();
			if (Application.platform == RuntimePlatform.Android)
            {
				// Building a new dictionary leaves the caller's args untouched. Supplying both "x"
				// and "${x}" makes Add throw ArgumentException on the duplicate key.
				Dictionary<string, string> fmtArgs = new Dictionary<string, string>();
				foreach (KeyValuePair<string, string> arg in args)
				{
					if (!arg.Key.StartsWith("$"))
					{
						fmtArgs.Add("${" + arg.Key + "}", arg.Value);
					}
					else
						fmtArgs.Add(arg.Key, arg.Value);
				}
				return fmtArgs;
			}
			// Returns the same instance, not a copy.
			return args;
		}
    }
}
