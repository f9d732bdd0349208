/*
 * A WebClient that puts its Timeout, in milliseconds, onto every request it creates, so changing
 * the property affects all later requests.
 */
using System;
using System.Net;

namespace COMMON.COMMON
{
    public class WebClientWithTimeout : WebClient
    {
        public int Timeout { get; set; }

        public WebClientWithTimeout(int timeout)
        {
            this.Timeout = timeout;
        }

        protected override WebRequest GetWebRequest(System.Uri uri)
        {
            WebRequest wr = base.GetWebRequest(uri);
            wr.Timeout = this.Timeout;
            return wr;
        }
    }
}
