/*
 * Fetches a contract's payment schedule through the ESB schedule client and maps it into a
 * PaymentScheduleWorkerVariable. ExecuteAsync calls CallHttpToGetInfo, which resolves the client
 * on each call and logs any exception before returning null. A null result gives (false, null).
 * Otherwise the schedule is wrapped in a PaymentScheduleInfoModel stamped with the local date and
 * contract number, and ToVariable copies the loan amount, term and each schedule row.
 */
using System.Net.Http.Json;
using Brostech.Exceptions;
using DorleTor.Payment.Clients.Esb;
using DorleTor.Payment.Clients.Esb.Requests;
using DorleTor.Payment.Clients.Esb.Responses;
using DorleTor.Payment.Models;
using DorleTor.Payment.Models.Variables;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DorleTor.Payment.Handlers.LoanInfos;

public class PaymentScheduleHandler
{
    private readonly IServiceProvider _provider;
    private readonly ILogger<PaymentScheduleHandler> _logger;

    public PaymentScheduleHandler(IServiceProvider provider)
    {
        _provider = provider;
        _logger = _provider.GetRequiredService<ILogger<PaymentScheduleHandler>>();
    }
    
    /// <summary>
    /// The variable is null whenever the flag is false.
    /// </summary>
    public async Task<(bool, PaymentScheduleWorkerVariable)> ExecuteAsync(string contractNumber)
    {
        try
        {
            var result = await CallHttpToGetInfo(contractNumber);

            if (result is null)
            {
                return (false, null);
            }

            var model = new PaymentScheduleInfoModel
            {
                Date = DateOnly.FromDateTime(DateTime.Now),
                ContractNumber = contractNumber,
                Schedule = result
            };
            
            var variable = ToVariable(model);
            
            return (true, variable);
        }
        catch
        {
            return (false, null);
        }
    }

    private async Task<EsbPaymentScheduleResponse?> CallHttpToGetInfo(string contractNumber)
    {
        try
        {
            var caller = _provider.GetRequiredService<EsbPaymentScheduleHttpClient>();

            var esbCallerResponse = await caller.ExecuteAsync(contractNumber);
            
            return esbCallerResponse;
        }
        catch (Exception e)
        {
            _logger.LogError($"Lỗi get payment schedule: {e.Message}");
            
            return null;
        }
    }
    
    /// <summary>
    /// Only Schedule is read. Row fields map as Fee to FeeAmount, Iamount to InterestAmount,
    /// TotalPIAmt to PeriodAmount, RepayDate to PeriodDate, Pamount to PrincipalAmount and
    /// RepayAmtMonth to TotalAmount. A null SchList yields an empty list.
    /// </summary>
    private PaymentScheduleWorkerVariable ToVariable(PaymentScheduleInfoModel result)
    {
        return new PaymentScheduleWorkerVariable
        {
            PaymentSchedule = new PaymentScheduleVariable
            {
                LoanAmount = result.Schedule.LoanAmt,
                Tenor = result.Schedule.LoanTerm,
                PaymentSchedules = result?.Schedule?.SchList?.Select(x => new PaymentSheduleListVariable
                {
                    FeeAmount = x.Fee,
                    InterestAmount = x.Iamount,
                    PeriodAmount = x.TotalPIAmt,
                    PeriodDate = x.RepayDate,
                    PrincipalAmount = x.Pamount,
                    TotalAmount = x.RepayAmtMonth
                }).ToList() ?? new List<PaymentSheduleListVariable>()
            }
        };
    }

    /// <summary>
    /// Nested, so outside code names it PaymentScheduleHandler.PaymentScheduleWorkerVariable.
    /// </summary>
    public class PaymentScheduleWorkerVariable
    {
        public PaymentScheduleVariable? PaymentSchedule { get; set; }
    }
}
