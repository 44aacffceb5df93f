/*
 * Shows that the server address property asks the simulator again on every read: after the answer
 * changes to one without the key, the same property gives null.
 */
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J14_ReviewTests
    {
        public J14_ReviewTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void TheReviewServerAddressIsRead()
        {
            Sdk.Answer("Valrinor://Review.getReviewServerAddress", "[200, \"Success\", {\"reviewServerAddress\": \"https://review.example\"}]");
            Assert.Equal("https://review.example", NZReview.reviewServerAddress);
            Sdk.Answer("Valrinor://Review.getReviewServerAddress", "[200, \"Success\", {}]");
            Assert.Null(NZReview.reviewServerAddress);
        }
    }
}
