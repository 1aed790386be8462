/*
 * Worker bound to the OAPI_Q_PAYMENT_SCHEDULE task: looks up the payment schedule by contract
 * number alone and completes the job with the result, or reports failure with one fewer retry.
 */
using Brostech.Zeebe.Workers;
using DorleTor.Payment.Extensions;
using DorleTor.Payment.Handlers.LoanInfos;
using Zeebe.Client.Api.Responses;
using Zeebe.Client.Api.Worker;

namespace DorleTor.Payment.BackgroudServices
{
    [ZeebeTask("OAPI_Q_PAYMENT_SCHEDULE")]
    public class PaymentScheduleWorker : ZeebeWorker
    {
        private readonly IServiceProvider _provider;

        public PaymentScheduleWorker(IServiceProvider provider)
        {
            _provider = provider;
        }

        protected override async Task ExecuteAsync(IJobClient client, IJob job, CancellationToken cancellation)
        {
            var variables = job.ToModel<Models.Variables.ContractVariable>();

            PaymentScheduleHandler handler = new PaymentScheduleHandler(_provider);
            var (success, variable) = await handler.ExecuteAsync(variables.ContractNumber);
            // Failure is a false flag or a null variable. The fail command is sent only while more
            // than one retry remains; otherwise the job completes with whatever the handler
            // returned.
            if (!success || variable == null)
            {
                if (job.Retries > 1)
                {
                    await client
                         .NewFailCommand(job.Key)
                         .Retries(job.Retries - 1)
                         .ErrorMessage("Payment schedule fail")
                         .Send(cancellation);

                    return;
                }
            }

            await client.CompleteAsync(job, variable);
        }
    }
}
