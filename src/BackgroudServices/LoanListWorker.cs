/*
 * Worker bound to the OAPI_Q_LOAN_LIST task: passes the job's contract number and citizen ID to
 * the loan-list handler, then completes the job with the result or fails it so it can be attempted
 * again.
 */
using Brostech.Zeebe.Workers;
using DorleTor.Payment.Extensions;
using DorleTor.Payment.Handlers.LoanInfos;
using DorleTor.Payment.Models.Variables;
using Zeebe.Client.Api.Responses;
using Zeebe.Client.Api.Worker;

namespace DorleTor.Payment.BackgroudServices
{
    [ZeebeTask("OAPI_Q_LOAN_LIST")]
    public class LoanListWorker : ZeebeWorker
    {
        private readonly IServiceProvider _provider;

        public LoanListWorker(IServiceProvider provider)
        {
            _provider = provider;
        }
        protected override async Task ExecuteAsync(IJobClient client, IJob job, CancellationToken cancellation)
        {
            var variables = job.ToModel<ContractVariable>();

            var handler = new LoanListHandler(_provider);
            var (success, variable) = await handler.ExecuteAsync(variables.ContractNumber, variables.CitizenId);
            // A false flag or a null variable counts as failure. Retries 2 fails with 1 left,
            // while Retries 1 falls through to completion with the handler's variable.
            if (!success || variable == null)
            {
                // fail action
                if (job.Retries > 1)
                {
                    await client
                         .NewFailCommand(job.Key)
                         .Retries(job.Retries - 1)
                         .ErrorMessage("Loan list fail")
                         .Send(cancellation);
                    return;
                }
            }

            await client.CompleteAsync(job, variable);
        }
    }
}
