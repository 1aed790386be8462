/*
 * Request body that sets the early repayment schedule for a contract on a liquidation date, with
 * FeeOption fixed to YES.
 */
using System;
using Newtonsoft.Json;

namespace DorleTor.Payment.Clients.Esb.Requests;

public class SetEarlyRepaymentInfoRequest
{
    public SetEarlyRepaymentInfoRequest(string contractNumber,string liquidationDate)
    {
        ContractNumber = contractNumber;
        // When liquidationDate is null or empty, the server's local current date in yyyy-MM-dd
        // format is used. Otherwise the caller's string goes through as RepaymentDate.
        RepaymentDate = string.IsNullOrEmpty(liquidationDate)?DateTime.Now.ToString("yyyy-MM-dd"):liquidationDate;
        FeeOption = "YES";
       
    }
    [JsonProperty("ContractNumber")]
    public string ContractNumber { get; set; }
    [JsonProperty("RepaymentDate")]
    public string RepaymentDate { get; set; }
    [JsonProperty("FeeOption")]
    public string FeeOption { get; set; }
}
