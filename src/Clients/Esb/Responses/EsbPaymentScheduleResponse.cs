/*
 * Maps a payment schedule response: loan-level fields plus a schList of per-installment amounts
 * and repay dates.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DorleTor.Payment.Clients.Esb.Responses;

public class EsbPaymentScheduleResponse
{
    public string LoanInterestRate { get; set; }
    /// <summary>
    /// LoanTerm and LoanAmt are nullable, so a missing value stays null instead of becoming 0.
    /// </summary>
    public int? LoanTerm { get; set; }
    public string NationalID { get; set; }
    public string ResponseString { get; set; }
    public string LoanValueDate { get; set; }
    public string CustName { get; set; }
    public double? LoanAmt { get; set; }
    public string ContractAssignDate { get; set; }
    [JsonProperty("schList")]
    public List<EsbPaymentSchedule> SchList { get; set; } = new();

}

public class EsbPaymentSchedule
{
    /// <summary>
    /// The installment amounts are non-nullable doubles, so a key missing from an entry
    /// deserializes as 0.
    /// </summary>
    public double Iamount { get; set; }
    public double RepayAmtMonth { get; set; }
    public double Pamount { get; set; }
    [JsonProperty("totalPIAmt")]
    public double TotalPIAmt { get; set; }
    public double Fee { get; set; }
    [JsonProperty("repayDate")]
    public string RepayDate { get; set; }

}
