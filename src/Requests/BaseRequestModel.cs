/*
 * Holds the request and contract identifiers shared by the payment request models, both defaulting
 * to empty strings.
 */
namespace DorleTor.Payment.Requests;

public class BaseRequestModel
{
    public string RequestId { get; set; } = string.Empty;
    public string ContractNumber { get; set; } = string.Empty;
}
