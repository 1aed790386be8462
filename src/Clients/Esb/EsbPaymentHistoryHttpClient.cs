/*
 * Retrieves payment history for one identifier with a GET, putting the request string as the last
 * path segment, and turns error bodies into CaughtException or UncaughtException. The base path is
 * empty, so the route is assembled in CreateRequestMessage.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Brostech.Exceptions;
using Brostech.Http;
using DorleTor.Payment.Clients.Esb.Models;
using DorleTor.Payment.Clients.Esb.Responses;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace DorleTor.Payment.Clients.Esb;

public class EsbPaymentHistoryHttpClient: JsonHttpClient<string, EsbPaymentHistoryResponse>
{
    public EsbPaymentHistoryHttpClient(IServiceProvider provider): base(provider, "payment", "") {}

    protected override async Task<HttpRequestMessage> CreateRequestMessage(Uri url, string request)
    {
        // Completes at once, since building the message involves no asynchronous work.
        await Task.CompletedTask;
        var httpRequest = new HttpRequestMessage
        {
            Method = HttpMethod.Get,
            RequestUri = url.AppendUri("api/v1.0/customer/historyPaymentT24/" + request)
        };

        return httpRequest;
    }

    protected override async Task ThrowCaughtError(HttpResponseMessage response, System.Threading.CancellationToken cancellation = new())
    {
        var str = await response.Content.ReadAsStringAsync(cancellation);
        var err = JsonConvert.DeserializeObject<EsbErrorMessage>(str);
        
        throw new CaughtException(err?.Error?.Code ?? "", err?.Error?.Message); 
    }

    protected override async Task ThrowInternalServerError(HttpResponseMessage response, System.Threading.CancellationToken cancellation = new())
    {
        var str = await response.Content.ReadAsStringAsync(cancellation);
        // A missing body or a body of null gives a null err. The code then becomes an empty string
        // while the message stays null.
        var err = JsonConvert.DeserializeObject<EsbErrorMessage>(str);
        
        throw new UncaughtException(err?.Error?.Code ?? "", err?.Error?.Message); 
    }
}
