/*
 * Posts a debt payment through EsbDebtPaymentHttpClient using the request's channel code, contract
 * number, transaction id and total amount. The outcome is written back into the same
 * PaymentProcessVariable, which is returned. Success stores the response's reference id and sets
 * PASS. A CaughtException is logged, sets FAILED and fills ErrorCode and ErrorMessage.
 */
using Brostech.Exceptions;
using DorleTor.Payment.Clients.Esb;
using DorleTor.Payment.Clients.Esb.Requests;
using DorleTor.Payment.Clients.Esb.Responses;
using DorleTor.Payment.Extensions;
using DorleTor.Payment.Models.Variables;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DorleTor.Payment.Handlers.Payments;

public class RepaymentHandler
{
    private readonly IServiceProvider _provider;
    private readonly ILogger<RepaymentHandler> _logger;

    public RepaymentHandler(IServiceProvider provider)
    {
        _provider = provider;
        _logger = _provider.GetRequiredService<ILogger<RepaymentHandler>>();
    }
    
    public async Task<PaymentProcessVariable> ExecuteAsync(PaymentProcessVariable request)
    {
        try
        {
            var caller = _provider.GetRequiredService<EsbDebtPaymentHttpClient>();

            // TotalAmount is cast to double for the request.
            var esbCallerResponse = await caller.ExecuteAsync(new EsbDebtPaymentRequest(request.PaymentChannelCode, request.ContractNumber, request.Repayment.TransactionID, (double)request.Repayment.TotalAmount));
            
            // A null response or result leaves the reference id null while the status is still
            // PASS.
            request.DorleTorRefId = esbCallerResponse?.DebtPaymentResult?.DorleTorRefId;
            request.RepaymentStatus = RepaymentState.PASS;
            
            return request;
        }
        catch(CaughtException ce)
        {
            _logger.LogError($"Lỗi debt payment: {ce.Message}");
            request.RepaymentStatus = RepaymentState.FAILED;
            request.ErrorCode = ce?.Code;
            request.ErrorMessage = ce?.Message;
            return request;
        }
    }
}
