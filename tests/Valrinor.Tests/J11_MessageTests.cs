/*
 * Checks NZMessage paging, mark-as-read and delete. The constructor installs one two-message page
 * for loadMessages that every test starts from, and the first message carries two items, one
 * confirmed and one unconfirmed. Marking and deleting change the state of the passed message
 * objects in place on success and leave them alone on a failed answer. The second test checks what
 * each LoadMessages form records: the state flags spelled out as names, the page key, the count
 * and the box id. It also checks the unread count loader.
 */
using System.Collections.Generic;
using Valrinor.SDK;
using Xunit;
using State = Valrinor.SDK.NZMessage.NZMessageState;

namespace Valrinor.Tests
{
    public class J11_MessageTests
    {
        /// <summary>
        /// URI of the loadMessages request, used both to answer that request and to read what it
        /// sent.
        /// </summary>
        const string Box = "Valrinor://Message.loadMessages";

        public J11_MessageTests()
        {
            Sdk.Simulation();
            // The second message has only an id, a state and an empty item list, so the page must
            // still read with its other fields left out.
            Sdk.Answer(Box, "[200, \"Success\", {\"nextPageKey\": 1700000000000, \"maxCount\": 50, \"totalCount\": 2, \"messages\": ["
                + "{\"messageId\": \"m1\", \"messageBoxId\": \"inbox\", \"state\": \"Unread\", \"senderId\": \"coupon\", \"confirmedTime\": 0, \"expiredTime\": 1800000000000, \"message\": {\"title\": \"Gift\", \"body\": \"For you\", \"resourceMap\": {\"icon\": \"gem\"}}, \"items\": [{\"itemId\": \"i1\", \"itemCode\": \"gem\", \"quantity\": 30, \"validityTime\": 86400, \"expiredTime\": 1800000000000, \"state\": \"confirmed\"}, {\"itemId\": \"i2\", \"state\": \"unconfirmed\"}]},"
                + "{\"messageId\": \"m2\", \"state\": \"Read\", \"items\": []}]}]");
        }

        [Fact]
        public void MessagesAreLoadedWithTheirItemsAndMarkedOrDeleted()
        {
            var page = Sdk.Worker(() => NZMessage.LoadMessages("inbox", State.Unread | State.Read, NZMessage.PageKeyInit, 20)).content;
            Assert.Equal(1700000000000L, page.nextPageKey);
            Assert.Equal(50, page.maxCount);
            Assert.Equal(2, page.totalCount);
            var gift = page.messages[0];
            Assert.Equal("m1", gift.messageId);
            Assert.Equal("inbox", gift.messageBoxId);
            Assert.Equal(State.Unread, gift.state);
            Assert.Equal(NZMessage.SenderIdCoupon, gift.senderId);
            Assert.Equal("Gift", gift.title);
            Assert.Equal("For you", gift.body);
            Assert.Equal("gem", gift.resourceMap["icon"]);
            // confirmedTime and expiredTime map to readTime and expiryTime, and an item's
            // validityTime maps to validateTime. A confirmedTime of 0 reads as 0.
            Assert.Equal(0L, gift.readTime);
            Assert.Equal(1800000000000L, gift.expiryTime);
            Assert.Equal("gem", gift.items[0].itemCode);
            Assert.Equal("i1", gift.items[0].itemId);
            Assert.Equal(30L, gift.items[0].quantity);
            Assert.Equal(86400L, gift.items[0].validateTime);
            Assert.Equal(1800000000000L, gift.items[0].expiryTime);
            Assert.Equal(NZItem.NZItemState.Confirmed, gift.items[0].state);
            Assert.Equal(NZItem.NZItemState.Unconfirmed, gift.items[1].state);
            Assert.Empty(page.messages[1].items);

            // On success the passed message object itself turns Read, and the request carries each
            // message as a dictionary holding its messageId.
            Assert.Equal(200, Sdk.Worker(() => NZMessage.MarkAsReadMessages(new List<NZMessage> { gift })).code);
            Assert.Equal(State.Read, gift.state);
            var sent = (object[])Sdk.Sent("Valrinor://Message.markAsReadMessages")["messages"];
            Assert.Equal("m1", ((Dictionary<string, object>)sent[0])["messageId"]);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZMessage.DeleteMessages(page.messages, done)).code);
            Assert.Equal(State.Deleted, gift.state);
            Assert.Equal(State.Deleted, page.messages[1].state);

            // A 461 answer makes the delete fail with MessageBoxIdNotFound. Each load builds new
            // objects, so these copies start Unread, and the assert below shows that a failed
            // delete leaves their state unchanged.
            Sdk.Answer("Valrinor://Message.deleteMessages", "[461, \"No message box\", {}]");
            var kept = Sdk.Worker(() => NZMessage.LoadMessages("inbox", State.Read, NZMessage.PageKeyInit, 20)).content.messages;
            Assert.Equal(NZMessage.NZMessageResultCode.MessageBoxIdNotFound, Sdk.Worker(() => NZMessage.DeleteMessages(kept)).code);
            Assert.Equal(State.Unread, kept[0].state);
            Assert.Equal(200, Sdk.Wait<NZResult>(done => NZMessage.MarkAsReadMessages(kept, done)).code);
            Sdk.Answer("Valrinor://Message.deleteMessages", "[200, \"Success\", {}]");
        }

        [Fact]
        public void EveryFormSendsTheStatesThePageKeyAndTheCount()
        {
            Sdk.Worker(() => NZMessage.LoadMessages("inbox", State.Unread | State.Expired | State.Deleted, 1234L, 20));
            var sent = Sdk.Sent(Box);
            // The flags are spelled out as a string array in the fixed order Unread, Deleted,
            // Expired.
            Assert.Equal(new[] { "Unread", "Deleted", "Expired" }, (string[])sent["states"]);
            Assert.Equal(1234, sent["pageKey"]);
            Assert.Equal(20, sent["count"]);
            Assert.Equal("inbox", sent["messageBoxId"]);

            List<NZMessage> messages = null;
            long next = 0;
            int max = 0, total = 0;
            Assert.Equal(200, Sdk.Worker(() => NZMessage.LoadMessages("inbox", State.Read, NZMessage.PageKeyInit, 10, out messages, out next, out max, out total)).code);
            // The out form fills four values at once: the two messages, the next page key,
            // maxCount and totalCount from the canned page.
            Assert.Equal(new object[] { 2, 1700000000000L, 50, 2 }, new object[] { messages.Count, next, max, total });
            // PageKeyInit is sent as long.MaxValue, and the calls that follow pass the answered
            // nextPageKey on unchanged.
            Assert.Equal(long.MaxValue, (long)Sdk.Sent(Box)["pageKey"]);
            Assert.Equal(2, Sdk.Wait<NZResult<NZMessage.NZMessageResponse>>(done => NZMessage.LoadMessages("inbox", State.Read, next, 10, done)).content.messages.Count);
            // The five-parameter callback form gives the result, the messages, the next key, the
            // max count and the total count separately, and only the next key is taken here.
            Assert.Equal(1700000000000L, Sdk.Wait<long>(done => NZMessage.LoadMessages("inbox", State.Read, next, 10, (r, m, n, mc, tc) => done(n))));
            Assert.Equal(1700000000000L, (long)Sdk.Sent(Box)["pageKey"]);

            // An answered nextPageKey of -1 reads as NZMessage.PageKeyEnd, here together with an
            // empty message list.
            Sdk.Answer(Box, "[200, \"Success\", {\"nextPageKey\": -1, \"maxCount\": 50, \"totalCount\": 0, \"messages\": []}]");
            var end = Sdk.Worker(() => NZMessage.LoadMessages("inbox", State.Read, next, 10)).content;
            Assert.Empty(end.messages);
            Assert.Equal(NZMessage.PageKeyEnd, end.nextPageKey);

            // The unread count loader is tried in the same four forms, and each reads the
            // messageCount of 3.
            Sdk.Answer("Valrinor://Message.loadUnreadMessageCount", "[200, \"Success\", {\"messageCount\": 3}]");
            Assert.Equal(3, Sdk.Worker(() => NZMessage.LoadUnreadMessageCount("inbox")).content);
            int count = 0;
            Sdk.Worker(() => NZMessage.LoadUnreadMessageCount("inbox", out count));
            Assert.Equal(3, count);
            Assert.Equal(3, Sdk.Wait<NZResult<int>>(done => NZMessage.LoadUnreadMessageCount("inbox", done)).content);
            Assert.Equal(3, Sdk.Wait<int>(done => NZMessage.LoadUnreadMessageCount("inbox", (NZResult r, int c) => done(c))));
            Assert.Equal("inbox", Sdk.Sent("Valrinor://Message.loadUnreadMessageCount")["messageBoxId"]);
        }
    }
}
