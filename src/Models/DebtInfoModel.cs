using DorleTor.Payment.Models.Variables;

namespace DorleTor.Payment.Models;

/// <summary>
/// Thông tin nợ
/// </summary>
public class DebtInfoModel
{
    /// <summary>
    /// Mã trạng thái (200: Thành công, ...)
    /// </summary>
    public string Code { get; set; } = string.Empty;
    /// <summary>
    /// Số hợp đồng
    /// </summary>
    public string ContractNumber { get; set; } = string.Empty;
    /// <summary>
    /// Phí
    /// </summary>
    public double FeeAmount { get; set; }
    /// <summary>
    /// Thời điểm lấy thông tin
    /// </summary>
    public DateOnly QueryDate { get; set; }
    /// <summary>
    /// Tên khách hàng
    /// </summary>
    public string CustomerName { get; set; } = string.Empty;
    /// <summary>
    /// Số điện thoại khách hàng
    /// </summary>
    public string MobilePhone { get; set; } = string.Empty;
    /// <summary>
    /// Thông tin liquidation
    /// </summary>
    public EarlyRepaymentVariable? Liquidation { get; set; }
    /// <summary>
    /// Thông tin repayment (thu nợ)
    /// </summary>
    public DebCollectionInfoModel? Repayment { get; set; }
}
