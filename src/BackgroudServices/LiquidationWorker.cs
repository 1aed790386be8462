/*
 * Worker bound to the OAPI_P_LIQUIDATION task: maps the job to payment process variables, runs the
 * liquidation handler and always completes the job, with no fail or retry path.
 */
using Brostech.Zeebe.Workers;
using DorleTor.Payment.Extensions;
using DorleTor.Payment.Handlers.Payments;
using DorleTor.Payment.Models.Variables;
using Zeebe.Client.Api.Responses;
using Zeebe.Client.Api.Worker;

namespace DorleTor.Payment.BackgroudServices
{
    [ZeebeTask("OAPI_P_LIQUIDATION")]
    public class LiquidationWorker : ZeebeWorker
    {
        private readonly IServiceProvider _provider;

        public LiquidationWorker(IServiceProvider provider)
        {
            _provider = provider;
        }
        protected override async Task ExecuteAsync(IJobClient client, IJob job, CancellationToken cancellation)
        {
            var request = job.ToModel<PaymentProcessVariable>();
            LiquidationHandler handler = new LiquidationHandler(_provider);
            var (result, errorCode, errorMessage) = await handler.ExecuteAsync(request);

            // The handler's outcome is written onto the input variables, so the completed job
            // returns the original fields plus status, error code and message.
            request.ErrorMessage = errorMessage;
            request.ErrorCode = errorCode;
            request.RepaymentStatus = result;

            await client.CompleteAsync(job, request);
        }
    }
}
