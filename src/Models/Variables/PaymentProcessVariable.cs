using DorleTor.Payment.Requests;
using Newtonsoft.Json;

namespace DorleTor.Payment.Models.Variables;

/// <summary>
/// The payment workflow's variables, serialized in both directions by PaymentAsync, so property
/// names form the contract with the process.
/// </summary>
public class PaymentProcessVariable
{
    public string RequestId { get; set; } = string.Empty;
    /// <summary>
    /// Số hợp đồng
    /// </summary>
    public string ContractNumber { get; set; } = string.Empty;
    public string PaymentType { get; set; } = string.Empty;
    public string PaymentChannelCode { get; set; } = string.Empty;
    /// <summary>
    /// Thông tin thanh toán
    /// </summary>
    public RepaymentRequest Repayment { get; set; } = new();
    /// <summary>
    /// Mã tham chiếu
    /// </summary>
    public string DorleTorRefId { get; set; } = string.Empty;
    /// <summary>
    /// Trạng thái
    /// </summary>
    [JsonProperty("repayment_status")]
    public string RepaymentStatus { get; set; } = string.Empty;
    /// <summary>
    /// Passed as text to the early settlement call; not parsed here.
    /// </summary>
    public string? PaymentDate { get; set; }
    
    public string? ErrorCode { get; set; }

    public string? ErrorMessage { get; set; }
}
