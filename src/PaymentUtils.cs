/*
 * Registers the payment module with dependency injection: the HTTP clients, the loan and payment
 * providers, and the Zeebe job workers. The clients and providers are singletons, so one instance
 * of each is shared for the application's lifetime.
 */
using Brostech.Zeebe.Workers;
using DorleTor.Payment.BackgroudServices;
using DorleTor.Payment.Clients.Esb;
using DorleTor.Payment.Providers;
using DorleTor.Payment.Providers.Abstractions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace DorleTor.Payment;

internal static class PaymentUtils
{
    internal static void ConfigurePayment(
        IServiceCollection services,
        IConfiguration configuration)
    {
        #region Http Client
        // The clients are registered by their concrete class with no interface, so anything that
        // needs one must ask for that exact class type.
        services.AddSingleton<EsbDebtCollectionHttpClient>();
        services.AddSingleton<EsbDebtCollectionV1HttpClient>();
        services.AddSingleton<EsbDebtPaymentHttpClient>();
        services.AddSingleton<EsbLoanHttpClient>();
        services.AddSingleton<EsbPaymentHistoryHttpClient>();
        services.AddSingleton<EsbPaymentScheduleHttpClient>();
        services.AddSingleton<GetEarlyRepaymentHttpClient>();
        services.AddSingleton<SetEarlyRepaymentHttpClient>();
        #endregion

        #region Loan Providers
        // Providers are resolved through their interfaces. Because they are singletons, they and
        // anything they hold must not depend on scoped services.
        services.AddSingleton<IDorleTorLoanProvider, DorleTorLoanProvider>();
        #endregion

        #region Payment Providers
        services.AddSingleton<IDorleTorPaymentProvider, DorleTorPaymentProvider>();
        #endregion

        #region Zeebe Workers
        // Each worker is handed the jobs of the task type in its ZeebeTask attribute.
        services.AddZeebeWorker<LoanListWorker>();
        // Each worker class is registered once; this list decides which task types the service
        // will take.
        services.AddZeebeWorker<DebtCollectionWorker>();
        services.AddZeebeWorker<DebtCollectionV1Worker>();
        services.AddZeebeWorker<EarlyRepaymentWorker>();
        services.AddZeebeWorker<EarlyRepaymentLiquidationWorker>();
        services.AddZeebeWorker<PaymentScheduleWorker>();
        services.AddZeebeWorker<RepaymentWorker>();
        services.AddZeebeWorker<LiquidationWorker>();
        #endregion
    }
}
