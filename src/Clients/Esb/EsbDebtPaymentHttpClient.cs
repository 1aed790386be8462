/*
 * Posts a debt payment request as JSON to a fixed endpoint and turns error responses into
 * exceptions. The endpoint path goes to the base class through the constructor.
 * CreateRequestMessage uses the URL it receives unchanged and adds the serialized request as a
 * UTF-8 body. Both error overrides read the body as an error envelope and throw; they differ only
 * in the exception type.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Brostech.Exceptions;
using Brostech.Http;
using DorleTor.Payment.Clients.Esb.Models;
using DorleTor.Payment.Clients.Esb.Requests;
using DorleTor.Payment.Clients.Esb.Responses;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace DorleTor.Payment.Clients.Esb;

public class EsbDebtPaymentHttpClient: JsonHttpClient<EsbDebtPaymentRequest, EsbDebtPaymentResponse>
{
    public EsbDebtPaymentHttpClient(IServiceProvider provider) : base(provider, "payment", "api/v3.0/debt_collection/debt_payment") {}


    protected override async Task ThrowCaughtError(HttpResponseMessage response, CancellationToken cancellation = new())
    {
        var str = await response.Content.ReadAsStringAsync(cancellation);
        // An empty body or the literal null gives a null err, so the code and message below fall
        // back to empty strings. Text that is not JSON makes this call throw its own exception
        // instead.
        var err = JsonConvert.DeserializeObject<EsbErrorMessage>(str);
        
        throw new CaughtException(err?.Error?.Code ?? "", err?.Error?.Message ?? ""); 
    }

    protected override async Task ThrowInternalServerError(HttpResponseMessage response, CancellationToken cancellation = new())
    {
        var str = await response.Content.ReadAsStringAsync(cancellation);
        var err = JsonConvert.DeserializeObject<EsbErrorMessage>(str);
        
        throw new UncaughtException(err?.Error?.Code ?? "", err?.Error?.Message ?? ""); 
    }

    protected override async Task<HttpRequestMessage> CreateRequestMessage(Uri url, EsbDebtPaymentRequest request)
    {
        await Task.CompletedTask;
        
        // Serialized with Newtonsoft.Json, so Newtonsoft attributes on the request type decide the
        // field names in the body.
        var json = JsonConvert.SerializeObject(request);
        var data = new StringContent(json, Encoding.UTF8, "application/json");
        return new HttpRequestMessage
        {
            Method = HttpMethod.Post,
            Content = data,
            RequestUri = url
        };
    }
}
