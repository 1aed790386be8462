/*
 * Posts an early-repayment info request as JSON and maps error responses to exceptions. The
 * endpoint path goes to the base constructor. CreateRequestMessage uses the URL it receives as is,
 * with the serialized request as a UTF-8 body. Both error overrides read the body as an error
 * envelope and supply empty strings when the code or message is absent.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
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

public class GetEarlyRepaymentHttpClient: JsonHttpClient<GetEarlyRepaymentInfoRequest, EarlyRepaymentResponseModel>
{
    public GetEarlyRepaymentHttpClient(IServiceProvider provider) : base(provider, "payment", "api/v1.0/t24/getEarlyRepaymentInfo") {}

    protected override async Task<HttpRequestMessage> CreateRequestMessage(Uri url, GetEarlyRepaymentInfoRequest request)
    {
        await Task.CompletedTask;
        
        // Serialized with Newtonsoft.Json, so Newtonsoft attributes on the request type, not
        // System.Text.Json ones, shape the body.
        var json = JsonConvert.SerializeObject(request);
        var data = new StringContent(json, Encoding.UTF8, "application/json");
        return new HttpRequestMessage
        {
            Method = HttpMethod.Post,
            Content = data,
            RequestUri = url
        };
    }

    protected override async Task ThrowCaughtError(HttpResponseMessage response, System.Threading.CancellationToken cancellation = new())
    {
        var str = await response.Content.ReadAsStringAsync(cancellation);
        var err = JsonConvert.DeserializeObject<EsbErrorMessage>(str);
        
        throw new CaughtException(err?.Error?.Code ?? "", err?.Error?.Message ?? "");   
    }
    
    protected override async Task ThrowInternalServerError(HttpResponseMessage response, System.Threading.CancellationToken cancellation = new())
    {
        var str = await response.Content.ReadAsStringAsync(cancellation);
        // Text that is not valid JSON makes DeserializeObject throw its own exception, so
        // UncaughtException is not raised in that case.
        var err = JsonConvert.DeserializeObject<EsbErrorMessage>(str);
        
        throw new UncaughtException(err?.Error?.Code ?? "", err?.Error?.Message ?? "");   
    }
}
