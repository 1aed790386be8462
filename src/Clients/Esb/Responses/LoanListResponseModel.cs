/*
 * Describes one loan record from a loan list response. LoanListResponseModel keeps Result as a raw
 * JToken, so any JSON shape is accepted and left unparsed. LoanListResultResponse is a separate
 * flat type with mostly string fields. A few JSON keys differ from the property names and are
 * mapped with attributes. Properties without a JsonProperty attribute bind by name, ignoring case.
 * Properties with an initializer default to an empty string when their key is absent, while the
 * others stay null.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace DorleTor.Payment.Clients.Esb.Responses;

public class LoanListResponseModel
{
    
    
    [JsonProperty("Result")]
    public JToken Result { get; set; }
}

public class LoanListResultResponse
{

    /// <summary>
    /// The lowercase key mobilephone needs an explicit attribute here, so the JSON name stays fixed
    /// if the property is renamed.
    /// </summary>
    [JsonProperty("mobilephone")]
    public string MobilePhone { get; set; }
    /// <summary>
    /// EndDate, SignDate and ValueDate are non-nullable DateTime values. An absent key leaves
    /// DateTime.MinValue, and a JSON null makes Newtonsoft throw during deserialization.
    /// </summary>
    public DateTime EndDate { get; set; }
    public string PdDays { get; set; }
    public DateTime SignDate { get; set; }
    public string StatusPaid { get; set; }
    public string BdsMobilePhone { get; set; }
    public string Category2 { get; set; }
    public string CustomerAccount { get; set; } 
    public string AsmMobile { get; set; }
    public string ProductName { get; set; } = string.Empty;
    public string AvailableLimitNoIns { get; set; } = string.Empty;
    public string AsmName { get; set; }
    public string AsmMail { get; set; }
    public string PaidTerm { get; set; }
    public string RepaymentDate { get; set; }
    public string DisbursementDate { get; set; }
    public string BdsName { get; set; }
    public string Department { get; set; }
    public string Email { get; set; }
    public string RefundAmount { get; set; }
    public DateTime ValueDate { get; set; }
    public string RemainingTerm { get; set; }
    public string BdsEmail { get; set; }
    public string ChannelName { get; set; }
    public string DocumentId { get; set; }
    public string MonthlyPay { get; set; }
    public string SaleName { get; set; } = string.Empty;
    public string CustomerType { get; set; } = string.Empty;
    public string LoanPurpose { get; set; } = string.Empty;
    [JsonProperty("DisbursementType")]
    public string DisbursementType { get; set; } = string.Empty;
    /// <summary>
    /// This attribute reads the JSON key insurranceFee, spelled as shown, into InsuranceFee.
    /// </summary>
    [JsonProperty("insurranceFee")]
    public string InsuranceFee { get; set; } = string.Empty;
    public string SourceId { get; set; } = string.Empty;
    public string AppNumber { get; set; } = string.Empty;
    public string SaleMobile { get; set; } = string.Empty;
    public string ContractNumber { get; set; } = string.Empty;
    public string CustomerName { get; set; } = string.Empty;
    /// <summary>
    /// The POS key is stored in a property named Post.
    /// </summary>
    [JsonProperty("POS")]
    public string Post { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public string CaseStatus { get; set; } = string.Empty;
    public string TypeOfLoan { get; set; } = string.Empty;
    /// <summary>
    /// The JSON key total_mount_t maps here.
    /// </summary>
    [JsonProperty("total_mount_t")]
    public string TotalMountT { get; set; } = string.Empty;
    public string PastDue { get; set; } = string.Empty;
    /// <summary>
    /// The identityNumber key fills CitizenID.
    /// </summary>
    [JsonProperty("identityNumber")]
    public string CitizenID { get; set; } = string.Empty;
    public string Interest { get; set; } = string.Empty;
    public string InsuranceCompany { get; set; } = string.Empty;
    public string LDNumber { get; set; } = string.Empty;
    public string LimitUsed { get; set; } = string.Empty;
    public string BankCode { get; set; } = string.Empty;
    public string LoanAmount { get; set; } = string.Empty;
    public string LoanTenor { get; set; } = string.Empty;
    public string LimitAmount { get; set; } = string.Empty;
    public string RefundFlag { get; set; } = string.Empty;
    public string Category { get; set; } = string.Empty;
    public string HasInsurance { get; set; } = string.Empty;
    public string DownpaymentAmount { get; set; } = string.Empty;
    public string Username { get; set; } = string.Empty;
}
