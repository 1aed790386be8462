using DorleTor.Payment;
using DorleTor.Payment.Models;
using DorleTor.Payment.Providers.Abstractions;
using DorleTor.Payment.Requests;
using DorleTor.Payment.Responses;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Zeebe.Client;

namespace DorleTor.Payment.Tests;

/// <summary>
/// The service bus stand-in on a free port, and a host joined as the example joins the module:
/// ConfigurePayment (or the hosting startup), the Zeebe stand-in, the example's appsettings.json.
/// </summary>
sealed class Harness : IAsyncDisposable
{
    private readonly WebApplication _bus;
    private readonly WebApplication _host;

    private Harness(WebApplication bus, WebApplication host)
    {
        _bus = bus;
        _host = host;
    }

    public IServiceProvider Services => _host.Services;

    public static async Task<Harness> StartAsync(bool hostingStartup = false, string? busUrl = null)
    {
        // Port 0 gets a free port, and the bus is started first so that bus.Urls holds the address
        // it bound before the host is configured with it.
        var bus = EsbApp.Create(["--urls=http://127.0.0.1:0"]);
        await bus.StartAsync();
        var builder = WebApplication.CreateBuilder(hostingStartup
            ? ["--urls=http://127.0.0.1:0", "--hostingStartupAssemblies=DorleTor.Payment"]
            : ["--urls=http://127.0.0.1:0"]);
        builder.Configuration.AddJsonFile(Path.Combine(AppContext.BaseDirectory, "example.appsettings.json"));
        // This is set after the JSON file, so it wins over any base URL there, and busUrl lets a
        // test point the client somewhere else.
        builder.Configuration["HttpClients:payment:BaseUrl"] = busUrl ?? bus.Urls.First();
        // With hostingStartup the module is added by the startup assembly named in the arguments,
        // so only one of the two paths runs.
        if (!hostingStartup) builder.ConfigurePayment();
        builder.Services.AddSingleton<IZeebeClient, ZeebeClient>();
        var host = builder.Build();
        await host.StartAsync();
        return new Harness(bus, host);
    }

    public Task<LoanInfoModel> LoanInfoAsync(string contractNumber)
        => Services.GetRequiredService<IDorleTorLoanProvider>().GetLoanInfoAsync(Request(contractNumber), default);

    public Task<LoanInfoModel> LoanInfoV1Async(string contractNumber)
        => Services.GetRequiredService<IDorleTorLoanProvider>().GetLoanInfoV1Async(Request(contractNumber), default);

    /// <summary>
    /// Request id, channel and transaction id are fixed, and the amount goes to
    /// Repayment.TotalAmount.
    /// </summary>
    public Task<PaymentResponse> PayAsync(string contractNumber, string paymentType, double amount = 0)
        => Services.GetRequiredService<IDorleTorPaymentProvider>().PaymentAsync(new PaymentRequestModel
        {
            RequestId = "test",
            ContractNumber = contractNumber,
            PaymentType = paymentType,
            PaymentChannelCode = "VNPAY",
            Repayment = new RepaymentRequest { TotalAmount = amount, TransactionID = "TX-TEST" }
        }, default);

    private static LoanRequestModel Request(string contractNumber) => new() { RequestId = "test", ContractNumber = contractNumber };

    public async ValueTask DisposeAsync()
    {
        await _host.StopAsync();
        await _host.DisposeAsync();
        await _bus.StopAsync();
        await _bus.DisposeAsync();
    }
}
