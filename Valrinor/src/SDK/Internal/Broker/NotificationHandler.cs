/*
 * Keeps one callback per notification uri and dispatches incoming messages to it by their scheme.
 * Registration and removal lock the dictionary itself. Publishing queues the dispatch through
 * asyncManager.QueueOnMainThread and then looks up the handler under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Valrinor.SDK.Internal.Broker
{
	internal class NotificationHandler
	{
		Dictionary<string, Action<NZRawResult>> notiHandlers { get; set; }

		public NotificationHandler()
		{
			notiHandlers = new Dictionary<string, Action<NZRawResult>> ();
		}

		public void RegisterNotificationHandler(string uri, Action<NZRawResult> callback)
		{
			Valrinor.Base.NZLockGuard.Lock (
				notiHandlers,
				"NotificationHandler::RegisterNotiHandler",
				() => {
					// Indexer assignment replaces any earlier callback for the same uri without
					// warning.
					notiHandlers[uri] = callback;
				});
		}

		public void UnregisterNotificationHandler(string uri)
		{
			Valrinor.Base.NZLockGuard.Lock (
				notiHandlers,
				"NotificationHandler::UnregisterNotiHandler",
				() => {
					// Removing an unknown uri only logs a warning, and the Remove call that
					// follows is then a no-op.
					if (!notiHandlers.ContainsKey (uri))
						Valrinor.Base.NZDebug.Warning ("NotificationHandler::RegisterNotiHandler - uri(" + uri + ") not registered.");
					notiHandlers.Remove (uri);
				});
		}

		public void PublishMessage(NZRawResult message)
		{
			NZApplication.asyncManager.QueueOnMainThread(() => {
				Valrinor.Base.NZLockGuard.Lock (notiHandlers, "NotificationHandler::OnNotiMessage", () => {
					if (notiHandlers.ContainsKey (message.scheme))
						notiHandlers [message.scheme].Invoke (message);
					else
						Valrinor.Base.NZDebug.Warning ("NotificationHandler::OnNotiMessage - Unregistered uri " + message.scheme);
				});		
			});
		}
	}

} // namespace
