using DorleTor.Payment.Clients.Esb.Responses;

namespace DorleTor.Payment.Models;

/// <summary>
/// Wraps the core banking schedule response with the query date and contract number.
/// </summary>
public class PaymentScheduleInfoModel
{
    /// <summary>
    /// Mã trạng thái (200: Thành công, ...)
    /// </summary>
    public string Code { get; set; } = string.Empty;
    /// <summary>
    /// Thời điểm lấy thông tin
    /// </summary>
    public DateOnly Date { get; set; }
    /// <summary>
    /// Trạng thái khoản vay
    /// </summary>
    public string Status { get; set; } = string.Empty;
    /// <summary>
    /// Số hợp đồng
    /// </summary>
    public string ContractNumber { get; set; } = string.Empty;
    /// <summary>
    /// Thông tin lịch
    /// </summary>
    public EsbPaymentScheduleResponse Schedule { get; set; } = new();
}
