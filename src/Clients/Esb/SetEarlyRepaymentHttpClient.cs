/*
 * Posts a SetEarlyRepaymentInfoRequest as UTF-8 JSON and reads a SetEarlyRepaymentResponseModel
 * back, through the JsonHttpClient base. The constructor passes the base class a "payment" name
 * and a relative endpoint path. The class only shapes the outgoing message and turns error bodies
 * into exceptions; sending and deserializing are left to the base class.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;
using Newtonsoft.Json;
using System.Text;
using DorleTor.Payment.Clients.Esb.Models;
using Brostech.Exceptions;
using DorleTor.Payment.Clients.Esb.Requests;
using DorleTor.Payment.Clients.Esb.Responses;
using Brostech.Http;

namespace DorleTor.Payment.Clients.Esb
{
    public class SetEarlyRepaymentHttpClient : JsonHttpClient<SetEarlyRepaymentInfoRequest, SetEarlyRepaymentResponseModel>
    {
        public SetEarlyRepaymentHttpClient(IServiceProvider provider) : base(provider, "payment", "api/v1.0/t24/setEarlyRepaymentSchedule")
        {
        }

        protected override async Task<HttpRequestMessage> CreateRequestMessage(Uri url, SetEarlyRepaymentInfoRequest request)
        {
            // This line only gives the async override something to await, because building the
            // message itself needs no asynchronous work.
            await Task.CompletedTask;
            return new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                Content = new StringContent(JsonConvert.SerializeObject(request), Encoding.UTF8, "application/json"),
                RequestUri = url
            };
        }

        /// <summary>
        /// This parses the error body as an EsbErrorMessage and throws CaughtException with its
        /// code and message. When the body lacks Result or either field, or parses to null, both
        /// arguments become empty strings.
        /// </summary>
        protected override async Task ThrowCaughtError(HttpResponseMessage response, CancellationToken cancellation = default)
        {
            var json = await response.Content.ReadAsStringAsync(cancellation);
            var error = JsonConvert.DeserializeObject<EsbErrorMessage>(json);
            throw new CaughtException(error?.Error?.Code ?? "", error?.Error?.Message ?? "");
        }

        /// <summary>
        /// This does the same parsing as ThrowCaughtError with the same empty-string fallbacks. The
        /// only difference is that it throws UncaughtException instead.
        /// </summary>
        protected override async Task ThrowInternalServerError(HttpResponseMessage response, CancellationToken cancellation = default)
        {
            var json = await response.Content.ReadAsStringAsync(cancellation);
            var error = JsonConvert.DeserializeObject<EsbErrorMessage>(json);
            throw new UncaughtException(error?.Error?.Code ?? "", error?.Error?.Message ?? "");
        }
    }
}
