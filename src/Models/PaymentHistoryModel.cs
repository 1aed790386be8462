/*
 * Data holder for one period of payment history: its number, date and amounts.
 */
namespace DorleTor.Payment.Models;

public class PaymentHistoryModel
{
    public int Period { get; set; }
    public DateOnly? PeriodDate { get; set; }
    public double? RepaidAmount { get; set; }
    public double? OutsAmount { get; set; }
    public double? PeriodAmount { get; set; }
}
