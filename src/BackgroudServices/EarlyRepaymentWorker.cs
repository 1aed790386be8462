/*
 * Worker bound by its attribute to the OAPI_Q_EARLY_REPAYMENT task. It reads the contract number,
 * T24Date and an optional debt-collection maturity date from the job variables and passes them to
 * an early-repayment handler. It then completes the job with the handler's result or, while
 * retries remain, fails it with one fewer retry.
 */
using Brostech.Zeebe.Workers;
using DorleTor.Payment.Extensions;
using DorleTor.Payment.Handlers.DebtInfos;
using DorleTor.Payment.Models.Variables;
using Newtonsoft.Json;
using Zeebe.Client.Api.Responses;
using Zeebe.Client.Api.Worker;

namespace DorleTor.Payment.BackgroudServices
{
    [ZeebeTask("OAPI_Q_EARLY_REPAYMENT")]
    public class EarlyRepaymentWorker : ZeebeWorker
    {
        private readonly IServiceProvider _provider;

        public EarlyRepaymentWorker(IServiceProvider provider)
        {
            _provider = provider;
        }

        protected override async Task ExecuteAsync(IJobClient client, IJob job, CancellationToken cancellation)
        {
            var variables = job.ToModel<ContractVariable>();

            EarlyRepaymentHandler handler = new EarlyRepaymentHandler(_provider);
            // Parses the raw variables JSON a second time into the nested type, only to reach
            // DebtCollection.
            var debtCollection = JsonConvert.DeserializeObject<ContractDebtCollectionVariabe>(job.Variables);
            // No DebtCollection gives an empty string, a DebtCollection without MaturityDate gives
            // null, and otherwise the date is formatted as yyyy-MM-dd.
            string? maturityDate = debtCollection?.DebtCollection == null
                ? string.Empty
                : debtCollection.DebtCollection.MaturityDate?.ToString("yyyy-MM-dd");

            var (success, variable) = await handler.ExecuteAsync(variables.ContractNumber, maturityDate, variables.T24Date);
            // A false flag or a null variable counts as failure. With Retries 3 the fail command
            // leaves 2; with Retries 1 a failure falls through, and the job is completed with the
            // handler's variable, which may be null.
            if (!success || variable == null)
            {
                // fail action
                if (job.Retries > 1)
                {
                    await client
                         .NewFailCommand(job.Key)
                         .Retries(job.Retries - 1)
                         .ErrorMessage("Early repayment fail")
                         .Send(cancellation);
                    return;
                }
            }

            await client.CompleteAsync(job, variable);
        }

        public class ContractDebtCollectionVariabe
        {
            public string? ContractNumber { get; set; }
            public DebtCollectionVariable? DebtCollection { get; set; }
        }
    }
}
