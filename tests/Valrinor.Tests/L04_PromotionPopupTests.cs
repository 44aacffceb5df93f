/*
 * Drives the promotion popups on a desktop player against the plugin's promotion server, whose
 * static lists the constructor refills for each test. Starting popups are shown one after another
 * and end with an empty-string result. The ending popup asks whether to quit and quits only on OK.
 * LoadPromotions and Apply are also called directly against the same lists.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Valrinor.SDK;
using Xunit;
using Server = ValrinorImpl.SDK.NZPromotion;

namespace Valrinor.Tests
{
    public class L04_PromotionPopupTests
    {
        public L04_PromotionPopupTests()
        {
            Sdk.Native();
            // Writes a 3x2 PNG into the current folder, which the Sdk class sets to Project/; the
            // screen then shows it as [image 3x2].
            File.WriteAllBytes("promotion.png", new Texture2D(3, 2).EncodeToPNG());
            Server.startingPromotions = new List<Server> {
                new Server(new Dictionary<string, object> { { "seq", 1 }, { "horizontalImageUrl", "promotion.png" }, { "applyType", "show" } }),
                new Server(new Dictionary<string, object> { { "seq", 2 }, { "horizontalImageUrl", "file://" + Path.GetFullPath("promotion.png") }, { "applyType", "click" } }) };
            Server.endingPromotion = new Server(new Dictionary<string, object> { { "seq", 3 }, { "horizontalImageUrl", "promotion.png" } });
            // appliedPromotions is static, so it is emptied before each test.
            Server.appliedPromotions.Clear();
        }

        static void Press(string label)
        {
            Host.Click(label);
            Sdk.Until(() => !Host.pendingInput);
        }

        [Fact]
        public void StartingPopupsShowEachPromotionAndApplyTheShownType()
        {
            NZResult<string> result = null;
            Sdk.OnMain(() => NZPromotionUI.ShowStartingPromotionPopups(r => result = r));
            Sdk.Until(() => Host.screen.Contains("[image 3x2]"));
            // The show-type promotion is applied as soon as it is displayed, before any input.
            Assert.Equal(1, Assert.Single(Server.appliedPromotions)["seq"]);
            Press("OK");
            Sdk.Until(() => Host.screen.Contains("[image 3x2]"));
            Assert.Null(result);
            Press("OK");
            Sdk.Until(() => result != null);
            Assert.Equal(200, result.code);
            Assert.Equal("", result.content);
            // The click-type promotion stays unapplied, since only OK was pressed.
            Assert.Single(Server.appliedPromotions);

            Server.startingPromotions.Clear();
            // With no starting promotions, the call still reports 200.
            Assert.Equal(200, Sdk.Wait<NZResult<string>>(done => NZPromotionUI.ShowStartingPromotionPopups(done)).code);
        }

        [Fact]
        public void TheEndingPopupQuitsOnOkOnly()
        {
            int quits = Sdk.quits;
            NZResult<string> result = null;
            Sdk.OnMain(() => NZPromotionUI.ShowEndingPromotionPopups(r => result = r));
            Sdk.Until(() => Host.screen.Contains("Do you want to quit the game?") && Host.screen.Contains("[image 3x2]"));
            Press("Cancel");
            Sdk.Until(() => result != null);
            // Cancel ends the popup without quitting: the counter, raised by OnApplicationQuit, is
            // unchanged.
            Assert.Equal(quits, Sdk.quits);

            result = null;
            // The single-popup form hands back a plain NZResult, hence the cast.
            Sdk.OnMain(() => NZPromotionUI.ShowEndingPromotionPopup(r => result = (NZResult<string>)r));
            Sdk.Until(() => Host.screen.Contains("Do you want to quit the game?"));
            Press("OK");
            Sdk.Until(() => result != null && Sdk.quits == quits + 1);
            NZApplication.asyncManager.OnEnable();
        }

        [Fact]
        public void PromotionsAreLoadedFromThePluginNamingTheirKeyAndApplied()
        {
            var promotions = Sdk.Worker(() => NZPromotion.LoadPromotions(NZPromotion.NZPromotionType.Starting)).content;
            // The sequences come back in the order of the server's starting list.
            Assert.Equal(new[] { 1, 2 }, promotions.ConvertAll(p => p.sequence));
            Assert.Equal(NZPromotion.NZPromotionApplyType.Show, promotions[0].applyType);

            // Applying the click-type promotion directly records only seq 2.
            Assert.Equal(200, Sdk.Worker(() => promotions[1].Apply()).code);
            Assert.Equal(2, Assert.Single(Server.appliedPromotions)["seq"]);
        }
    }
}
