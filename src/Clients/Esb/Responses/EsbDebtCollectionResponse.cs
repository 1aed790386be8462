/*
 * Flat model of a debt collection query. It has no JsonProperty attributes, so Newtonsoft binds
 * each JSON key to the property with the same name, ignoring case. Every amount, date and status
 * is held as a string, so a missing key leaves null rather than zero.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorleTor.Payment.Clients.Esb.Responses;

public class EsbDebtCollectionResponse
{
    public string InterestRate { get; set; }
    public string CreditAccount { get; set; }
    public string NextRepayAmt { get; set; }
    public string ContractNo { get; set; }
    public string ContractType { get; set; }
    public string IdentityCard { get; set; }
    public string PdAmt { get; set; }
    public string FeeAmt { get; set; }
    public string SubProduct { get; set; }
    public string CustomerType { get; set; }
    public string TotalAmt { get; set; }
    public string AcctBalance4200 { get; set; }
    public string TotalAmtNo42Fee { get; set; }
    public string MaturityDate { get; set; }
    public string StatusPaid { get; set; }
    public string NextRepayDate { get; set; }
    public string AcctBalance4300 { get; set; }
    public string TotalAmtNo42 { get; set; }
    public string Fullname { get; set; }
    public string TotalAmtNoFee { get; set; }
    public string RefundAmt { get; set; }
}
