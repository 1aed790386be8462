namespace DorleTor.Payment.Models.Variables;

/// <summary>
/// Workflow variables gathered for a contract; the old and new debt collection results are kept
/// side by side under separate names.
/// </summary>
public class ContractInfoProcessVariable
{
    /// <summary>
    /// Thông tin danh sách khoản vay
    /// </summary>
    public LoanListVariable? Loan { get; set; }
    /// <summary>
    /// Thông tin early repayment (có thể call worker liquidation)
    /// </summary>
    public EarlyRepaymentVariable? EarlyRepayment { get; set; }
    /// <summary>
    /// Thông tin liquidation
    /// </summary>
    public EarlyRepaymentLiquidationVariable? EarlyRepaymentLiquidation { get; set; }
    /// <summary>
    /// Thông tin debt collection (mới)
    /// </summary>
    public DebtCollectionVariable? DebtCollection { get; set; }
    /// <summary>
    /// Thông tin debt collection (cũ)
    /// </summary>
    public DebtCollectionVariable? DebtCollectionV1 { get; set; }
    /// <summary>
    /// Thông tin lịch thanh toán
    /// </summary>
    public PaymentScheduleVariable? PaymentSchedule { get; set; }
}
