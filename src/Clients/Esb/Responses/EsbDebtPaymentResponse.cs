/*
 * Maps a debt payment response, whose DebtPaymentResult.dorleTorRefId value becomes DorleTorRefId,
 * defaulting to empty.
 */
using Newtonsoft.Json;

namespace DorleTor.Payment.Clients.Esb.Responses;

public class EsbDebtPaymentResponse
{
    [JsonProperty("DebtPaymentResult")]
    public DebtPaymentResult DebtPaymentResult { get; set; }

}

public class DebtPaymentResult
{
    [JsonProperty("dorleTorRefId")]
    public string DorleTorRefId { get; set; } = string.Empty;

}
