/*
 * Checks the repayment block inside a payment request.
 */
using FluentValidation;

namespace DorleTor.Payment.Requests;

public class RepaymentRequestValidator : AbstractValidator<RepaymentRequest>
{
    public RepaymentRequestValidator()
    {
        // Only a missing amount is rejected; zero or negative values pass.
        RuleFor(x => x.TotalAmount).NotNull().WithMessage("Thiếu thông tin TotalAmount");

        RuleFor(x => x.TransactionID).NotEmpty().WithMessage("Thiếu thông tin TransactionID")
            .MaximumLength(50).WithMessage("Độ dài TransactionID tối đa 50 ký tự");

        // TransactionTimestamp may be empty; only its length is limited.
        RuleFor(x => x.TransactionTimestamp).MaximumLength(50)
            .WithMessage("Độ dài TransactionTimestamp tối đa 50 ký tự");
    }
}
