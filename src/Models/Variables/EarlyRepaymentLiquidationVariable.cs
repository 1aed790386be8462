/*
 * Holds the same nullable early repayment figures as EarlyRepaymentVariable, for the
 * EarlyRepaymentLiquidation slot of ContractInfoProcessVariable.
 */
using DorleTor.Payment.Clients.Esb.Responses;

namespace DorleTor.Payment.Models.Variables;

public class EarlyRepaymentLiquidationVariable
{
    public List<EarlyRepaymentList>? EarlyRepayments { get; set; }
    public double? ChargeAmount { get; set; }
    public double? RemunerationFees { get; set; }
    public double? LiquidationAmount { get; set; }
    public double? RemainingDebtBalance { get; set; }
    public double? PaidAmount { get; set; }
}
