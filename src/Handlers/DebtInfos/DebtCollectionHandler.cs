/*
 * Fetches debt-collection figures for one contract and reshapes them into a
 * DebtCollectionWorkerVariable. ExecuteAsync calls CallHttpToGetInfo, which resolves
 * EsbDebtCollectionHttpClient on each call and turns a client exception into a logged null. A
 * non-null response then goes through ToVariable. A null response or a mapping exception ends as
 * (false, null), so callers branch only on IsSuccess.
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

    public class DebtCollectionHandler
    {
        readonly IServiceProvider _provider;
        private readonly ILogger<DebtCollectionHandler> _logger;

        /// <summary>
        /// Resolves the logger eagerly, so construction throws if no
        /// ILogger&lt;DebtCollectionHandler&gt; is registered.
        /// </summary>
        public DebtCollectionHandler(IServiceProvider provider)
        {
            _provider = provider;
            _logger = _provider.GetRequiredService<ILogger<DebtCollectionHandler>>();
        }

        public async Task<(bool IsSuccess, DebtCollectionWorkerVariable Variable)> ExecuteAsync(string contractNumber)
        {
            try
            {
                var infoResponse = await CallHttpToGetInfo(contractNumber);
                // Null means the client returned null or threw, and a throw was already logged in
                // CallHttpToGetInfo.
                if (infoResponse == null) return (false, null);

                return (true, ToVariable(infoResponse));
            }
            catch
            {
                // Reached when ToVariable throws, for example inside ConvertUtils, and this path
                // logs nothing.
                return (false, null);
            }
        }

        private async Task<EsbDebtCollectionResponse?> CallHttpToGetInfo(string contract)
        {
            try
            {
                // GetRequiredService throws when the client is not registered, and the catch below
                // turns that into null too.
                return await _provider.GetRequiredService<EsbDebtCollectionHttpClient>().ExecuteAsync(contract);
            }
            catch (Exception ex)
            {
                this._logger.LogError($"Lỗi get debt collection: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// A missing or empty text field becomes null, and any other value is converted. TotalAmt
        /// feeds both TotalNextPeriodAmount and TotalAmount, and PdAmt feeds both PastDueAmount and
        /// Pdamt. Dates must match yyyyMMdd exactly: a four-digit year, then a two-digit month and
        /// day.
        /// </summary>
        private static DebtCollectionWorkerVariable ToVariable(EsbDebtCollectionResponse result)
        {
            return new DebtCollectionWorkerVariable()
            {
                DebtCollection = new DebtCollectionVariable()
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
    /// Holds the mapped figures under the property name DebtCollection.
    /// </summary>
    public class DebtCollectionWorkerVariable
    {
        public DebtCollectionVariable DebtCollection { get; set; }
    }
}
