/*
 * Contract for submitting a payment request and asynchronously receiving a PaymentResponse, with a
 * cancellation token.
 */
using DorleTor.Payment.Requests;
using DorleTor.Payment.Responses;

namespace DorleTor.Payment.Providers.Abstractions
{
    public interface IDorleTorPaymentProvider
    {
        Task<PaymentResponse> PaymentAsync(PaymentRequestModel request, CancellationToken cancellation);
    }
}
