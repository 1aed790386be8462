// Stand-in for the maker's framework (Brostech): the exceptions the service-bus clients throw.
namespace Brostech.Exceptions;

/// <summary>An error the bus answered on purpose (a 4xx), with its code.</summary>
public class CaughtException(string code, string? message) : Exception(message)
{
    public string Code { get; } = code;
}

/// <summary>A fault of the bus itself (a 5xx), with its code.</summary>
public class UncaughtException(string code, string? message) : Exception(message)
{
    public string Code { get; } = code;
}
