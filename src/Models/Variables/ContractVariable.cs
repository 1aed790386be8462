namespace DorleTor.Payment.Models.Variables;

public class ContractVariable
{
    /// <summary>
    /// Số hợp đồng
    /// </summary>
    public string ContractNumber { get; set; } = string.Empty;
    /// <summary>
    /// Số CMND của khách hàng
    /// </summary>
    public string CitizenId { get; set; } = string.Empty;
    /// <summary>
    /// Kept as a raw string, not parsed into a date here.
    /// </summary>
    public string? T24Date { get; set; }
}
