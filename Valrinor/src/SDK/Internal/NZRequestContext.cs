/*
 * Holds one typed request's URI and arguments together with up to three consumers. Produce hands a
 * result to every consumer that is set.
 */
using System;
using System.Collections.Generic;

using Valrinor.Base;

namespace Valrinor.SDK.Internal
{
    internal class NZRequestContext <T>
    {
        public string uri { get; set; }
        public Dictionary<string, object> args { get; set; }
        public Action<NZResult<T>> callback { get; set; }
        public Future<NZResult<T>> futureWithContent { get; set; }
        public Future<NZResult> futureWithoutContent { get; set; }

        public void Produce (NZResult<T> result)
        {
            NZDebug.Verbose("NZRequestContext<" + typeof(T).Name + ">::Produce : " + result);
            // Delivery goes through the async manager's main-thread queue. The consumers run there
            // in the order callback, futureWithContent, futureWithoutContent, and any that is null
            // is skipped.
            NZApplication.asyncManager.QueueOnMainThread(() => {
                if (this.callback != null)
                    this.callback(result);
                if (this.futureWithContent != null)
                    this.futureWithContent.Produce(result);
                if (this.futureWithoutContent != null)
                    this.futureWithoutContent.Produce(result);
            });
        }
    }
}
