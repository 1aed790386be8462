/*
 * Carries the fields used for a loan lookup, as built by LoanRequestModel.Create.
 */
namespace DorleTor.Payment.Requests;

public class LoanModel
{
    public string? T24Date { get; set; }
    public string RequestId { get; set; } = string.Empty;
    public string ContractNumber { get; set; } = string.Empty;
    public string CitizenId { get; set; } = string.Empty;
}
