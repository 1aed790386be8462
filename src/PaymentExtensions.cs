/*
 * Offers two ways to register the payment module's services, from a service collection plus
 * configuration or from a web application builder, both using the same internal setup.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace DorleTor.Payment;

public static class PaymentExtensions
{
    public static void ConfigurePayment(this IServiceCollection services, IConfiguration configuration)
        => PaymentUtils.ConfigurePayment(services, configuration);

    public static void ConfigurePayment(this WebApplicationBuilder builder)
        => PaymentUtils.ConfigurePayment(builder.Services, builder.Configuration);
}
