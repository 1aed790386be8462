namespace DorleTor.Payment.Models;

/// <summary>
/// Thông tin thu nợ
/// </summary>
public class DebCollectionInfoModel
{
    /// <summary>
    /// Phí
    /// </summary>
    public double? FeeAmount { get; set; }
    /// <summary>
    /// Tổng tiền gốc + lãi quá hạn
    /// </summary>
    public double? PastDueAmount { get; set; }
    /// <summary>
    /// Gốc quá hạn
    /// </summary>
    public double? PastDuePAmount { get; set; }
    /// <summary>
    /// Lãi quá hạn
    /// </summary>
    public double? PastDueIAmount { get; set; }
    /// <summary>
    /// Ngày tới hạn
    /// </summary>
    public DateOnly? NextPeriodDate { get; set; }
    /// <summary>
    /// Số tiền gốc + lãi tới hạn
    /// </summary>
    public double? NextPeriodAmount { get; set; }
    /// <summary>
    /// Tổng số tiền tới hạn = số tiền trong log + 4800 của số tiền tới hạn kì kế tiếp
    /// </summary>
    public double? TotalNextPeriodAmount { get; set; }
    /// <summary>
    /// Tên khách hàng
    /// </summary>
    public string? CustomerName { get; set; }
    /// <summary>
    /// Ngày đáo hạn
    /// </summary>
    public DateOnly? MaturityDate { get; set; }
    /// <summary>
    /// Số dư 4200
    /// </summary>
    public double? AccountBalance4200 { get; set; }
    /// <summary>
    /// Tổng số tiền phải trả
    /// </summary>
    public double? TotalAmount { get; set; }
}
