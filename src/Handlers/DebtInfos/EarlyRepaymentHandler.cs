/*
 * Fetches early-repayment figures for one contract and turns them into an
 * EarlyRepaymentWorkerVariable. ExecuteAsync passes the contract and two date strings to
 * CallHttpToGetInfo. That method picks the loan time, sends a GetEarlyRepaymentInfoRequest and
 * unwraps the response's Result. ToVariable then converts text amounts and totals the payment
 * list. Client exceptions are logged and become null, and ExecuteAsync reports both null and
 * mapping exceptions as (false, null).
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DorleTor.Payment.Clients.Esb.Responses;
using DorleTor.Payment.Models.Variables;
using Brostech;
using Microsoft.Extensions.DependencyInjection;
namespace DorleTor.Payment.Handlers.DebtInfos
{
    using DorleTor.Payment.Clients.Esb.Requests;
    using DorleTor.Payment.Clients.Esb;
    using Microsoft.Extensions.Logging;
    using Microsoft.Extensions.Configuration;

    public class EarlyRepaymentHandler
    {
        readonly IServiceProvider _provider;
        private readonly ILogger<EarlyRepaymentHandler> _logger;

        public EarlyRepaymentHandler(IServiceProvider provider)
        {
            _provider = provider;
            _logger = _provider.GetRequiredService<ILogger<EarlyRepaymentHandler>>();
        }

        /// <summary>
        /// The two date strings serve only to choose the request's loan time.
        /// </summary>
        public async Task<(bool IsSuccess, EarlyRepaymentWorkerVariable Variable)> ExecuteAsync(string contractNumber, string maturityDate, string t24Date)
        {
            try
            {
                var infoResponse = await CallHttpToGetInfo(contractNumber, maturityDate, t24Date);
                if (infoResponse == null) return (false, null);

                return (true, ToVariable(infoResponse));
            }
            catch
            {
                // Catches exceptions from ToVariable or GetPaidAmount, returning failure without
                // logging.
                return (false, null);
            }
        }

        private async Task<EarlyRepaymentResultResponse?> CallHttpToGetInfo(string contract, string maturityDate, string t24Date)
        {
            try
            {
                var client = _provider.GetRequiredService<GetEarlyRepaymentHttpClient>();
                // maturityDate wins unless it is null or empty; with maturityDate "" and t24Date
                // "X", loanTime is "X".
                var loanTime = string.IsNullOrEmpty(maturityDate) ? t24Date : maturityDate;
                var request = new GetEarlyRepaymentInfoRequest(contract, loanTime);

                // A null response and a null Result both give null, which ExecuteAsync reports as
                // failure.
                return (await client.ExecuteAsync(request))?.Result;
            }
            catch (Exception ex)
            {
                this._logger.LogError($"Lỗi get early repayment: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// ChargeAmount and RemunerationFees are trimmed before the emptiness check, so
        /// whitespace-only text gives null, while TotalAmountRpy is checked untrimmed.
        /// RemainingDebtBalance sums OutsPr over every payment. It is null only when PaymentList is
        /// null.
        /// </summary>
        private static EarlyRepaymentWorkerVariable ToVariable(EarlyRepaymentResultResponse result)
        {
            return new EarlyRepaymentWorkerVariable()
            {
                EarlyRepayment = new EarlyRepaymentVariable()
                {
                    EarlyRepayments = result?.PaymentList,
                    ChargeAmount = !string.IsNullOrEmpty(result?.ChargeAmount?.Trim()) ? ConvertUtils.GetDouble(result?.ChargeAmount?.Trim()) : null,
                    RemunerationFees = !string.IsNullOrEmpty(result?.RemunerationFees?.Trim()) ? ConvertUtils.GetDouble(result?.RemunerationFees?.Trim()) : null,
                    LiquidationAmount = !string.IsNullOrEmpty(result?.TotalAmountRpy) ? ConvertUtils.GetDouble(result.TotalAmountRpy) : null,
                    RemainingDebtBalance = result?.PaymentList?.Sum(x => ConvertUtils.GetDouble(x.OutsPr)),
                    PaidAmount = GetPaidAmount(result),
                }
            };
        }
        /// <summary>
        /// Adds four per-payment totals: RepaidPr, RepaidIn, RepaidPe and RepaidPs. Take two
        /// payments with RepaidPr 100 and 50, RepaidIn 10 and 5, and the rest 0: the result is 165.
        /// A null PaymentList makes each sum null, so lifted addition returns null. An empty list
        /// gives 0.
        /// </summary>
        private static double? GetPaidAmount(EarlyRepaymentResultResponse result)
        {
            return result?.PaymentList?.Sum(x => ConvertUtils.GetDouble(x.RepaidPr)) 
                + result?.PaymentList?.Sum(x => ConvertUtils.GetDouble(x.RepaidIn))
                + result?.PaymentList?.Sum(x => ConvertUtils.GetDouble(x.RepaidPe))
                + result?.PaymentList?.Sum(x => ConvertUtils.GetDouble(x.RepaidPs));
        }
    }
    /// <summary>
    /// Holds the mapped figures under the property name EarlyRepayment.
    /// </summary>
    public class EarlyRepaymentWorkerVariable
    {
        public EarlyRepaymentVariable EarlyRepayment { get; set; }
    }
}
