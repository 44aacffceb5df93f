/*
 * Matches outgoing requests to their responses by transaction number. Request stores the caller's
 * callback under the request's txNo and then passes the request to OnRequest. ProcessResponse
 * parses the raw text through OnResponse, removes the matching callback and queues it on the main
 * thread. Both virtual hooks only log a warning here, so a subclass supplies the transport and the
 * parsing.
 */
using System;
using System.Collections.Generic;

using Valrinor.Base;

namespace Valrinor.SDK.Internal.Broker
{
    internal class RequestPool
    {
        #region Constructor

        public RequestPool ()
        {
            this.pendingRequests = new Dictionary<int, Action<NZRawResult>>();
            
        }

        #endregion

        #region Properties

        /// <summary>
        /// Pending callbacks keyed by txNo. Request and ProcessResponse read and change this
        /// dictionary only under NZLockGuard.
        /// </summary>
        private Dictionary<int, Action<NZRawResult>> pendingRequests { get; set; }

        #endregion

        #region Methods

        public virtual void OnRequest (NZRawRequest request)
        {
            NZDebug.Warning("RequestPool::OnRequest : OverrideMe");
        }

        public virtual NZRawResult OnResponse (string result)
        {
            NZDebug.Warning("RequestPool::OnResponse : OverrideMe");
            return null;
        }

        public void Request (NZRawRequest request, Action<NZRawResult> callback)
        {
            NZLockGuard.Lock(this.pendingRequests, () => {
                if (this.pendingRequests.ContainsKey(request.txNo))
                    NZDebug.Warning("RequestPool::Request : TxNo already exists - " + request);
                // A duplicate txNo only logs a warning, and the new callback replaces the earlier
                // one, which this class then never calls.
                this.pendingRequests[request.txNo] = callback;
            });

            // The callback is stored before the request is handed on, so a quick response cannot
            // arrive before there is a callback to find.
            this.OnRequest(request);
        }
        
        public void ProcessResponse (string response)
        {
            NZRawResult result = this.OnResponse(response);
            Action<NZRawResult> callback = null;

            // Lookup and removal happen in one locked step, so each callback is taken once. A
            // response with an unknown txNo is dropped without notice.
            NZLockGuard.Lock(this.pendingRequests, () => {
                if (this.pendingRequests.ContainsKey(result.txNo)) {
                    callback = this.pendingRequests[result.txNo];
                    this.pendingRequests.Remove(result.txNo);
                }
            });

            if (callback != null) {
                NZApplication.asyncManager.QueueOnMainThread(() => {
                    callback(result);
                });
            }
        }

        public void Dump()
        {
            NZDebug.Verbose("pendingRequests : " + this.pendingRequests.Count);
        }

        #endregion
    }
}
