/*
 * Holds the loan amount, tenor and schedule rows that PaymentScheduleHandler.ToVariable fills. The
 * row list starts empty rather than null, and each row keeps its period date as a string.
 */
namespace DorleTor.Payment.Models.Variables;

public class PaymentScheduleVariable
{
    public double? LoanAmount { get; set; }
    public int? Tenor { get; set; }
    public List<PaymentSheduleListVariable> PaymentSchedules { get; set; } = new();
}

public class PaymentSheduleListVariable
{
    public string? PeriodDate { get; set; }
    public double? PeriodAmount { get; set; }
    public double? PrincipalAmount { get; set; }
    public double? InterestAmount { get; set; }
    public double? FeeAmount { get; set; }
    public double? TotalAmount { get; set; }
}
