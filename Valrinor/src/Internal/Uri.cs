using System;

namespace Valrinor.Internal
{
    class Uri
    {
        static private readonly string scheme = "NZSDK";
        public Uri() { }

        private string build()
        {
            string host = "";
            string ns = "";
            // Host and namespace are joined by a dot after the scheme separator.
            return string.Format("{0}://{1}.{2}", scheme, host, ns);
        }
    }
}
