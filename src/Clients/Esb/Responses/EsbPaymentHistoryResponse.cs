/*
 * Wraps a payment history response whose Result is left as a raw JToken, so an object or an array
 * deserializes without error.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorleTor.Payment.Clients.Esb.Responses;

public class EsbPaymentHistoryResponse
{
    [JsonProperty("Result")]
    public JToken Result { get; set; }

}

/// <summary>
/// This is a flat record of string fields for one payment history entry. The lowercase refNo binds
/// by name like the others.
/// </summary>
public class PaymentHistoryResultReponse
{
    public string RemainingDebtBalance { get; set; }
    public string refNo { get; set; }
    public string CustomerId { get; set; }
    public string ContractNumber { get; set; }
    public string TransactionDate { get; set; }
    public string PaymentAmount { get; set; }
    public string CustomerName { get; set; }
    public string BeginningDebtBalance { get; set; }
    public string PaymentChannel { get; set; }
}
