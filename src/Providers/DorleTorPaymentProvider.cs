/*
 * Runs a payment by starting the latest version of the Zeebe process P_OAPI_P_PROCESS, with the
 * request's variables as JSON. It waits for the instance to finish, then reads back its variables
 * into a PaymentProcessVariable. A non-empty ErrorCode becomes an error response. Otherwise it
 * returns code "200" with the reference id.
 */
using DorleTor.Payment.Models.Variables;
using DorleTor.Payment.Providers.Abstractions;
using DorleTor.Payment.Requests;
using DorleTor.Payment.Responses;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Zeebe.Client;

namespace DorleTor.Payment.Providers;

public class DorleTorPaymentProvider : IDorleTorPaymentProvider
{
    private readonly IServiceProvider _provider;

    public DorleTorPaymentProvider(IServiceProvider provider)
    {
        _provider = provider;
    }
    
    public async Task<PaymentResponse> PaymentAsync(PaymentRequestModel request, CancellationToken cancellation)
    {
        var variables = request.Create();
        
        var client = _provider.GetRequiredService<IZeebeClient>();

        // WithResult keeps this call open until the process instance completes or the cancellation
        // token fires. FetchVariables returns the final variables.
        var result = await client.NewCreateProcessInstanceCommand()
            .BpmnProcessId("P_OAPI_P_PROCESS")
            .LatestVersion()
            .Variables(JsonConvert.SerializeObject(variables))
            .WithResult()
            .FetchVariables()
            .Send(cancellationToken: cancellation);
        
        variables = JsonConvert.DeserializeObject<PaymentProcessVariable>(result.Variables);

        // Example: ErrorCode "E01" with a null ErrorMessage returns code E01 and the default
        // failure message.
        if (!string.IsNullOrEmpty(variables.ErrorCode))
        {
            return new PaymentResponse
            {
                Code = variables.ErrorCode,
                Message = variables?.ErrorMessage ?? "Hệ thống ghi nhận yêu cầu không thành công"
            };
        }
        
        return new PaymentResponse
        {
            Code = "200",
            Message = "Hệ thống ghi nhận yêu cầu thành công",
            DorleTorRefId = variables.DorleTorRefId
        };
    }
}
