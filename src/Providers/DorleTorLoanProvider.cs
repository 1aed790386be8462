/*
 * Builds loan contract information by starting a Zeebe workflow process, waiting for it to finish,
 * and mapping the variables it returns into a LoanInfoModel. The two entry points differ in the
 * BPMN process they start and in where they read the account balance, fee and next-period amounts.
 * Both deserialize into the same ContractInfoProcessVariable shape. Private static helpers turn
 * the schedule and early-repayment lists into model lists and derive the outstanding next-period
 * amount, the liquidation amount and per-period sums. The class keeps no state beyond the service
 * provider, from which the Zeebe client is resolved on each call.
 */
using DorleTor.Payment.Models;
using DorleTor.Payment.Models.Variables;
using DorleTor.Payment.Providers.Abstractions;
using DorleTor.Payment.Requests;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Zeebe.Client;
using Brostech;
using DorleTor.Payment.Clients.Esb.Responses;
using Newtonsoft.Json.Linq;

namespace DorleTor.Payment.Providers;

public class DorleTorLoanProvider : IDorleTorLoanProvider
{
    /// <summary>
    /// Only the service provider is stored; the IZeebeClient is resolved from it inside each public
    /// method rather than injected directly.
    /// </summary>
    private readonly IServiceProvider _provider;

    public DorleTorLoanProvider(IServiceProvider provider)
    {
        _provider = provider;
    }

    public async Task<LoanInfoModel> GetLoanInfoAsync(LoanRequestModel request, CancellationToken cancellation)
    {
        // GetRequiredService throws when no IZeebeClient is registered, so a missing registration
        // fails here at call time, not at construction.
        var client = _provider.GetRequiredService<IZeebeClient>();
        // WithResult makes the command wait for the process instance to complete, and
        // FetchVariables with no names requests all of its variables, which are deserialized
        // below.
        var command = client.NewCreateProcessInstanceCommand()
            .BpmnProcessId("P_OAPI_Q_CONTRACT_INFO")
            .LatestVersion()
            .Variables(JsonConvert.SerializeObject(request.Create()))
            .WithResult()
            .FetchVariables();
        var result = await command.SendWithRetry(cancellationToken: cancellation);
        // A JSON null result falls back to an empty variable object, so the later member accesses
        // on variables start from a non-null root.
        var variables = JsonConvert.DeserializeObject<ContractInfoProcessVariable>(result.Variables) ?? new ContractInfoProcessVariable();
        var periodDate = variables?.PaymentSchedule?.PaymentSchedules?.FirstOrDefault()?.PeriodDate;
        // Only the first schedule entry's date is used, parsed as yyyyMMdd, and just its day of
        // month reaches RepaymentDate.
        var repaymentDate = !string.IsNullOrEmpty(periodDate) ? (DateTime?)ConvertUtils.GetDateTimeExact(periodDate, "yyyyMMdd") : null;
        var histories = ConvertToPaymentHistories(variables.EarlyRepayment?.EarlyRepayments);
        var schedules = ConvertToPaymentSchedule(variables.PaymentSchedule?.PaymentSchedules);
        var customerPhone = !string.IsNullOrEmpty(variables?.Loan?.MobilePhone) ?
            variables.Loan.MobilePhone : string.Empty;
        // Defaults to 0 when there is no schedule, so GetOutsNextPeriodAmount gets 0 rather than
        // null as the monthly amount and returns 0 in that case.
        var periodAmount = variables?.PaymentSchedule?.PaymentSchedules?.FirstOrDefault()?.TotalAmount ?? 0;
        LoanInfoModel info = new()
        {
            Code = "200",
            FeeAmount = variables?.DebtCollection?.FeeAmount ?? 0,
            ContractNumber = request.ContractNumber,
            Status = variables?.Loan?.Status ?? "",
            QueryDate = DateOnly.FromDateTime(DateTime.Now),
            LoanAmount = variables?.PaymentSchedule?.LoanAmount,
            Tenor = variables?.PaymentSchedule?.Tenor,
            RemainingDebtBalance = variables?.EarlyRepayment?.RemainingDebtBalance,
            PaidAmount = variables?.EarlyRepayment?.PaidAmount,
            RepaymentDate = repaymentDate == null ? null : repaymentDate.Value.Day,
            NextPeriodAmount = variables?.PaymentSchedule?.PaymentSchedules?.FirstOrDefault()?.TotalAmount,
            OutsNextPeriodAmount = GetOutsNextPeriodAmount(variables, variables?.DebtCollection?.AcctBalance4200, periodAmount),
            PaymentHistories = histories ?? new(),
            PaymentSchedules = schedules ?? new(),
            MobilePhone = customerPhone,
            Repayment = GetDebCollection(variables?.DebtCollection, variables?.DebtCollection?.AcctBalance4200),
            Liquidation = GetEarlyRepayment(variables, variables?.DebtCollection?.AcctBalance4200),
            CustomerName = variables?.DebtCollection?.Fullname ?? string.Empty
        };
        return info;
    }

    /// <summary>
    /// Same flow as GetLoanInfoAsync, but it starts the NO_FEE process and takes the balance from
    /// DebtCollectionV1. It uses the first entry's PeriodAmount instead of TotalAmount as the
    /// monthly amount and leaves FeeAmount null when it is absent.
    /// </summary>
    public async Task<LoanInfoModel> GetLoanInfoV1Async(LoanRequestModel request, CancellationToken cancellation)
    {
        var client = _provider.GetRequiredService<IZeebeClient>();
        var command = client.NewCreateProcessInstanceCommand()
            .BpmnProcessId("P_OAPI_Q_CONTRACT_INFO_NO_FEE")
            .LatestVersion()
            .Variables(JsonConvert.SerializeObject(request.Create()))
            .WithResult()
            .FetchVariables();
        var result = await command.SendWithRetry(cancellationToken: cancellation);
        var variables = JsonConvert.DeserializeObject<ContractInfoProcessVariable>(result.Variables) ?? new ContractInfoProcessVariable();
        var periodDate = variables?.PaymentSchedule?.PaymentSchedules?.FirstOrDefault()?.PeriodDate;
        var repaymentDate = !string.IsNullOrEmpty(periodDate) ? (DateTime?)ConvertUtils.GetDateTimeExact(periodDate, "yyyyMMdd") : null;
        var histories = ConvertToPaymentHistories(variables.EarlyRepayment?.EarlyRepayments);
        var schedules = ConvertToPaymentSchedule(variables.PaymentSchedule?.PaymentSchedules);
        var customerPhone = !string.IsNullOrEmpty(variables?.Loan?.MobilePhone) ?
            variables.Loan.MobilePhone : string.Empty;
        // Unlike periodAmount in GetLoanInfoAsync, this stays null when there is no schedule, and
        // GetOutsNextPeriodAmount then returns null on every path.
        var outsNextPeriodAmount = variables?.PaymentSchedule?.PaymentSchedules?.FirstOrDefault()?.PeriodAmount;
        LoanInfoModel info = new()
        {
            Code = "200",
            FeeAmount = variables?.DebtCollection?.FeeAmount,
            ContractNumber = request.ContractNumber,
            Status = variables?.Loan?.Status ?? "",
            QueryDate = DateOnly.FromDateTime(DateTime.Now),
            LoanAmount = variables?.PaymentSchedule?.LoanAmount,
            Tenor = variables?.PaymentSchedule?.Tenor,
            RemainingDebtBalance = variables?.EarlyRepayment?.RemainingDebtBalance,
            PaidAmount = variables?.EarlyRepayment?.PaidAmount,
            RepaymentDate = repaymentDate == null ? null : repaymentDate.Value.Day,
            NextPeriodAmount = GetNextPeriodAmount(variables),
            OutsNextPeriodAmount = GetOutsNextPeriodAmount(variables, variables?.DebtCollectionV1?.AcctBalance4200, outsNextPeriodAmount),
            PaymentHistories = histories ?? new(),
            PaymentSchedules = schedules ?? new(),
            MobilePhone = customerPhone,
            Repayment = GetDebCollection(variables?.DebtCollection, variables?.DebtCollectionV1?.AcctBalance4200),
            Liquidation = GetEarlyRepayment(variables, variables?.DebtCollectionV1?.AcctBalance4200 ?? 0),
            CustomerName = variables?.DebtCollection?.Fullname ?? string.Empty
        };
        return info;
    }

    /// <summary>
    /// Maps schedule entries in order with 1-based Period numbers. A null input yields null, which
    /// both callers replace with an empty list. An empty PeriodDate becomes null instead of being
    /// parsed.
    /// </summary>
    private static List<PaymentScheduleModel> ConvertToPaymentSchedule(List<PaymentSheduleListVariable> models)
    {
        return models?.Select((x, index) =>
        {
            return new PaymentScheduleModel
            {
                FeeAmount = x.FeeAmount,
                InterestAmount = x.InterestAmount,
                PeriodAmount = x.PeriodAmount,
                Period = index + 1,
                PeriodDate = string.IsNullOrEmpty(x.PeriodDate) ? null
                    : DateOnly.FromDateTime(ConvertUtils.GetDateTimeExact(x.PeriodDate, "yyyyMMdd")),
                PrincipalAmount = x.PrincipalAmount,
                TotalAmount = x.TotalAmount,
            };
        })?.ToList();
    }

    private static List<PaymentHistoryModel> ConvertToPaymentHistories(List<EarlyRepaymentList> models)
    {
        var items = new List<PaymentHistoryModel>();
        if (models == null || !models.Any()) return items;
        foreach (var (value, i) in models.Select((value, i) => (value, i)))
        {
            // The first entry is always skipped, so Period numbering starts at 1 for the second
            // entry; entries whose PaymentDate is missing or not a JSON string are dropped but still
            // use up an index.
            if (i == 0 || value.PaymentDate?.Type != JTokenType.String) continue;
            // PaymentDate is parsed with a date-and-time pattern, unlike the yyyyMMdd pattern used
            // for schedule entries.
            PaymentHistoryModel model = new()
            {
                Period = i,
                PeriodDate = ConvertUtils.GetDateOnlyExact(value?.PaymentDate, "yyyy-MM-dd HH:mm:ss"),
                OutsAmount = GetOutsAmount(value),
                PeriodAmount = GetPeriodAmount(value),
                RepaidAmount = GetRepaidAmount(value)
            };
            items.Add(model);
        }
        return items;
    }

    /// <summary>
    /// Nullable comparisons here are false when either side is null, so a missing payoff or
    /// remuneration skips the first branch. Example with TotalLoan 1: payoff 1000, remuneration 100
    /// and balance 300 give 900, which exceeds 300, so LiquidationAmount is 600. A balance of 950,
    /// or a null balance, gives 0.
    /// </summary>
    private static EarlyRepaymentVariable GetEarlyRepayment(ContractInfoProcessVariable variables, double? acctBalance4200)
    {
        if (variables == null)
            return null;
        var payoffAmount = variables?.EarlyRepaymentLiquidation?.LiquidationAmount;
        var totalLoan = variables?.Loan?.TotalLoan;
        var remuneration = variables?.EarlyRepaymentLiquidation?.RemunerationFees;
        EarlyRepaymentVariable model = new()
        {
            ChargeAmount = variables?.EarlyRepaymentLiquidation?.ChargeAmount,
            RemunerationFees = variables?.EarlyRepaymentLiquidation?.RemunerationFees,
        };
        if (payoffAmount <= remuneration)
        {
            model.LiquidationAmount = 0;
            return model;
        }
        // Only a TotalLoan of exactly 1 nets out the account balance; any other or missing value
        // returns the full payoff amount, which may itself be null.
        if (totalLoan == 1)
        {
            var liquidationAmount = payoffAmount - remuneration;
            var result = liquidationAmount > acctBalance4200 ? liquidationAmount - acctBalance4200 : 0;
            model.LiquidationAmount = result;
            return model;
        }
        model.LiquidationAmount = payoffAmount;
        return model;
    }

    /// <summary>
    /// Copies the debt-collection fields unchanged. The balance is passed separately because
    /// GetLoanInfoV1Async takes it from DebtCollectionV1 while the other fields still come from
    /// DebtCollection.
    /// </summary>
    private static DebCollectionInfoModel GetDebCollection(DebtCollectionVariable variable, double? acctBalanceT4200)
    {
        if (variable == null)
            return null;
        DebCollectionInfoModel model = new()
        {
            AccountBalance4200 = acctBalanceT4200,
            CustomerName = variable?.Fullname,
            FeeAmount = variable.FeeAmount,
            MaturityDate = variable.MaturityDate,
            NextPeriodAmount = variable.NextPeriodAmount,
            NextPeriodDate = variable.NextPeriodDate,
            PastDueAmount = variable.PastDueAmount,
            PastDueIAmount = variable.PastDueIAmount,
            PastDuePAmount = variable.PastDuePAmount,
            TotalAmount = variable.TotalAmount,
            TotalNextPeriodAmount = variable.TotalNextPeriodAmount
        };
        return model;
    }

    private static double? GetRepaidAmount(EarlyRepaymentList model)
    {
        if (model == null)
            return null;
        // Each of the four Repaid fields goes through ConvertUtils.GetDouble with 0 as the
        // fallback argument, and the results are added.
        return ConvertUtils.GetDouble(model.RepaidPr, 0) + ConvertUtils.GetDouble(model.RepaidIn, 0) +
                    ConvertUtils.GetDouble(model.RepaidPe, 0) + ConvertUtils.GetDouble(model.RepaidPs, 0);
    }

    private static double? GetOutsAmount(EarlyRepaymentList model)
    {
        if (model == null)
            return null;
        // Same summing pattern as GetRepaidAmount, over the four Outs fields.
        return ConvertUtils.GetDouble(model.OutsPr, 0) + ConvertUtils.GetDouble(model.OutsIn, 0) +
                    ConvertUtils.GetDouble(model.OutsPe, 0) + ConvertUtils.GetDouble(model.OutsPs, 0);
    }

    private static double? GetPeriodAmount(EarlyRepaymentList model)
    {
        if (model == null)
            return null;
        // Only interest and principal are added; the other component fields are not part of the
        // period amount.
        return ConvertUtils.GetDouble(model.InterestAmount, 0) + ConvertUtils.GetDouble(model.PricipalAmount, 0);
    }

    /// <summary>
    /// When Pdamt is below the balance, the balance left after the past-due amount counts toward
    /// the month. Otherwise, including when either value is null, the full monthly amount is
    /// returned. A null fee makes the fee comparison false, so it never zeroes the remaining
    /// amount.
    /// </summary>
    private static double? GetOutsNextPeriodAmount(ContractInfoProcessVariable variable,
        double? acctBalanceT4200, double? repayAmtMonth)
    {
        var balanceAfterPastDue = acctBalanceT4200 - variable?.DebtCollection?.Pdamt;
        var feeAmount = variable?.DebtCollection?.FeeAmount;
        if (variable?.DebtCollection?.Pdamt < acctBalanceT4200)
        {
            // Example: balance 500, Pdamt 200, month 450: balanceAfterPastDue 300, remainingAmount
            // 150; if the fee is 150 or more the result is 0, else 150.
            var remainingAmount = repayAmtMonth - balanceAfterPastDue;
            var result = remainingAmount <= feeAmount ? 0 : remainingAmount;
            // A leftover balance larger than the monthly amount makes remainingAmount negative and
            // covers the period entirely, so the result is 0.
            return repayAmtMonth < balanceAfterPastDue ? 0 : result;
        }
        return repayAmtMonth;
    }

    private static double? GetNextPeriodAmount(ContractInfoProcessVariable variable)
    {
        var totalAmount = variable?.PaymentSchedule?.PaymentSchedules?.FirstOrDefault()?.TotalAmount;
        var fee = variable?.DebtCollection?.FeeAmount;
        // The result is null if either the first schedule total or the fee is missing; for
        // example, a total of 1200 and a fee of 50 give 1150.
        return totalAmount - fee;
    }
}
