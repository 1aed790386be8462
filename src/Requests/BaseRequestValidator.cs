/*
 * Sets the base rules that every request validator inherits: RequestId must be present and at most
 * 100 characters long, and ContractNumber must be present.
 */
using FluentValidation;

namespace DorleTor.Payment.Requests;

public abstract class BaseRequestValidator<T> : AbstractValidator<T> where T : BaseRequestModel
{
    protected BaseRequestValidator()
    {
        RuleFor(x => x.RequestId)
            .NotEmpty().WithMessage("Thiếu thông tin RequestId")
            .NotNull().WithMessage("Thiếu thông tin RequestId")
            .MaximumLength(100).WithMessage("Độ dài RequestId tối đa 100 ký tự");

        // Unlike RequestId, ContractNumber has no maximum length.
        RuleFor(x => x.ContractNumber)
            .NotEmpty().WithMessage("Thiếu thông tin contractNumber")
            .NotNull().WithMessage("Thiếu thông tin contractNumber");
    }
}
