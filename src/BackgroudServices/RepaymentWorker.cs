/*
 * Worker bound to the OAPI_P_REPAYMENT task: maps the job to payment process variables, hands them
 * to the repayment handler and completes the job with the variables the handler returns.
 */
using Brostech.Zeebe.Workers;
using DorleTor.Payment.Extensions;
using DorleTor.Payment.Handlers.Payments;
using DorleTor.Payment.Models.Variables;
using Zeebe.Client.Api.Responses;
using Zeebe.Client.Api.Worker;

namespace DorleTor.Payment.BackgroudServices
{
    [ZeebeTask("OAPI_P_REPAYMENT")]
    public class RepaymentWorker : ZeebeWorker
    {
        private readonly IServiceProvider _provider;

        public RepaymentWorker(IServiceProvider provider)
        {
            _provider = provider;
        }
        protected override async Task ExecuteAsync(IJobClient client, IJob job, CancellationToken cancellation)
        {
            var request = job.ToModel<PaymentProcessVariable>();

            RepaymentHandler handler = new RepaymentHandler(_provider);
            // There is no success check here, so any outcome the handler reports travels inside
            // the returned variables.
            var processVariable = await handler.ExecuteAsync(request);

            await client.CompleteAsync(job, processVariable);
        }
    }
}
