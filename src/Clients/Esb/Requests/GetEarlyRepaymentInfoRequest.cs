/*
 * Request body for reading early repayment info for a contract on a given date, with FeeOption
 * always set to YES by the constructor.
 */
using System;
using Newtonsoft.Json;

namespace DorleTor.Payment.Clients.Esb.Requests;

public class GetEarlyRepaymentInfoRequest
{
    public GetEarlyRepaymentInfoRequest(string contractNumber,string repaymentDate)
    {
        ContractNumber = contractNumber;
        // A null or empty date is replaced by the server's local current date, formatted
        // yyyy-MM-dd. Any other string is sent unchanged and unvalidated.
        RepaymentDate = string.IsNullOrEmpty(repaymentDate)?DateTime.Now.ToString("yyyy-MM-dd"):repaymentDate;
        FeeOption = "YES";
       
    }
    [JsonProperty("ContractNumber")]
    public string ContractNumber { get; set; }
    [JsonProperty("RepaymentDate")]
    public string RepaymentDate { get; set; }
    [JsonProperty("FeeOption")]
    public string FeeOption { get; set; }
}
