/*
 * Contract for fetching loan information: both methods take the same request and cancellation
 * token and return a LoanInfoModel.
 */
using DorleTor.Payment.Models;
using DorleTor.Payment.Requests;

namespace DorleTor.Payment.Providers.Abstractions
{
    public interface IDorleTorLoanProvider
    {

        Task<LoanInfoModel> GetLoanInfoAsync(LoanRequestModel request, CancellationToken cancellation);
        Task<LoanInfoModel> GetLoanInfoV1Async(LoanRequestModel request, CancellationToken cancellation);
    }
}
