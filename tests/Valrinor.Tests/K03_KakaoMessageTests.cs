/*
 * Checks the message calls: each send puts its recipient, template id and args into the request
 * content, in the blocking form and in both callback forms. The constructor answers the friend and
 * chat list schemes, and every send scheme with a true result. Each test therefore starts from a
 * friend or chat read back from the simulated answers. The image test checks that the texture is
 * written as a PNG file in the temporary cache. The last test calls the private FormatArgs by
 * reflection to show how args keys change on Android.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Valrinor.SDK;
using Valrinor.SDK.Kakao;
using Xunit;

namespace Valrinor.Tests
{
    public class K03_KakaoMessageTests
    {
        /// <summary>
        /// One key is plain and one is already in placeholder form, so both cases in FormatArgs are
        /// covered.
        /// </summary>
        static readonly Dictionary<string, string> args = new Dictionary<string, string> { { "name", "Neo" }, { "${gift}", "gem" } };

        public K03_KakaoMessageTests()
        {
            Sdk.Simulation();
            Sdk.Answer("Valrinor://KakaoGameAPI.requestInvitableFriends", K02_KakaoFriendTests.Friends);
            Sdk.Answer("Valrinor://KakaoGameAPI.requestMultiChatList", "[200, \"Success\", {\"totalCount\": 1, \"chatInfoList\": [{\"chatId\": 9000000000, \"title\": \"Raid\", \"imageUrl\": \"r.png\", \"memberCount\": 5}]}]");
            foreach (var send in new[] { "requestSendInviteMessage", "requestSendGameMessage", "requestSendRecommendedInviteMessage", "requestSendImageMessage", "requestSendMultiChatMessage", "showMessageBlockDialog" })
                Sdk.Answer("Valrinor://KakaoGameAPI." + send, "[200, \"Success\", {\"result\": true}]");
        }

        [Fact]
        public void MessagesAreSentToAFriendOrAChat()
        {
            var friend = Sdk.Worker(() => NZKakaoGameAPI.RequestInvitableFriends(0, 20)).content.friendInfoList[0];
            // The whole friend info is sent as an object, and args as a map of strings.
            Assert.True(Sdk.Worker(() => NZKakaoGameAPI.RequestSendInviteMessage(friend, "t-1", args)).content);
            var sent = Sdk.Sent("Valrinor://KakaoGameAPI.requestSendInviteMessage");
            Assert.Equal("f-1", ((Dictionary<string, object>)sent["kakaoFriendInfo"])["uuid"]);
            Assert.Equal("t-1", sent["templateId"]);
            Assert.Equal("Neo", ((Dictionary<string, object>)sent["args"])["name"]);
            Assert.True(Sdk.Wait<NZResult<bool>>(done => NZKakaoGameAPI.RequestSendInviteMessage(friend, "t-1", args, done)).content);
            Assert.True(Sdk.Wait<bool>(done => NZKakaoGameAPI.RequestSendInviteMessage(friend, "t-1", args, (NZResult r, bool ok) => done(ok))));

            // Null args are sent as an empty map rather than left out.
            Assert.True(Sdk.Worker(() => NZKakaoGameAPI.RequestSendGameMessage(friend, "t-2", null)).content);
            Assert.Empty((Dictionary<string, object>)Sdk.Sent("Valrinor://KakaoGameAPI.requestSendGameMessage")["args"]);
            Assert.True(Sdk.Wait<NZResult<bool>>(done => NZKakaoGameAPI.RequestSendGameMessage(friend, "t-2", args, done)).content);
            Assert.True(Sdk.Wait<bool>(done => NZKakaoGameAPI.RequestSendGameMessage(friend, "t-2", args, (NZResult r, bool ok) => done(ok))));
            Assert.True(Sdk.Worker(() => NZKakaoGameAPI.RequestSendRecommendedInviteMessage(friend, "t-3", args)).content);
            Assert.Equal("t-3", Sdk.Sent("Valrinor://KakaoGameAPI.requestSendRecommendedInviteMessage")["templateId"]);
            Assert.True(Sdk.Wait<NZResult<bool>>(done => NZKakaoGameAPI.RequestSendRecommendedInviteMessage(friend, "t-3", args, done)).content);
            Assert.True(Sdk.Wait<bool>(done => NZKakaoGameAPI.RequestSendRecommendedInviteMessage(friend, "t-3", args, (NZResult r, bool ok) => done(ok))));

            var chats = Sdk.Worker(() => NZKakaoGameAPI.RequestMultiChatList(0, 10)).content;
            Assert.Equal(1, chats.totalCount);
            var raid = chats.chatInfoList[0];
            // chatId 9000000000 is beyond int range and comes back as long.
            Assert.Equal(new object[] { 9000000000L, "Raid", "r.png", 5 }, new object[] { raid.chatId, raid.title, raid.imageUrl, raid.memberCount });
            Assert.Equal(10, Sdk.Sent("Valrinor://KakaoGameAPI.requestMultiChatList")["limit"]);
            Assert.Single(Sdk.Wait<NZResult<NZKakaoChatResponse>>(done => NZKakaoGameAPI.RequestMultiChatList(0, 10, done)).content.chatInfoList);
            Assert.Single(Sdk.Wait<NZKakaoChatResponse>(done => NZKakaoGameAPI.RequestMultiChatList(0, 10, (NZResult r, NZKakaoChatResponse c) => done(c))).chatInfoList);
            Assert.True(Sdk.Worker(() => NZKakaoGameAPI.RequestSendMultiChatMessage(raid, "t-4", args)).content);
            // A chat message sends the chat info in place of a friend.
            Assert.Equal(9000000000L, ((Dictionary<string, object>)Sdk.Sent("Valrinor://KakaoGameAPI.requestSendMultiChatMessage")["kakaoChatInfo"])["chatId"]);
            Assert.True(Sdk.Wait<NZResult<bool>>(done => NZKakaoGameAPI.RequestSendMultiChatMessage(raid, "t-4", args, done)).content);
            Assert.True(Sdk.Wait<bool>(done => NZKakaoGameAPI.RequestSendMultiChatMessage(raid, "t-4", args, (NZResult r, bool ok) => done(ok))));

            Assert.True(Sdk.Wait<NZResult<bool>>(done => NZKakaoGameAPI.ShowMessageBlockDialog(done)).content);
            // An empty chat list gives an empty chatInfoList rather than null.
            Sdk.Answer("Valrinor://KakaoGameAPI.requestMultiChatList", "[200, \"Success\", {\"totalCount\": 0, \"chatInfoList\": []}]");
            Assert.Empty(Sdk.Worker(() => NZKakaoGameAPI.RequestMultiChatList(0, 10)).content.chatInfoList);
        }

        [Fact]
        public void AnImageMessageSendsTheTextureAsAPngFile()
        {
            // The second friend, which lacks most fields, is enough to send an image message.
            var friend = Sdk.Worker(() => NZKakaoGameAPI.RequestInvitableFriends(0, 20)).content.friendInfoList[1];
            var texture = new Texture2D(4, 2);
            // The texture is saved to a file in the temporary cache, and only that file's path is
            // sent.
            Assert.True(Sdk.Worker(() => NZKakaoGameAPI.RequestSendImageMessage(friend, "t-5", args, texture)).content);
            var path = (string)Sdk.Sent("Valrinor://KakaoGameAPI.requestSendImageMessage")["imagePath"];
            Assert.Equal(Application.temporaryCachePath, Path.GetDirectoryName(path));
            // The file holds exactly the PNG bytes of the texture.
            Assert.Equal(texture.EncodeToPNG(), File.ReadAllBytes(path));
            Assert.True(Sdk.Wait<NZResult<bool>>(done => NZKakaoGameAPI.RequestSendImageMessage(friend, "t-5", args, texture, done)).content);
            Assert.True(Sdk.Wait<bool>(done => NZKakaoGameAPI.RequestSendImageMessage(friend, "t-5", args, texture, (NZResult r, bool ok) => done(ok))));

            // Recorded requests are cleared, so the empty check shows that a null texture is
            // refused before anything is sent.
            Recorder.requests.Clear();
            var none = Sdk.Worker(() => NZKakaoGameAPI.RequestSendImageMessage(friend, "t-5", args, null));
            // A null texture gives InvalidParameter without any request being made.
            Assert.Equal(NZResult.NZResultCode.InvalidParameter, none.code);
            Assert.Empty(Recorder.requests);
        }

        [Fact]
        public void TemplateArgsAreWrittenAsPlaceholdersOnAndroidOnly()
        {
            // FormatArgs is private and static, so it is found and called by reflection.
            var formatArgs = typeof(NZKakaoGameAPI).GetMethod("FormatArgs", BindingFlags.NonPublic | BindingFlags.Static);
            // Off Android, the same dictionary object is returned unchanged.
            Assert.Same(args, formatArgs.Invoke(null, new object[] { args }));
            Application.platform = RuntimePlatform.Android;
            try
            {
                // On Android a plain key becomes a ${...} placeholder, while a key already in that
                // form is kept.
                var android = (Dictionary<string, string>)formatArgs.Invoke(null, new object[] { args });
                Assert.Equal(new Dictionary<string, string> { { "${name}", "Neo" }, { "${gift}", "gem" } }, android);
            }
            finally
            {
                // The platform is put back to the editor value so that later tests do not run as
                // Android.
                Application.platform = RuntimePlatform.WindowsEditor;
            }
        }
    }
}
