/*
 * Fetches debt-collection figures for one contract through EsbDebtCollectionV1HttpClient and
 * returns them wrapped in a DebtCollectionV1WorkerVariable. CallHttpToGetInfo resolves the client
 * per call and logs a thrown exception before returning null. ExecuteAsync maps a non-null
 * response with ToVariable. It reports a null response or any mapping exception as (false, null).
 */
using System;
using System.Threading.Tasks;
using DorleTor.Payment.Clients.Esb.Responses;
using DorleTor.Payment.Models.Variables;
using Brostech;
using Microsoft.Extensions.DependencyInjection;
namespace DorleTor.Payment.Handlers.DebtInfos
{
    using DorleTor.Payment.Clients.Esb;
    using Microsoft.Extensions.Logging;

    public class DebtCollectionV1Handler
    {
        readonly IServiceProvider _provider;
        private readonly ILogger<DebtCollectionV1Handler> _logger;

        /// <summary>
        /// The logger is resolved here, so a missing ILogger&lt;DebtCollectionV1Handler&gt;
        /// registration fails construction.
        /// </summary>
        public DebtCollectionV1Handler(IServiceProvider provider)
        {
            _provider = provider;
            _logger = _provider.GetRequiredService<ILogger<DebtCollectionV1Handler>>();
        }

        public async Task<(bool IsSuccess, DebtCollectionV1WorkerVariable Variable)> ExecuteAsync(string contractNumber)
        {
            try
            {
                var infoResponse = await CallHttpToGetInfo(contractNumber);
                // Only a non-null response is mapped, and a null one is a failure whose exception,
                // if there was one, is already logged.
                if (infoResponse == null) return (false, null);

                return (true, ToVariable(infoResponse));
            }
            catch
            {
                // Catches exceptions from ToVariable, which are returned as failure without a log
                // entry.
                return (false, null);
            }
        }

        private async Task<EsbDebtCollectionResponse?> CallHttpToGetInfo(string contract)
        {
            try
            {
                // A missing client registration also throws here and is logged and returned as
                // null.
                return await _provider.GetRequiredService<EsbDebtCollectionV1HttpClient>().ExecuteAsync(contract);
            }
            catch (Exception ex)
            {
                this._logger.LogError($"Lỗi get debt collection v1: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Empty or missing strings map to null. Amounts go through ConvertUtils.GetDouble, and
        /// dates are parsed with the exact pattern yyyyMMdd. TotalAmt fills both
        /// TotalNextPeriodAmount and TotalAmount. PdAmt fills both PastDueAmount and Pdamt.
        /// </summary>
        private static DebtCollectionV1WorkerVariable ToVariable(EsbDebtCollectionResponse result)
        {
            return new DebtCollectionV1WorkerVariable()
            {
                DebtCollectionV1 = new DebtCollectionVariable()
                {
                    Fullname = result?.Fullname,
                    FeeAmount = !string.IsNullOrEmpty(result?.FeeAmt) ? ConvertUtils.GetDouble(result.FeeAmt) : null,
                    PastDueAmount = !string.IsNullOrEmpty(result?.PdAmt) ? ConvertUtils.GetDouble(result.PdAmt) : null,
                    NextPeriodAmount = !string.IsNullOrEmpty(result?.NextRepayAmt) ? ConvertUtils.GetDouble(result.NextRepayAmt) : null,
                    TotalNextPeriodAmount = !string.IsNullOrEmpty(result?.TotalAmt) ? ConvertUtils.GetDouble(result.TotalAmt) : null,
                    NextPeriodDate = !string.IsNullOrEmpty(result?.NextRepayDate) ?
                                        ConvertUtils.GetDateOnlyExact(result.NextRepayDate, "yyyyMMdd") : null,
                    MaturityDate = !string.IsNullOrEmpty(result?.MaturityDate) ?
                                        ConvertUtils.GetDateOnlyExact(result.MaturityDate, "yyyyMMdd") : null,
                    AcctBalance4200 = !string.IsNullOrEmpty(result?.AcctBalance4200) ? ConvertUtils.GetDouble(result.AcctBalance4200) : null,
                    TotalAmount = !string.IsNullOrEmpty(result?.TotalAmt) ? ConvertUtils.GetDouble(result.TotalAmt) : null,
                    Pdamt = !string.IsNullOrEmpty(result?.PdAmt) ? ConvertUtils.GetDouble(result.PdAmt) : null,
                }
            };
        }
    }
    /// <summary>
    /// Carries the result under DebtCollectionV1, which sets this output apart from
    /// DebtCollectionWorkerVariable.
    /// </summary>
    public class DebtCollectionV1WorkerVariable
    {
        public DebtCollectionVariable DebtCollectionV1 { get; set; }
    }
}
