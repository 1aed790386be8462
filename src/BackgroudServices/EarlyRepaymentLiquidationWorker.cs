/*
 * Runs the early repayment liquidation job by passing both the contract number and the T24Date
 * from the job variables to EarlyRepaymentLiquidationHandler. It then either fails the job with
 * one fewer retry or completes it with the handler's response. The handler is created per job from
 * the injected service provider.
 */
using System;
using System.Threading.Tasks;
using System.Threading;
using Brostech.Zeebe.Workers;
using Zeebe.Client.Api.Worker;
using Zeebe.Client.Api.Responses;
using DorleTor.Payment.Models.Variables;
using DorleTor.Payment.Handlers.DebtInfos;
using DorleTor.Payment.Extensions;

namespace DorleTor.Payment.BackgroudServices;

[ZeebeTask("OAPI_Q_EARLY_REPAYMENT_LIQUIDATION")]
public class EarlyRepaymentLiquidationWorker : ZeebeWorker
{
    readonly IServiceProvider _provider;
    public EarlyRepaymentLiquidationWorker(IServiceProvider provider)
    {
        _provider = provider;
    }

    protected override async Task ExecuteAsync(IJobClient client, IJob job, CancellationToken cancellation)
    {
        var request = job.ToModel<ContractVariable>();

        var workerHandler = new EarlyRepaymentLiquidationHandler(_provider);
        // T24Date goes through unchanged. The request constructors for early repayment fall back
        // to today's local date when a date string is null or empty, so that fallback may apply
        // downstream.
        var (success, response) = await workerHandler.ExecuteAsync(request.ContractNumber, request.T24Date);

        if (!success || response == null)
        {
            // Retries 4 becomes a fail command with 3 left. Once Retries is 1 or less, the job is
            // completed instead, even after a failed call.
            if (job.Retries > 1)
            {
                await client.NewFailCommand(job.Key)
                    .Retries(job.Retries - 1)
                    .ErrorMessage("Early repayment liquidation fail")
                    .Send(cancellation);
                return;
            }
        }

        await client.CompleteAsync(job, response);
    }
}
