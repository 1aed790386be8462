using DorleTor.Payment.Extensions;
using FluentValidation;

namespace DorleTor.Payment.Requests;

/// <summary>
/// Adds payment-specific rules on top of the inherited RequestId and ContractNumber checks.
/// </summary>
public class PaymentRequestModelValidator : BaseRequestValidator<PaymentRequestModel>
{
    public PaymentRequestModelValidator()
    {
        // The `is` pattern compares against two constants, so any other string, including an empty
        // one, fails.
        RuleFor(x => x.PaymentType).Must(x => x is PaymentType.Repayment or PaymentType.Liquidation)
            .WithMessage("Thông tin PaymentType không đúng");
        
        // A null Repayment fails here. The nested rules apply only when it is present.
        RuleFor(x => x.Repayment).NotNull()
            .WithMessage("Thiếu thông tin Repayment")
            .SetValidator(new RepaymentRequestValidator());
    }
}
