/*
 * Checks the mocking layer in native mode. A registered mock replaces a method's answer with the
 * set code, description and content, and a static property can be mocked with a given value. All
 * mocks are cleared at the end so later tests see the real calls.
 */
using Valrinor.SDK;
using Valrinor.SDK.Kakao;
using Valrinor.SDK.Mock;
using Xunit;

namespace Valrinor.Tests
{
    public class J21_MockTests
    {
        public J21_MockTests()
        {
            Sdk.Native();
            // Stores a profile in player prefs so that RequestMe below returns a profile to mock
            // with.
            UnityEngine.PlayerPrefs.SetString("NZ_KakaoMockup_me", "{\"nickname\": \"Ryan\"}");
        }

        [Fact]
        public void AMockedApiAnswersWhatWasRegistered()
        {
            try
            {
                var ranking = new NZLeaderboard.NZMyRankingResponse();
                NZMock.Method(() => NZLeaderboard.LoadMyRanking("weekly")).Code(202).Description("mocked").Should(ranking);
                var result = Sdk.Worker(() => NZLeaderboard.LoadMyRanking("weekly"));
                Assert.Equal(202, result.code);
                Assert.Equal("mocked", result.description);
                Assert.Same(ranking, result.content);
                // The mock also answers a call with a different argument, and the callback form
                // returns the same object.
                Assert.Same(ranking, Sdk.Wait<NZResult<NZLeaderboard.NZMyRankingResponse>>(done => NZLeaderboard.LoadMyRanking("other", done)).content);
                NZMock.Method(() => NZLeaderboard.LoadMyRanking("weekly")).Should(ranking);
                // Registering again with only Should resets the code to 200.
                Assert.Equal(200, Sdk.Worker(() => NZLeaderboard.LoadMyRanking("weekly")).code);

                NZMock.Method(() => NZKakaoGameAPI.RequestTalkProfile()).Code(404).WithoutContent();
                var none = Sdk.Worker(() => NZKakaoGameAPI.RequestTalkProfile());
                Assert.Equal(404, none.code);
                // WithoutContent gives null content, and an unset description is the empty string.
                Assert.Equal("", none.description);
                Assert.Null(none.content);

                var profile = Sdk.Worker(() => NZKakaoGameAPI.RequestMe()).content;
                NZMock.Select<NZKakaoUserProfile>().Property(x => NZKakaoUserProfile.userProfile).Should(profile);
                Assert.Same(profile, NZKakaoUserProfile.userProfile);
            }
            finally
            {
                // Clears every mock so none of them affects other tests.
                NZMock.Initialize();
            }
        }
    }
}
