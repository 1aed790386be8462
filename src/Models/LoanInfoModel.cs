using DorleTor.Payment.Models.Variables;

namespace DorleTor.Payment.Models;

/// <summary>
/// Thông tin khoản vay
/// </summary>
public class LoanInfoModel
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
    /// Trạng thái khoản vay
    /// </summary>
    public string Status { get; set; } = string.Empty;
    /// <summary>
    /// Phí
    /// </summary>
    public double? FeeAmount { get; set; }
    /// <summary>
    /// Thời điểm lấy thông tin
    /// </summary>
    public DateOnly QueryDate { get; set; }
    /// <summary>
    /// Số tiền khoản vay
    /// </summary>
    public double? LoanAmount { get; set; }
    /// <summary>
    /// Ngày thanh toán
    /// </summary>
    public int? RepaymentDate { get; set; }
    /// <summary>
    /// Thời hạn khoản vay
    /// </summary>
    public int? Tenor { get; set; }
    /// <summary>
    /// Dư nợ còn lại
    /// </summary>
    public double? RemainingDebtBalance { get; set; }
    /// <summary>
    /// Số tiền đã thanh toán
    /// </summary>
    public double? PaidAmount { get; set; }
    /// <summary>
    /// Tên khách hàng
    /// </summary>
    public string CustomerName { get; set; } = string.Empty;
    /// <summary>
    /// Số điện thoại khách hàng
    /// </summary>
    public string MobilePhone { get; set; } = string.Empty;
    /// <summary>
    /// Tiền kì tiếp theo
    /// </summary>
    public double? NextPeriodAmount { get; set; }
    /// <summary>
    /// Tiền kì tiếp theo quá hạn
    /// </summary>
    public double? OutsNextPeriodAmount { get; set; }
    /// <summary>
    /// Defaults to an empty list, so callers can enumerate without a null check.
    /// </summary>
    public List<PaymentHistoryModel> PaymentHistories { get; set; } = new();
    public List<PaymentScheduleModel> PaymentSchedules { get; set; } = new();
    /// <summary>
    /// Thông tin liquidation
    /// </summary>
    public EarlyRepaymentVariable? Liquidation { get; set; }
    /// <summary>
    /// Thông tin repayment (thu nợ)
    /// </summary>
    public DebCollectionInfoModel? Repayment { get; set; }
}
