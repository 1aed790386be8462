/*
 * Maps the reply to setting an early repayment schedule, reading Result's ErrorStatus and
 * ErrorDesc strings; both stay null when absent.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DorleTor.Payment.Clients.Esb.Responses;

public class SetEarlyRepaymentResponseModel
{
    
    [JsonProperty("Result")]
    public SetEarlyRepaymentResultResponse Result { get; set; }
}

public class SetEarlyRepaymentResultResponse
{
    public string ErrorStatus { get; set; }
    public string ErrorDesc { get; set; }
}
