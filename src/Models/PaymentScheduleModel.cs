/*
 * Data holder for one scheduled period: its date, number and amounts, each nullable so missing
 * fields stay unset.
 */
namespace DorleTor.Payment.Models;

public class PaymentScheduleModel
{
    public DateOnly? PeriodDate { get; set; }
    public int? Period { get; set; }
    public double? PeriodAmount { get; set; }
    public double? PrincipalAmount { get; set; }
    public double? InterestAmount { get; set; }
    public double? FeeAmount { get; set; }
    public double? TotalAmount { get; set; }
}
