/*
 * The assembly HostingStartup attribute lets a web host that loads this assembly's startups
 * register payment services through PaymentUtils.ConfigurePayment with the host configuration.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;

[assembly: HostingStartup(typeof(DorleTor.Payment.Hostings.PaymentHostingStartup))]

namespace DorleTor.Payment.Hostings;

internal class PaymentHostingStartup : IHostingStartup
{
    public void Configure(IWebHostBuilder builder)
    {
        builder.ConfigureServices((context, services) =>
        {
            PaymentUtils.ConfigurePayment(services, context.Configuration);
        });
    }
}
