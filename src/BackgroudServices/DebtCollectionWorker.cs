/*
 * Runs the debt collection job through DebtCollectionHandler, the counterpart of the V1 worker. It
 * reads the contract number from the job variables and asks the handler for a result. It then
 * decrements the retries through a fail command or completes the job with the returned response. A
 * new handler is built per job from the service provider.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Brostech.Zeebe.Workers;
using Zeebe.Client.Api.Responses;
using Zeebe.Client.Api.Worker;
using DorleTor.Payment.Models.Variables;
using DorleTor.Payment.Handlers.DebtInfos;
using DorleTor.Payment.Extensions;

namespace DorleTor.Payment.BackgroudServices;

[ZeebeTask("OAPI_Q_DEBT_COLLECTION_V2")]
public class DebtCollectionWorker : ZeebeWorker
{
    readonly IServiceProvider _provider;
    public DebtCollectionWorker(IServiceProvider provider)
    {
        _provider = provider;
    }

    protected override async Task ExecuteAsync(IJobClient client, IJob job, CancellationToken cancellation)
    {
        var request = job.ToModel<ContractVariable>();

        var workerHandler = new DebtCollectionHandler(_provider);
        var (success, response) = await workerHandler.ExecuteAsync(request.ContractNumber);

        // A failure or a null response counts as unsuccessful here. It only turns into a fail
        // command while more than one retry remains. For example, Retries 2 is resent with 1, and
        // Retries 1 falls through to completion.
        if (!success || response == null)
        {
            if (job.Retries > 1)
            {
                await client.NewFailCommand(job.Key)
                    .Retries(job.Retries - 1)
                    .ErrorMessage("debt collection fail")
                    .Send(cancellation);
                return;
            }
        }

        await client.CompleteAsync(job, response);
    }
}
