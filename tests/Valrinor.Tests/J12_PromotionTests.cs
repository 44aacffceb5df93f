/*
 * Checks the promotion API against canned simulator answers. The constructor registers one answer
 * for the promotion list and one for the ending promotion. Each test then loads promotions through
 * the blocking form, run on a worker, and through the callback forms, and reads back the arguments
 * the SDK sent. Promotion objects returned by a load are later applied, so the load has to come
 * first.
 */
using System.Collections.Generic;
using Valrinor.SDK;
using Xunit;

namespace Valrinor.Tests
{
    public class J12_PromotionTests
    {
        public J12_PromotionTests()
        {
            Sdk.Simulation();
            // The three entries cover one fully filled promotion and two sparse ones whose
            // applyType values differ in case and in whether the name is known at all.
            Sdk.Answer("Valrinor://Promotion.loadPromotions", "[200, \"Success\", {\"promotions\": [{\"seq\": 1, \"name\": \"Spring\", \"beginTime\": 1700000000000, \"endTime\": 1800000000000, \"linkUrl\": \"game://spring\", \"verticalImageUrl\": \"v.png\", \"horizontalImageUrl\": \"h.png\", \"applyType\": \"show\"}, {\"seq\": 2, \"applyType\": \"Click\"}, {\"seq\": 3, \"applyType\": \"later\"}]}]");
            Sdk.Answer("Valrinor://Promotion.loadEndingPromotion", "[200, \"Success\", {\"promotion\": {\"seq\": 9, \"name\": \"Bye\"}}]");
        }

        [Fact]
        public void PromotionsAreLoadedAppliedAndShown()
        {
            // The blocking overload runs through Sdk.Worker, and the promotionType it sends is the
            // enum member's name, "Starting" here.
            var promotions = Sdk.Worker(() => NZPromotion.LoadPromotions(NZPromotion.NZPromotionType.Starting)).content;
            Assert.Equal("Starting", Sdk.Sent("Valrinor://Promotion.loadPromotions")["promotionType"]);
            var spring = promotions[0];
            Assert.Equal(1, spring.sequence);
            Assert.Equal("Spring", spring.name);
            Assert.Equal(1700000000000L, spring.beginTime);
            Assert.Equal(1800000000000L, spring.endTime);
            Assert.Equal("game://spring", spring.linkUrl);
            // Wire keys differ from the property names: seq becomes sequence, verticalImageUrl
            // becomes portraitImageUrl and horizontalImageUrl becomes landscapeImageUrl.
            Assert.Equal("v.png", spring.portraitImageUrl);
            Assert.Equal("h.png", spring.landscapeImageUrl);
            // Both callback shapes return the whole list of three: one wraps it in NZResult, the
            // other passes the result and the list as separate arguments.
            Assert.Equal(3, Sdk.Wait<NZResult<List<NZPromotion>>>(done => NZPromotion.LoadPromotions(NZPromotion.NZPromotionType.Hidden, done)).content.Count);
            Assert.Equal("Hidden", Sdk.Sent("Valrinor://Promotion.loadPromotions")["promotionType"]);
            Assert.Equal(3, Sdk.Wait<List<NZPromotion>>(done => NZPromotion.LoadPromotions(NZPromotion.NZPromotionType.Ending, (NZResult r, List<NZPromotion> p) => done(p))).Count);

            // LoadEndingPromotion offers the same three shapes and reads the single object under
            // the promotion key, seq 9 here.
            Assert.Equal("Bye", Sdk.Worker(() => NZPromotion.LoadEndingPromotion()).content.name);
            Assert.Equal(9, Sdk.Wait<NZResult<NZPromotion>>(done => NZPromotion.LoadEndingPromotion(done)).content.sequence);
            Assert.Equal(9, Sdk.Wait<NZPromotion>(done => NZPromotion.LoadEndingPromotion((NZResult r, NZPromotion p) => done(p))).sequence);

            // Apply sends the promotion's own fields back, so the seq inside the sent promotion
            // dictionary identifies which one was applied: 1 for spring, 2 for the second entry.
            Assert.Equal(200, Sdk.Worker(() => spring.Apply()).code);
            Assert.Equal(1, ((Dictionary<string, object>)Sdk.Sent("Valrinor://Promotion.apply")["promotion"])["seq"]);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => promotions[1].Apply(done)).code);
            Assert.Equal(2, ((Dictionary<string, object>)Sdk.Sent("Valrinor://Promotion.apply")["promotion"])["seq"]);

            // The popup result carries the answer's deepLinkUrl as its string content.
            Sdk.Answer("Valrinor://PromotionUI.showStartingPromotionPopups", "[200, \"Success\", {\"deepLinkUrl\": \"game://spring\"}]");
            Assert.Equal("game://spring", Sdk.Wait<NZResult<string>>(done => NZPromotionUI.ShowStartingPromotionPopups(done)).content);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZPromotionUI.ShowStartingPromotionPopups(done)).code);
            // The call without a callback gives nothing to wait on, so the test polls the recorder
            // until a third request for this URI exists; the two awaited calls above made the
            // first two.
            Sdk.OnMain(() => NZPromotionUI.ShowStartingPromotionPopups());
            Sdk.Until(() => Recorder.requests.FindAll(r => r.Item1 == "Valrinor://PromotionUI.showStartingPromotionPopups").Count == 3);
            // No answer is registered for the ending popups, and the content comes back null.
            Assert.Null(Sdk.Wait<NZResult<string>>(done => NZPromotionUI.ShowEndingPromotionPopups(done)).content);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZPromotionUI.ShowEndingPromotionPopup(done)).code);
        }

        [Fact]
        public void TheApplyTypeIsReadFromItsName()
        {
            // "show" and "Click" both map to their members, so the name match ignores case, while
            // an unknown name such as "later" falls back to None.
            var promotions = Sdk.Worker(() => NZPromotion.LoadPromotions(NZPromotion.NZPromotionType.Starting)).content;
            Assert.Equal(new[] { NZPromotion.NZPromotionApplyType.Show, NZPromotion.NZPromotionApplyType.Click, NZPromotion.NZPromotionApplyType.None },
                promotions.ConvertAll(p => p.applyType));

            Sdk.Answer("Valrinor://Promotion.loadPromotions", "[200, \"Success\", {\"promotions\": []}]");
            Assert.Empty(Sdk.Worker(() => NZPromotion.LoadPromotions(NZPromotion.NZPromotionType.Starting)).content);

            // A failing status keeps its code and still yields an empty list rather than null.
            Sdk.Answer("Valrinor://Promotion.loadPromotions", "[503, \"ServiceUnavailable\", {}]");
            var failed = Sdk.Worker(() => NZPromotion.LoadPromotions(NZPromotion.NZPromotionType.Starting));
            Assert.Equal(503, failed.code);
            Assert.Empty(failed.content);
        }

        [Fact]
        public void FieldsReadLongNumbersAsIntsAndNullsAsTheirDefaults()
        {
            // A long seq, as a JSON parser may produce, is narrowed to the int property.
            Assert.Equal(7, new NZPromotion(new Dictionary<string, object> { { "seq", 7L } }).sequence);

            Sdk.Answer("Valrinor://Promotion.loadEndingPromotion", "[200, \"Success\", {\"promotion\": {\"seq\": null, \"applyType\": null}}]");
            var promotion = Sdk.Worker(() => NZPromotion.LoadEndingPromotion()).content;
            // A JSON null gives -1 for sequence and None for applyType.
            Assert.Equal(-1, promotion.sequence);
            Assert.Equal(NZPromotion.NZPromotionApplyType.None, promotion.applyType);
        }
    }
}
