/*
 * Checks that NZCoupon.UseCoupon sends the coupon code and hands back the server's result code,
 * and that ShowCouponPopup sends its request.
 */
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J05_CouponTests
    {
        public J05_CouponTests()
        {
            Sdk.Simulation();
        }

        [Fact]
        public void UseCouponSendsTheCodeAndAnswersItsResultCode()
        {
            Assert.Equal(200, Sdk.Worker(() => NZCoupon.UseCoupon("SPRING-2026")).code);
            Assert.Equal("SPRING-2026", Sdk.Sent("Valrinor://Coupon.useCoupon")["couponCode"]);

            Sdk.Answer("Valrinor://Coupon.useCoupon", "[460, \"Used coupon\", {}]");
            try
            {
                // A 460 answer surfaces as code 460, which equals both the public and the
                // underscored CouponUsed constants, and isSuccess is false.
                var used = Sdk.Wait<NZResult>(done => NZCoupon.UseCoupon("SPRING-2026", done));
                Assert.Equal(NZCoupon.NZCouponResultCode.CouponUsed, used.code);
                Assert.Equal((int)NZCoupon._NZCouponResultCode.CouponUsed, used.code);
                Assert.False(used.isSuccess);
            }
            finally
            {
                Sdk.Answer("Valrinor://Coupon.useCoupon", "[200, \"Success\", {}]");
            }

            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZCoupon.ShowCouponPopup(done)).code);
            Assert.NotNull(Sdk.Sent("Valrinor://Coupon.showCouponPopup"));
        }
    }
}
