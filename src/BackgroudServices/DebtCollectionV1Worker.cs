/*
 * Handles one debt collection job by reading the contract number from the job variables and
 * passing it to DebtCollectionV1Handler. It then either fails the job with one fewer retry or
 * completes it with the handler's response. Each job builds its own handler from the injected
 * service provider, so jobs share no handler state.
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

[ZeebeTask("OAPI_Q_DEBT_COLLECTION_V1")]
public class DebtCollectionV1Worker : ZeebeWorker
{
    readonly IServiceProvider _provider;
    public DebtCollectionV1Worker(IServiceProvider provider)
    {
        _provider = provider;
    }

    protected override async Task ExecuteAsync(IJobClient client, IJob job, CancellationToken cancellation)
    {
        var request = job.ToModel<ContractVariable>();

        var workerHandler = new DebtCollectionV1Handler(_provider);
        var (success, response) = await workerHandler.ExecuteAsync(request.ContractNumber);

        if (!success || response == null)
        {
            // This is a trace of the retry count: a job with Retries 3 is failed with 2 left and
            // the method returns. A job with Retries 1 or less leaves this branch and reaches the
            // completion below.
            if (job.Retries > 1)
            {
                await client.NewFailCommand(job.Key)
                    .Retries(job.Retries - 1)
                    .ErrorMessage("debt collection v1 fail")
                    .Send(cancellation);
                return;
            }
        }

        await client.CompleteAsync(job, response);
    }
}
