// Replacement for the outside library Com.Evrivo.Lib.WebUtils, which no registry serves:
// only the members this project calls.
using System.Net.Http.Json;

namespace Com.Evrivo.Lib.WebUtils;

/// <summary>Sends one HTTP request to a web service and reads its JSON answer into T.</summary>
public class WebServiceRequestSender<T>
{
    private static readonly HttpClient Client = new();

    private readonly string _url;
    private readonly HttpMethod _method;

    /// <summary>Lets the caller change the request before it is sent.</summary>
    public event Action<HttpRequestMessage>? RequestConfigurator;

    public WebServiceRequestSender(string url, HttpMethod method)
    {
        _url = url;
        _method = method;
    }

    /// <summary>Sends the request; a status other than success throws HttpRequestException.</summary>
    public async Task<T?> SendRequest()
    {
        using var request = new HttpRequestMessage(_method, _url);
        RequestConfigurator?.Invoke(request);
        using var response = await Client.SendAsync(request);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadFromJsonAsync<T>();
    }
}
