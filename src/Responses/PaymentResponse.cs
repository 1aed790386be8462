/*
 * Response message extended with a DorleTorRefId, which stays empty unless it is set.
 */
using Brostech.Models;

namespace DorleTor.Payment.Responses;

public class PaymentResponse : MessageResponse
{
    public string DorleTorRefId { get; set; } = string.Empty;
}
