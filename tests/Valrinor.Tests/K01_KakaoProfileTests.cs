/*
 * Checks that the user and talk profile calls read their answers into typed profiles, in the
 * blocking form and in both callback forms. It also checks that the static profile properties read
 * their own schemes. Answers are set per scheme with Sdk.Answer before each call.
 */
using Valrinor.SDK;
using Valrinor.SDK.Kakao;
using Xunit;

namespace Valrinor.Tests
{
    public class K01_KakaoProfileTests
    {
        public K01_KakaoProfileTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void TheUserAndTalkProfilesAreRead()
        {
            // id and serviceUserId are read as long, and id 5000000001 is beyond int range.
            // msgBlocked is exposed as isMsgBlocked, and properties keep their string values.
            Sdk.Answer("Valrinor://KakaoGameAPI.requestMe", "[200, \"Success\", {\"userProfile\": {\"id\": 5000000001, \"uuid\": \"u-1\", \"serviceUserId\": 77, \"nickname\": \"Ryan\", \"profileImagePath\": \"p.png\", \"thumbnailImagePath\": \"t.png\", \"remainingInviteCount\": 20, \"remainingGroupMsgCount\": 3, \"msgBlocked\": true, \"properties\": {\"level\": \"12\", \"guild\": \"Moonlight\"}}}]");
            var me = Sdk.Worker(() => NZKakaoGameAPI.RequestMe()).content;
            Assert.Equal(5000000001L, me.id);
            Assert.Equal("u-1", me.uuid);
            Assert.Equal(77L, me.serviceUserId);
            Assert.Equal("Ryan", me.nickname);
            Assert.Equal("p.png", me.profileImagePath);
            Assert.Equal("t.png", me.thumbnailImagePath);
            Assert.Equal(20, me.remainingInviteCount);
            Assert.Equal(3, me.remainingGroupMsgCount);
            Assert.True(me.isMsgBlocked);
            Assert.Equal("Moonlight", me.properties["guild"]);
            Assert.Equal("12", me.properties["level"]);
            // There are two callback forms: one receives the whole result, the other the result
            // and the profile separately.
            Assert.Equal("Ryan", Sdk.Wait<NZResult<NZKakaoUserProfile>>(done => NZKakaoGameAPI.RequestMe(done)).content.nickname);
            Assert.Equal("u-1", Sdk.Wait<NZKakaoUserProfile>(done => NZKakaoGameAPI.RequestMe((NZResult r, NZKakaoUserProfile p) => done(p))).uuid);

            Sdk.Answer("Valrinor://KakaoGameAPI.requestTalkProfile", "[200, \"Success\", {\"talkProfile\": {\"nickname\": \"Ryan\", \"profileImageUrl\": \"https://p\", \"thumbnailUrl\": \"https://t\", \"countryISO\": \"KR\"}}]");
            var talk = Sdk.Worker(() => NZKakaoGameAPI.RequestTalkProfile()).content;
            Assert.Equal(new[] { "Ryan", "https://p", "https://t", "KR" }, new[] { talk.nickname, talk.profileImageUrl, talk.thumbnailUrl, talk.countryISO });
            // The talk profile is also found under a result key in place of talkProfile.
            Sdk.Answer("Valrinor://KakaoGameAPI.requestTalkProfile", "[200, \"Success\", {\"result\": {\"nickname\": \"Apeach\"}}]");
            Assert.Equal("Apeach", Sdk.Wait<NZResult<NZKakaoTalkProfile>>(done => NZKakaoGameAPI.RequestTalkProfile(done)).content.nickname);
            Assert.Equal("Apeach", Sdk.Wait<NZKakaoTalkProfile>(done => NZKakaoGameAPI.RequestTalkProfile((NZResult r, NZKakaoTalkProfile p) => done(p))).nickname);
            // A failed answer leaves content null rather than giving an empty profile.
            Sdk.Answer("Valrinor://KakaoGameAPI.requestTalkProfile", "[401, \"Not a Kakao user\", {}]");
            Assert.Null(Sdk.Worker(() => NZKakaoGameAPI.RequestTalkProfile()).content);

            Sdk.Answer("Valrinor://KakaoUserProfile.getUserProfile", "[200, \"Success\", {\"userProfile\": {\"nickname\": \"Muzi\"}}]");
            Sdk.Answer("Valrinor://KakaoUserProfile.getCI", "[200, \"Success\", {\"ci\": \"ci-123\"}]");
            Sdk.Answer("Valrinor://KakaoUserProfile.getAuthenticatedAt", "[200, \"Success\", {\"authenticatedAt\": \"2026-12-01\"}]");
            // These static properties get their values from the answers set just above, with no
            // explicit request call.
            Assert.Equal("Muzi", NZKakaoUserProfile.userProfile.nickname);
            Assert.Equal("ci-123", NZKakaoUserProfile.CI);
            Assert.Equal("2026-12-01", NZKakaoUserProfile.authenticatedAt);
        }
    }
}
