/*
 * Fetches early-repayment figures for a contract and t24Date through GetEarlyRepaymentHttpClient
 * and maps them into a workflow variable of nullable doubles. ExecuteAsync calls
 * CallHttpToGetInfo, which logs client errors and returns null, then calls ToVariable to convert
 * the string amounts. Paid and remaining amounts are summed over the entries in PaymentList. Every
 * failure path ends as (false, null), so callers learn only whether it worked.
 */
using Brostech;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading.Tasks;
using DorleTor.Payment.Clients.Esb;
using DorleTor.Payment.Clients.Esb.Requests;
using DorleTor.Payment.Clients.Esb.Responses;
using DorleTor.Payment.Models.Variables;

namespace DorleTor.Payment.Handlers.DebtInfos
{
    public class EarlyRepaymentLiquidationHandler
    {
        private readonly IServiceProvider _provider;
        private readonly ILogger<EarlyRepaymentLiquidationHandler> _logger;

        public EarlyRepaymentLiquidationHandler(IServiceProvider provider)
        {
            _provider = provider;
            // The logger is resolved once here, while the HTTP client is resolved on each call in
            // CallHttpToGetInfo.
            _logger = _provider.GetRequiredService<ILogger<EarlyRepaymentLiquidationHandler>>();
        }

        public async Task<(bool isSuccess, EarlyRepaymentLiquidationWorkerVariable earlyRepaymentLiquidationWorkerVariable)>
            ExecuteAsync(string contractNumber, string t24Date)
        {
            try
            {
                var callHttpToGetInfoResult = await CallHttpToGetInfo(contractNumber, t24Date);
                // Null covers both a failed call and a response whose Result is missing.
                if (callHttpToGetInfoResult == null)
                    return (false, null);

                return (true, ToVariable(callHttpToGetInfoResult));
            }
            catch
            {
                // Exceptions raised while mapping in ToVariable are also reported as failure, and
                // they are not logged.
                return (false, null);
            }
        }

        private async Task<EarlyRepaymentResultResponse> CallHttpToGetInfo(string contract, string t24Date)
        {
            try
            {
                var client = _provider.GetRequiredService<GetEarlyRepaymentHttpClient>();

                var request = new GetEarlyRepaymentInfoRequest(contract, t24Date);
                
                var response = await client.ExecuteAsync(request);
                
                // A null response gives null here, which ExecuteAsync treats as failure.
                return response?.Result;
            }
            catch (Exception e)
            {
                _logger.LogError("Lỗi get early repayment liquidation: " + e.Message);
                // Only the exception message is logged, and returning null turns the error into a
                // normal failure result.
                return null;
            }
        }

        private static EarlyRepaymentLiquidationWorkerVariable ToVariable(EarlyRepaymentResultResponse result)
        {
            return new EarlyRepaymentLiquidationWorkerVariable()
            {
                EarlyRepaymentLiquidation = new EarlyRepaymentVariable()
                {
                    ChargeAmount = string.IsNullOrEmpty(result?.ChargeAmount?.Trim())
                        ? null
                        : result?.ChargeAmount?.Trim().GetDouble(),
                    RemunerationFees = string.IsNullOrEmpty(result?.RemunerationFees?.Trim())
                        ? null
                        : result?.RemunerationFees?.Trim().GetDouble(),
                    PaidAmount = GetPaidAmount(result),
                    LiquidationAmount = string.IsNullOrEmpty(result?.TotalAmountRpy)
                        ? null
                        : result?.TotalAmountRpy.GetDouble(),
                    RemainingDebtBalance = result?.PaymentList?.Sum(x => x.OutsPr.GetDouble()),
                }
            };
        }

        private static double? GetPaidAmount(EarlyRepaymentResultResponse result)
        {
            // Adds the RepaidPr, RepaidIn, RepaidPe and RepaidPs sums over PaymentList. For
            // example, two entries with RepaidPr 100 and 50 and all other columns 0 give 150. With
            // a null result or list, each term is null, so the total is null.
            return result?.PaymentList?.Sum(x => x.RepaidPr.GetDouble())
                   + result?.PaymentList?.Sum(x => x.RepaidIn.GetDouble())
                   + result?.PaymentList?.Sum(x => x.RepaidPe.GetDouble())
                   + result?.PaymentList?.Sum(x => x.RepaidPs.GetDouble());
        }

        /// <summary>
        /// Nests the figures under one EarlyRepaymentLiquidation property, which forms the outer
        /// level of the returned variable.
        /// </summary>
        public class EarlyRepaymentLiquidationWorkerVariable
        {
            public EarlyRepaymentVariable EarlyRepaymentLiquidation { get; set; }
        }
    }
}
