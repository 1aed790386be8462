/*
 * Holds early repayment figures: a list of EarlyRepaymentList response entries plus charge, fees,
 * liquidation amount, remaining balance and paid amount.
 */
using DorleTor.Payment.Clients.Esb.Responses;

namespace DorleTor.Payment.Models.Variables;

public class EarlyRepaymentVariable
{
    public List<EarlyRepaymentList>? EarlyRepayments { get; set; }
    public double? ChargeAmount { get; set; }
    public double? RemunerationFees { get; set; }
    public double? LiquidationAmount { get; set; }
    public double? RemainingDebtBalance { get; set; }
    public double? PaidAmount { get; set; }
}
