/*
 * Builds the JSON body for a debt payment, which is wrapped under a DebtPaymentRequest key. The
 * constructor fills the contract number, channel code, transaction id as PartnerRefId, and the
 * amount as a string.
 */
using System.Globalization;
using Newtonsoft.Json;

namespace DorleTor.Payment.Clients.Esb.Requests;

public class EsbDebtPaymentRequest
{
    [JsonProperty("DebtPaymentRequest")]
    public DebtPaymentRequest DebtPaymentRequest { get; set; } = new();

    public EsbDebtPaymentRequest(string paymentChannelCode, string contractNumber, string transactionId, double paymentAmount)
    {
        DebtPaymentRequest = new()
        {
            PaymentChannelCode = paymentChannelCode,
            ContractNumber = contractNumber,
            PartnerRefId = transactionId,
            PaymentAmount = paymentAmount.ToString(CultureInfo.InvariantCulture)
        };
    }

}

public class DebtPaymentRequest
{
    public string ContractNumber { get; set; } = string.Empty;
    /// <summary>
    /// Type defaults to ContractNumber, and the constructor never changes it. CodePlace and Fee
    /// stay null unless set afterwards.
    /// </summary>
    public string Type { get; set; } = "ContractNumber";
    public string PaymentAmount { get; set; } = string.Empty;
    public string PaymentChannelCode { get; set; }
    public string PartnerRefId { get; set; } = string.Empty;
    public string CodePlace { get; set; }
    public double? Fee { get; set; }
}
