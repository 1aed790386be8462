namespace DorleTor.Payment.Models.Variables;
/// <summary>
/// Subset of ContractInfoProcessVariable used when only loan, early repayment and debt collection
/// data are needed.
/// </summary>
public class DebtInfoProcessVariable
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
    /// Thông tin debt collection
    /// </summary>
    public DebtCollectionVariable? DebtCollection { get; set; }
}
