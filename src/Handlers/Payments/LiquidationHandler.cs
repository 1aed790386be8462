/*
 * Asks SetEarlyRepaymentHttpClient to settle a contract early on the request's payment date and
 * records the outcome in request.RepaymentStatus. On success it returns the success status with an
 * empty code and message. A CaughtException is logged and returns the failed status with the
 * exception's code and message.
 */
using DorleTor.Payment.Clients.Esb;
using DorleTor.Payment.Clients.Esb.Requests;
using DorleTor.Payment.Extensions;
using DorleTor.Payment.Models.Variables;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DorleTor.Payment.Handlers.Payments;

public class LiquidationHandler
{
    private readonly IServiceProvider _provider;
    private readonly ILogger<LiquidationHandler> _logger;

    public LiquidationHandler(IServiceProvider provider)
    {
        _provider = provider;
        _logger = _provider.GetRequiredService<ILogger<LiquidationHandler>>();
    }
    
    /// <summary>
    /// The tuple is (status, error code, error message), and the same status is also written onto
    /// request.
    /// </summary>
    public async Task<(string, string?, string?)> ExecuteAsync(PaymentProcessVariable request)
    {
        try
        {
            var caller = _provider.GetRequiredService<SetEarlyRepaymentHttpClient>();

            // Only CaughtException is handled, so other exceptions reach the caller.
            await caller.ExecuteAsync(new SetEarlyRepaymentInfoRequest(request.ContractNumber, request.PaymentDate));
            
            request.RepaymentStatus = PaymentStatus.LiquidaitonSuccess;

            return (request.RepaymentStatus, string.Empty, string.Empty);
        }
        catch (Brostech.Exceptions.CaughtException e)
        {
            _logger.LogError($"Lỗi set early repayment: {e.Message}");
            request.RepaymentStatus = PaymentStatus.LiquidaitonFailed;
            return (request.RepaymentStatus, e.Code, e.Message);
        }
    }
}
