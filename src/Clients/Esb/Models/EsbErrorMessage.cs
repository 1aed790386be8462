/*
 * Maps an ESB error body, reading Result.returnCode into Code and Result.returnMes into Message.
 */
using Newtonsoft.Json;

namespace DorleTor.Payment.Clients.Esb.Models;

public class EsbErrorMessage
{
    [JsonProperty("Result")]
    public EsbErrorDetail Error { get; set; }

}

public class EsbErrorDetail
{
    [JsonProperty("returnCode")]
    public string Code { get; set; }
    [JsonProperty("returnMes")]
    public string Message { get; set; }
}
