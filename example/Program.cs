// Example host: does the host's part and no more. It loads the module, plugs in the Zeebe
// stand-in, and calls the module's providers as the open API would, each request first checked by
// its validator.
using System.Text.Encodings.Web;
using DorleTor.Payment;
using DorleTor.Payment.Providers.Abstractions;
using DorleTor.Payment.Requests;
using FluentValidation;
using Zeebe.Client;

var builder = WebApplication.CreateBuilder(args);
builder.ConfigurePayment();
builder.Services.AddSingleton<IZeebeClient, ZeebeClient>();
builder.Services.ConfigureHttpJsonOptions(x => x.SerializerOptions.Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping);
var app = builder.Build();

app.MapPost("/loan-info", (LoanRequestModel request, IDorleTorLoanProvider provider, CancellationToken cancellation)
    => Checked(new LoanRequestValidator(), request, () => provider.GetLoanInfoAsync(request, cancellation)));
app.MapPost("/loan-info/v1", (LoanRequestModel request, IDorleTorLoanProvider provider, CancellationToken cancellation)
    => Checked(new LoanRequestValidator(), request, () => provider.GetLoanInfoV1Async(request, cancellation)));
app.MapPost("/payment", (PaymentRequestModel request, IDorleTorPaymentProvider provider, CancellationToken cancellation)
    => Checked(new PaymentRequestModelValidator(), request, () => provider.PaymentAsync(request, cancellation)));
app.Run();

static async Task<IResult> Checked<TRequest, TResponse>(IValidator<TRequest> validator, TRequest request, Func<Task<TResponse>> call)
{
    var validation = validator.Validate(request);
    return validation.IsValid
        ? Results.Ok(await call())
        : Results.BadRequest(validation.Errors.Select(x => x.ErrorMessage));
}

class LoanRequestValidator : BaseRequestValidator<LoanRequestModel>;
