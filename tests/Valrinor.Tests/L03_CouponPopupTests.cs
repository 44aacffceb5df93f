/*
 * Drives the coupon popup on a desktop player by typing and clicking on the host screen, then
 * calls UseCoupon directly.
 */
using UnityEngine;
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class L03_CouponPopupTests
    {
        public L03_CouponPopupTests()
        {
            Sdk.Native();
        }

        /// <summary>
        /// Set by the popup's callback and cleared by Open, so each check sees only the newest
        /// result.
        /// </summary>
        static NZResult result;

        static void Open()
        {
            result = null;
            Sdk.OnMain(() => NZCoupon.ShowCouponPopup(r => result = r));
            // Waits until the popup's title is on screen before any input is given.
            Sdk.Until(() => Host.screen.Contains("Coupon Code"));
        }

        static void Press(string label, string text = null)
        {
            if (text != null)
                Host.Type(text);
            Host.Click(label);
            // Waits until the host has consumed the click, so the next check sees its effect.
            Sdk.Until(() => !Host.pendingInput);
        }

        [Fact]
        public void ThePopupSendsTheTypedCodeAndClosesOnSuccess()
        {
            Open();
            // OK with no code typed keeps the popup open and gives no result.
            Press("OK");
            Sdk.Until(() => Host.screen.Contains("Coupon Code"));
            Assert.Null(result);

            Press("OK", "WINTER-2026");
            Sdk.Until(() => result != null);
            Assert.Equal(200, result.code);
            Sdk.Until(() => !Host.screen.Contains("Coupon Code"));

            Open();
            // The same code a second time does not close the popup; Cancel then ends it with
            // UserCanceled.
            Press("OK", "WINTER-2026");
            Sdk.Until(() => Host.screen.Contains("Coupon Code"));
            Assert.Null(result);
            Press("Cancel");
            Sdk.Until(() => result != null);
            Assert.Equal(NZResult.NZResultCode.UserCanceled, result.code);
            Sdk.Until(() => !Host.screen.Contains("Coupon Code"));
        }

        [Fact]
        public void UseCouponReachesThePluginsCouponServer()
        {
            Assert.Equal(200, Sdk.Worker(() => NZCoupon.UseCoupon("AUTUMN-2026")).code);
            // The first use of a code answers 200, and using the same code again answers
            // CouponUsed.
            Assert.Equal(NZCoupon.NZCouponResultCode.CouponUsed, Sdk.Wait<NZResult>(done => NZCoupon.UseCoupon("AUTUMN-2026", done)).code);
        }
    }
}
