/*
 * Payment request body plus its nested repayment and bill types. Create turns the request into the
 * process variable that drives the payment flow.
 */
using DorleTor.Payment.Models.Variables;

namespace DorleTor.Payment.Requests;

public class PaymentRequestModel : BaseRequestModel
{
    public string Reference1 { get; set; } = string.Empty;
    public string Reference2 { get; set; } = string.Empty;
    public string PaymentType { get; set; } = string.Empty;
    public DateTime? PaymentDate { get; set; }
    public List<BillInfo> BillList { get; set; } = new();
    public RepaymentRequest Repayment { get; set; } = new();
    public string PaymentChannelCode { get; set; } = string.Empty;

    /// <summary>
    /// Only the channel, contract, request id, type, date and Repayment are carried over. Repayment
    /// is the same object, not a copy, so later changes to one show in the other.
    /// </summary>
    public PaymentProcessVariable Create()
        => new PaymentProcessVariable
        {
            PaymentChannelCode = PaymentChannelCode,
            ContractNumber = ContractNumber,
            RequestId = RequestId,
            PaymentType = PaymentType,
            PaymentDate = PaymentDate?.ToString("yyyy-MM-dd") ?? string.Empty,
            Repayment = Repayment
        };
}

/// <summary>
/// Amount and transaction details of a single repayment, checked by RepaymentRequestValidator.
/// </summary>
public class RepaymentRequest
{
    public double? TotalAmount { get; set; }
    public string TransactionID { get; set; } = string.Empty;
    public string TransactionTimestamp { get; set; } = string.Empty;
}

/// <summary>
/// One bill line with its id and amount.
/// </summary>
public class BillInfo
{
    public string BillId { get; set; } = string.Empty;
    public double Amount { get; set; }
}
