namespace DorleTor.Payment.Models.Variables;

/// <summary>
/// Summary of a customer's loans; TotalLoan is zero when the count is unknown.
/// </summary>
public class LoanListVariable
{
    /// <summary>
    /// Trạng thái khoản vay
    /// </summary>
    public string? Status { get; set; }
    /// <summary>
    /// Tổng số khoản vay
    /// </summary>
    public int TotalLoan { get; set; }
    /// <summary>
    /// Số điện thoại khách hàng
    /// </summary>
    public string? MobilePhone { get; set; }
}
