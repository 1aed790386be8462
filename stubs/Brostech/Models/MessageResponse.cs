// Stand-in for the maker's framework (Brostech): the plain code-and-message response.
namespace Brostech.Models;

public class MessageResponse
{
    public string Code { get; set; } = string.Empty;
    public string Message { get; set; } = string.Empty;
}
