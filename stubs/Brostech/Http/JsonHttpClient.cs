// Stand-in for the maker's framework (Brostech): the JSON HTTP client base of the service-bus
// clients. The base URL is the setting HttpClients:{name}:BaseUrl, joined with the client's path.
using System.Net.Http.Headers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;

namespace Brostech.Http;

public abstract class JsonHttpClient<TRequest, TResponse>
{
    private static readonly HttpClient Http = new();
    private readonly IConfiguration _configuration;
    private readonly string _name;
    private readonly string _path;

    protected JsonHttpClient(IServiceProvider provider, string name, string path)
    {
        _configuration = provider.GetRequiredService<IConfiguration>();
        _name = name;
        _path = path;
    }

    /// <summary>
    /// Sends the request and reads a 2xx body into TResponse; a 5xx goes to
    /// ThrowInternalServerError, any other failure status to ThrowCaughtError.
    /// </summary>
    public async Task<TResponse> ExecuteAsync(TRequest request)
    {
        var baseUrl = _configuration[$"HttpClients:{_name}:BaseUrl"]
            ?? throw new InvalidOperationException($"HttpClients:{_name}:BaseUrl is not set");
        using var message = await CreateRequestMessage(new Uri(baseUrl).AppendUri(_path), request);
        await PrepareHeaders(message.Headers);
        using var response = await Http.SendAsync(message);
        if ((int)response.StatusCode >= 500)
            await ThrowInternalServerError(response);
        else if (!response.IsSuccessStatusCode)
            await ThrowCaughtError(response);
        return JsonConvert.DeserializeObject<TResponse>(await response.Content.ReadAsStringAsync())!;
    }

    protected virtual Task PrepareHeaders(HttpHeaders headers)
    {
        headers.TryAddWithoutValidation("Accept", "application/json");
        return Task.CompletedTask;
    }

    protected abstract Task<HttpRequestMessage> CreateRequestMessage(Uri url, TRequest request);

    protected abstract Task ThrowCaughtError(HttpResponseMessage response, CancellationToken cancellation = default);

    protected abstract Task ThrowInternalServerError(HttpResponseMessage response, CancellationToken cancellation = default);
}

public static class UriExtensions
{
    /// <summary>
    /// Joins a relative path (which may carry a query string) to the URL with one slash.
    /// </summary>
    public static Uri AppendUri(this Uri url, string path)
        => string.IsNullOrEmpty(path) ? url : new Uri(url.ToString().TrimEnd('/') + "/" + path.TrimStart('/'));
}
