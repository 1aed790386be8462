/*
 * Sends GET requests to the v2.0 debt_collection route of the "payment" service and turns error
 * responses into exceptions. The constructor fixes the service name and route given to
 * JsonHttpClient. CreateRequestMessage builds each request by appending the caller's string to the
 * base URL. The two Throw overrides read the response body as text, parse it as EsbErrorMessage,
 * and raise CaughtException or UncaughtException with the parsed code and message.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Brostech;
using Brostech.Exceptions;
using Brostech.Http;
using DorleTor.Payment.Clients.Esb.Models;
using DorleTor.Payment.Clients.Esb.Responses;
using Newtonsoft.Json;

namespace DorleTor.Payment.Clients.Esb
{
    public class EsbDebtCollectionHttpClient : JsonHttpClient<string, EsbDebtCollectionResponse>
    {
        public EsbDebtCollectionHttpClient(IServiceProvider provider) :
            base(provider, "payment",  "api/v2.0/t24/debt_collection"){}

        /// <summary>
        /// Only delegates to the base implementation, so the headers are the ones JsonHttpClient
        /// sets.
        /// </summary>
        protected override async Task PrepareHeaders(HttpHeaders headers)
        {
            await base.PrepareHeaders(headers);
        }

        protected override async Task ThrowCaughtError(HttpResponseMessage response, System.Threading.CancellationToken cancellation = default)
        {
            var responseString = await response.Content.ReadAsStringAsync(cancellation);
            var error = JsonConvert.DeserializeObject<EsbErrorMessage>(responseString);
            
            // If the body has no Error object, the code falls back to an empty string and the
            // message to null. Malformed JSON makes DeserializeObject throw before this line.
            throw new CaughtException(error?.Error?.Code ?? "", error?.Error?.Message);
        }
        
        protected override async Task ThrowInternalServerError(HttpResponseMessage response, System.Threading.CancellationToken cancellation = default)
        {
            var responseString = await response.Content.ReadAsStringAsync(cancellation);
            var error = JsonConvert.DeserializeObject<EsbErrorMessage>(responseString);
            // The parsing is the same as in ThrowCaughtError, but this raises UncaughtException
            // instead.
            throw new UncaughtException(error?.Error?.Code ?? "", error?.Error?.Message);
        }

        protected override async Task<HttpRequestMessage> CreateRequestMessage(Uri url, string request)
        {
            // Only satisfies the async signature, since the request is built synchronously.
            await Task.CompletedTask;

            // The request string is the only input and goes into the URL through AppendUri. No
            // content is attached to the GET.
            return new HttpRequestMessage()
            {
                Method = HttpMethod.Get, 
                RequestUri = url.AppendUri(request)
            };
        }
    }
}
