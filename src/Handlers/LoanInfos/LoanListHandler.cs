/*
 * Looks up the loans linked to a contract through the ESB loan client and reduces them to a
 * LoanListWorkerVariable holding the contract's status, phone number and a loan count.
 * ExecuteAsync calls CallHttpToGetInfo, which resolves the client on each call. When the result is
 * a JSON array, it picks the contract's item and counts the items whose status is OPEN or
 * BACKDATE. Any other result is thrown as a CaughtException. That exception is caught in the same
 * method, logged and turned into (null, 0), so ExecuteAsync reports failure as (false, null).
 */
using System.Net.Http.Json;
using Brostech.Exceptions;
using DorleTor.Payment.Clients.Esb;
using DorleTor.Payment.Clients.Esb.Models;
using DorleTor.Payment.Clients.Esb.Requests;
using DorleTor.Payment.Clients.Esb.Responses;
using DorleTor.Payment.Models;
using DorleTor.Payment.Models.Variables;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorleTor.Payment.Handlers.LoanInfos;

public class LoanListHandler
{
    private readonly IServiceProvider _provider;
    private readonly ILogger<LoanListHandler> _logger;

    public LoanListHandler(IServiceProvider provider)
    {
        _provider = provider;
        _logger = _provider.GetRequiredService<ILogger<LoanListHandler>>();
    }
    
    /// <summary>
    /// The flag is true only when an item for the contract was found. A missing item or any
    /// exception gives (false, null).
    /// </summary>
    public async Task<(bool, LoanListWorkerVariable?)> ExecuteAsync(string contractNumber, string citizenId)
    {
        try
        {
            var (result, count) = await CallHttpToGetInfo(contractNumber);
            
            if (result is null)
            {
                return (false, null);
            }

            var variable = ToVariable(result, count, result?.MobilePhone);
            
            return (true, variable);
        }
        catch
        {
            return (false, null);
        }
    }

    private async Task<(LoanListResultResponse?, int?)> CallHttpToGetInfo(string contractNumber)
    {
        try
        {
            var caller = _provider.GetRequiredService<EsbLoanHttpClient>();

            var esbCallerResponse = await caller.ExecuteAsync(contractNumber);

            // Lọc ra các trạng thái không cần quan tâm của HĐV
            var status = new List<string> { "OPEN", "BACKDATE" };
            
            // An array means a loan list, and anything else is read as an error object. Example:
            // for contract "A" and three items (A OPEN, B BACKDATE, C CLOSED), item is A and count
            // is 2.
            if (esbCallerResponse.Result is JArray)
            {
                var result = esbCallerResponse.Result.ToObject<List<LoanListResultResponse>>();

                // Lấy thông tin hợp đồng hiện tại
                var item = esbCallerResponse != null && result.Count > 1 ? result?.FirstOrDefault(x => x.ContractNumber == contractNumber) : result?.FirstOrDefault();
                
                // Lọc ra số lượng hợp đồng hiện tại của khách hàng
                var count = result?.Count(x => status.Contains(x.Status));

                return (item, count);    
            }

            var errorModel = esbCallerResponse.Result?.ToObject<EsbErrorMessage>();
            
            // An error payload without a code gives an empty code. The throw lands in the catch
            // below, so it never reaches ExecuteAsync.
            throw new CaughtException(errorModel?.Error?.Code ?? string.Empty, errorModel?.Error?.Message);
        }
        catch (Exception e)
        {
            _logger.LogError($"Lỗi get loan list: {e.Message}");

            // A null item here makes ExecuteAsync return (false, null).
            return (null, 0);
        }
    }
    
    /// <summary>
    /// A null count becomes a TotalLoan of 0.
    /// </summary>
    private static LoanListWorkerVariable ToVariable(LoanListResultResponse? result, int? count, string? mobilePhone)
    {
        return new LoanListWorkerVariable
        {
            Loan = new LoanListVariable
            {
                Status = result.Status,
                TotalLoan = count ?? 0,
                MobilePhone = mobilePhone
            }
        };
    }
}

public class LoanListWorkerVariable
{
    public LoanListVariable? Loan { get; set; }
}
