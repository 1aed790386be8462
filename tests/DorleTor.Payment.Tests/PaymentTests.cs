/*
 * Drives the payment service end to end through a harness started against stub bus contracts, then
 * asks for loan info and makes payments as callers would, checking worked amounts derived from
 * those stubs. Each test starts its own harness with await using, so payments and liquidations
 * made in one test never reach another. One test puts its own minimal bus in front of every bus
 * client to check how error statuses become exceptions. The rest cover the request validators'
 * messages and reading job variables into a model.
 */
using Brostech.Exceptions;
using DorleTor.Payment.BackgroudServices;
using DorleTor.Payment.Clients.Esb;
using DorleTor.Payment.Clients.Esb.Requests;
using DorleTor.Payment.Extensions;
using DorleTor.Payment.Models.Variables;
using DorleTor.Payment.Providers.Abstractions;
using DorleTor.Payment.Requests;
using FluentValidation;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Xunit;
using Zeebe.Client.Api.Responses;

namespace DorleTor.Payment.Tests;

// Contracts of stubs/Esb/contracts.json: LD2301000001 (OPEN) and LD2302000002 (BACKDATE) belong to
// one customer, LD2303000003 is its customer's only loan, LD2210000004 is closed and has no fee.
public class PaymentTests
{
    /// <summary>
    /// Only the hosting-startup path is checked for registrations; the closing status lookup shows
    /// the resolved services actually reach the stub bus.
    /// </summary>
    [Fact]
    public async Task HostingStartup_RegistersClientsProvidersAndWorkers()
    {
        await using var harness = await Harness.StartAsync(hostingStartup: true);

        Type[] registered =
        [
            typeof(EsbDebtCollectionHttpClient), typeof(EsbDebtCollectionV1HttpClient), typeof(EsbDebtPaymentHttpClient),
            typeof(EsbLoanHttpClient), typeof(EsbPaymentHistoryHttpClient), typeof(EsbPaymentScheduleHttpClient),
            typeof(GetEarlyRepaymentHttpClient), typeof(SetEarlyRepaymentHttpClient),
            typeof(IDorleTorLoanProvider), typeof(IDorleTorPaymentProvider),
            typeof(LoanListWorker), typeof(DebtCollectionWorker), typeof(DebtCollectionV1Worker), typeof(EarlyRepaymentWorker),
            typeof(EarlyRepaymentLiquidationWorker), typeof(PaymentScheduleWorker), typeof(RepaymentWorker), typeof(LiquidationWorker)
        ];
        // GetService gives null instead of throwing for an unregistered type, and Assert.All
        // checks every entry, so one run reports each missing registration.
        Assert.All(registered, x => Assert.NotNull(harness.Services.GetService(x)));
        Assert.Equal("OPEN", (await harness.LoanInfoV1Async("LD2301000001")).Status);
    }

    [Fact]
    public async Task GetLoanInfo_ComputesTheContractFromTheBus()
    {
        await using var harness = await Harness.StartAsync();

        var info = await harness.LoanInfoAsync("LD2301000001");

        Assert.Equal(("200", "OPEN", "0901234567", "Nguyễn Văn An", 15000d), (info.Code, info.Status, info.MobilePhone, info.CustomerName, info.FeeAmount));
        Assert.Equal((7000000d, 6, 5), (info.LoanAmount, info.Tenor, info.RepaymentDate));
        Assert.Equal(3, info.PaymentSchedules.Count);
        Assert.Equal((1, new DateOnly(2027, 1, 5), 1200000d, 1215000d),
            (info.PaymentSchedules[0].Period, info.PaymentSchedules[0].PeriodDate, info.PaymentSchedules[0].PeriodAmount, info.PaymentSchedules[0].TotalAmount));
        // The disbursement row is skipped and the row without a date string dropped; periods keep their place.
        Assert.Equal(
            [(1, new DateOnly(2026, 8, 5), 1215000d, 0d, 1200000d), (3, new DateOnly(2026, 10, 5), 1055000d, 155000d, 1200000d)],
            info.PaymentHistories.Select(x => (x.Period, x.PeriodDate, x.RepaidAmount, x.OutsAmount, x.PeriodAmount)));
        Assert.Equal((150000d, 3470000d), (info.RemainingDebtBalance, info.PaidAmount));
        // This 200,000 on account 4200 is what lowers the next period's 1,215,000 to 1,015,000 in
        // the check below.
        Assert.Equal((200000d, new DateOnly(2027, 6, 5)), (info.Repayment!.AccountBalance4200, info.Repayment.MaturityDate));
        // Two loans of the customer: the bus's liquidation amount as it is.
        Assert.Equal((3590000d, 70000d), (info.Liquidation!.LiquidationAmount, info.Liquidation.ChargeAmount));
        // The balance above the past-due amount reduces the month's 1,215,000.
        Assert.Equal((1215000d, 1015000d), (info.NextPeriodAmount, info.OutsNextPeriodAmount));

        // A host whose JSON leaves nulls out: the row without a date has no PaymentDate field, and is dropped all the same.
        JsonConvert.DefaultSettings = () => new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
        // JsonConvert.DefaultSettings is process-wide, so the finally block restores it even when
        // the assertion fails, keeping the null-dropping settings out of later bus reads.
        try
        {
            Assert.Equal([1, 3], (await harness.LoanInfoAsync("LD2301000001")).PaymentHistories.Select(x => x.Period));
        }
        finally
        {
            JsonConvert.DefaultSettings = null;
        }
    }

    [Fact]
    public async Task GetLoanInfoV1_UsesTheV1BalanceAndTheNoFeeAmounts()
    {
        await using var harness = await Harness.StartAsync();

        var info = await harness.LoanInfoV1Async("LD2301000001");

        // V1 uses the month without the 15,000 fee: 1,215,000 - 15,000 = 1,200,000, and less the
        // 200,000 balance that gives 1,000,000.
        Assert.Equal((1200000d, 1000000d), (info.NextPeriodAmount, info.OutsNextPeriodAmount));
        Assert.Equal(200000d, info.Repayment!.AccountBalance4200);
    }

    [Fact]
    public async Task Repayment_AnswersTheBusRefIdAndRaisesTheBalance()
    {
        await using var harness = await Harness.StartAsync();

        // The payment changes the stub's state, so the follow-up query sees the new balance.
        var response = await harness.PayAsync("LD2301000001", "Repayment", 500000);

        Assert.Equal("200", response.Code);
        Assert.StartsWith("FT", response.DorleTorRefId);
        // 200,000 already on account 4200 plus the 500,000 just paid gives 700,000.
        Assert.Equal(700000d, (await harness.LoanInfoAsync("LD2301000001")).Repayment!.AccountBalance4200);
    }

    [Fact]
    public async Task Liquidation_SucceedsOnceThenAnswersTheBusError()
    {
        await using var harness = await Harness.StartAsync();

        // The first liquidation closes the contract in the stub; the second call gets the bus's
        // error code and message passed back in the response rather than thrown.
        Assert.Equal("200", (await harness.PayAsync("LD2302000002", "Liquidation")).Code);
        var second = await harness.PayAsync("LD2302000002", "Liquidation");
        Assert.Equal(("ERR_CONTRACT_LIQUIDATED", "Hợp đồng đã được tất toán"), (second.Code, second.Message));
    }

    /// <summary>
    /// An empty subclass applies only the base rules, so a loan request can be checked without the
    /// payment rules.
    /// </summary>
    private class LoanRequestValidator : BaseRequestValidator<LoanRequestModel>;

    [Fact]
    public void Validators_GiveEachRulesMessage()
    {
        // Messages keeps the validator's order of errors, so each assertion also pins the order in
        // which the rules run.
        string[] Messages<T>(IValidator<T> validator, T request) => validator.Validate(request).Errors.Select(x => x.ErrorMessage).ToArray();
        var payment = new PaymentRequestModelValidator();
        var loan = new LoanRequestValidator();
        // 101 characters is one past the 100 limit on RequestId and well past the 50 limit on
        // TransactionID and TransactionTimestamp.
        var longText = new string('x', 101);

        // A zero TotalAmount passes for Liquidation, while the Refund request below, with its
        // amount left unset, gets the missing-TotalAmount message.
        Assert.Empty(Messages(payment, new PaymentRequestModel { RequestId = "r", ContractNumber = "c", PaymentType = "Liquidation", Repayment = new() { TotalAmount = 0, TransactionID = "T" } }));
        // The base rules too: a payment request without its identifiers.
        Assert.Equal(["Thiếu thông tin RequestId", "Thiếu thông tin contractNumber", "Thông tin PaymentType không đúng", "Thiếu thông tin TotalAmount", "Thiếu thông tin TransactionID", "Độ dài TransactionTimestamp tối đa 50 ký tự"],
            Messages(payment, new PaymentRequestModel { PaymentType = "Refund", Repayment = new() { TransactionTimestamp = longText } }));
        Assert.Equal(["Độ dài TransactionID tối đa 50 ký tự"],
            Messages(payment, new PaymentRequestModel { RequestId = "r", ContractNumber = "c", PaymentType = "Repayment", Repayment = new() { TotalAmount = 1, TransactionID = longText } }));
        // A null Repayment gives only its own message; none of the nested amount or ID rules
        // report on it.
        Assert.Equal(["Thiếu thông tin Repayment"], Messages(payment, new PaymentRequestModel { RequestId = "r", ContractNumber = "c", PaymentType = "Repayment", Repayment = null! }));

        Assert.Empty(Messages(loan, new LoanRequestModel { RequestId = "r", ContractNumber = "c" }));
        Assert.Equal(["Thiếu thông tin RequestId", "Thiếu thông tin contractNumber"], Messages(loan, new LoanRequestModel()));
        Assert.Equal(["Độ dài RequestId tối đa 100 ký tự"], Messages(loan, new LoanRequestModel { RequestId = longText, ContractNumber = "c" }));
    }

    [Fact]
    public async Task PaymentHistoryClient_ReadsTheBusEntriesWithAPaymentMadeHere()
    {
        await using var harness = await Harness.StartAsync();
        var payment = await harness.PayAsync("LD2303000003", "Repayment", 100000);

        // The history client is called directly, so the result is the bus's raw entries rather
        // than the rows the loan-info query filters.
        var history = await harness.Services.GetRequiredService<EsbPaymentHistoryHttpClient>().ExecuteAsync("LD2303000003");

        // The stub's existing entry comes first and the payment just made is appended after it,
        // identified by the reference the repayment answered.
        Assert.Equal(["FT26081000003", payment.DorleTorRefId], history.Result!.Select(x => (string?)x["refNo"]));
    }

    [Fact]
    public async Task UnknownContract_QueryCompletesEmptyAndRepaymentAnswersTheBusError()
    {
        await using var harness = await Harness.StartAsync();

        // An unknown contract still answers code 200, with empty strings, a zero fee and empty
        // lists rather than an error.
        var info = await harness.LoanInfoAsync("LD0000000000");
        Assert.Equal(("200", "", "", 0d), (info.Code, info.Status, info.CustomerName, info.FeeAmount));
        Assert.Empty(info.PaymentSchedules);
        Assert.Empty(info.PaymentHistories);
        Assert.Null(info.Repayment);

        // Unlike the query, a payment on the same unknown contract answers the bus's not-found
        // code and message.
        var payment = await harness.PayAsync("LD0000000000", "Repayment", 1000);
        Assert.Equal(("ERR_CONTRACT_NOT_FOUND", "Không tìm thấy hợp đồng LD0000000000"), (payment.Code, payment.Message));
    }

    [Fact]
    public async Task Liquidation_IsZeroWithinFees_NetOfFeesAndBalanceForOneLoan_TheBusAmountForMore()
    {
        await using var harness = await Harness.StartAsync();

        // The closed contract with no fee gets a liquidation amount of zero.
        Assert.Equal(0d, (await harness.LoanInfoAsync("LD2210000004")).Liquidation!.LiquidationAmount);
        // 4,100,000 less fees of 100,000 less the 4200 balance of 1,005,000.
        Assert.Equal(2995000d, (await harness.LoanInfoAsync("LD2303000003")).Liquidation!.LiquidationAmount);
        // This customer has more than one loan, so the bus's figure is used without subtracting
        // fees or balance.
        Assert.Equal(8520000d, (await harness.LoanInfoAsync("LD2302000002")).Liquidation!.LiquidationAmount);
    }

    [Fact]
    public async Task OutsNextPeriod_IsTheMonthUnlessTheBalanceExceedsThePastDue()
    {
        await using var harness = await Harness.StartAsync();

        // Balance 0, not above the past-due 820,000: the full month.
        Assert.Equal(820000d, (await harness.LoanInfoAsync("LD2302000002")).OutsNextPeriodAmount);
        // 1,015,000 less 1,005,000 leaves 10,000, within the fee of 15,000.
        Assert.Equal(0d, (await harness.LoanInfoAsync("LD2303000003")).OutsNextPeriodAmount);
        // No fee, and the balance of 300,000 covers the month of 250,000.
        Assert.Equal(0d, (await harness.LoanInfoAsync("LD2210000004")).OutsNextPeriodAmount);
    }

    [Fact]
    public async Task EsbClients_MapA4xxToCaughtAndA5xxToUncaughtWithTheBusCode()
    {
        // The stub's request delegate reads status on every call, so setting it before each call
        // chooses the next answer's HTTP status.
        var status = 0;
        // Port 0 has the OS pick a free port; bus.Urls holds the bound address once StartAsync has
        // run.
        await using var bus = WebApplication.Create(["--urls=http://127.0.0.1:0"]);
        bus.Run(x =>
        {
            x.Response.StatusCode = status;
            // The body carries the status in returnCode, so each exception's Code shows which
            // answer produced it.
            return x.Response.WriteAsync($$$"""{"Result":{"returnCode":"E{{{status}}}","returnMes":"down"}}""");
        });
        await bus.StartAsync();
        await using var harness = await Harness.StartAsync(busUrl: bus.Urls.First());
        var services = harness.Services;
        Func<Task>[] calls =
        [
            () => services.GetRequiredService<EsbDebtCollectionHttpClient>().ExecuteAsync("C"),
            () => services.GetRequiredService<EsbDebtCollectionV1HttpClient>().ExecuteAsync("C"),
            () => services.GetRequiredService<EsbDebtPaymentHttpClient>().ExecuteAsync(new EsbDebtPaymentRequest("VNPAY", "C", "T", 1)),
            () => services.GetRequiredService<EsbLoanHttpClient>().ExecuteAsync("C"),
            () => services.GetRequiredService<EsbPaymentHistoryHttpClient>().ExecuteAsync("C"),
            () => services.GetRequiredService<EsbPaymentScheduleHttpClient>().ExecuteAsync("C"),
            () => services.GetRequiredService<GetEarlyRepaymentHttpClient>().ExecuteAsync(new GetEarlyRepaymentInfoRequest("C", "")),
            () => services.GetRequiredService<SetEarlyRepaymentHttpClient>().ExecuteAsync(new SetEarlyRepaymentInfoRequest("C", ""))
        ];

        // Every client gets both answers in turn, so one client that maps errors differently fails
        // this test.
        foreach (var call in calls)
        {
            status = 404;
            // A 404 must surface as CaughtException and a 503 as UncaughtException, both carrying
            // the bus's returnCode and returnMes.
            Assert.Equal(("E404", "down"), await Assert.ThrowsAsync<CaughtException>(call) is var caught ? (caught.Code, caught.Message) : default);
            status = 503;
            Assert.Equal(("E503", "down"), await Assert.ThrowsAsync<UncaughtException>(call) is var uncaught ? (uncaught.Code, uncaught.Message) : default);
        }
    }

    /// <summary>
    /// Only Variables varies between uses; the key, job type and retry count are fixed because
    /// ToModel reads just the variables.
    /// </summary>
    private record UnreadableJob(string Variables) : IJob
    {
        public long Key => 1;
        public string Type => "OAPI_Q_LOAN_LIST";
        public int Retries => 3;
    }

    [Fact]
    public void ToModel_GivesADefaultModelForUnreadableVariables()
    {
        // Unparsable text and the JSON literal null both give a default ContractVariable whose
        // ContractNumber is empty, instead of an exception or a null model.
        Assert.Equal("", new UnreadableJob("not json").ToModel<ContractVariable>().ContractNumber);
        Assert.Equal("", new UnreadableJob("null").ToModel<ContractVariable>().ContractNumber);
    }
}
