/*
 * Maps the early repayment info response, which is nested under a Result key. The result carries
 * contract-level totals as strings plus a list of per-period rows. Because the amounts arrive as
 * strings, callers must parse them with a suitable culture before doing arithmetic.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorleTor.Payment.Clients.Esb.Responses;

public class EarlyRepaymentResponseModel
{
    
    [JsonProperty("Result")]
    public EarlyRepaymentResultResponse Result { get; set; }
}

public class EarlyRepaymentResultResponse
{
    public string ErrorStatus { get; set; }
    public string LDId { get; set; }
    public string CustomerId { get; set; }    
    public string CustomerName { get; set; }
    public string Currency { get; set; }
    public string ValueDate { get; set; }
    public string MaturityDate { get; set; }
    public string Interest { get; set; }
    public string ChargeAmount { get; set; }
    public string RemunerationFees { get; set; }
    public string TotalAmountRpy { get; set; }
    /// <summary>
    /// This stays null when the JSON has no PaymentList key, so callers must check it before
    /// iterating.
    /// </summary>
    public List<EarlyRepaymentList> PaymentList { get; set; }
}
 
public class EarlyRepaymentList
{
    /// <summary>
    /// PaymentDate is kept as a raw JToken, so any JSON shape for it deserializes without error and
    /// is left unparsed here.
    /// </summary>
    public JToken PaymentDate { get; set; }
    public string OpenAmount { get; set; }
    public string PricipalAmount { get; set; }
    public string InterestAmount { get; set; }
    public string CloseAmount { get; set;}
    public string PDDays { get; set; }
    public string RepaidPr { get; set; }
    public string RepaidIn { get; set; }
    public string RepaidPe { get; set; }
    public string RepaidPs { get; set; }
    public string OutsIn { get; set; }
    public string OutsPe { get; set; }
    public string OutsPr { get; set; }
    public string OutsPs { get; set; }
}
