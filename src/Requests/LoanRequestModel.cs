/*
 * Loan request that turns itself into a LoanModel, converting the optional payment date into text.
 */
namespace DorleTor.Payment.Requests;

public class LoanRequestModel : BaseRequestModel
{
    public DateTime? PaymentDate { get; set; }
    public string CitizenId { get; set; } = string.Empty;

    /// <summary>
    /// A null PaymentDate gives an empty T24Date, never null. A set date is written as four-digit
    /// year, month and day, with zero-padded month and day.
    /// </summary>
    public LoanModel Create()
        => new()
        {
            RequestId = RequestId,
            ContractNumber = ContractNumber,
            CitizenId = CitizenId,
            T24Date = PaymentDate?.ToString("yyyy-MM-dd") ?? string.Empty
        };
}
