/*
 * Sends HTTP requests for the app's services over one shared HttpClient, adding the stored access
 * token as a bearer header and any body as JSON. Each call returns the status code and the raw
 * response text in a RequestResult, whose GetContent turns that text into a typed object. A
 * non-success status is raised as an HttpRequestException instead of being returned.
 */
using Branevel.Mobile.Services.Settings;
using Newtonsoft.Json;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace Branevel.Mobile.Services.RequestProvider;

public interface IRequestProvider
{
    Task<RequestResult> SendAsync(string url, HttpMethod method, object body = null);
}

public class RequestResult
{
    public HttpStatusCode StatusCode { get; set; }
    public string Content { get; set; }

    /// <summary>
    /// The JSON content as a T; an empty answer (204) gives default.
    /// </summary>
    public T GetContent<T>()
    {
        return string.IsNullOrWhiteSpace(Content) ? default : JsonConvert.DeserializeObject<T>(Content);
    }
}

public class RequestProvider : IRequestProvider
{
    /// <summary>
    /// Static, so every RequestProvider instance reuses one client and its pooled connections.
    /// </summary>
    private static readonly HttpClient _httpClient = new HttpClient();
    private readonly IStoreUserData _storeUserData;

    public RequestProvider(IStoreUserData storeUserData)
    {
        _storeUserData = storeUserData;
    }

    /// <summary>
    /// Sends the body as JSON, with the stored token as bearer; an answer that is not a success throws.
    /// </summary>
    public async Task<RequestResult> SendAsync(string url, HttpMethod method, object body = null)
    {
        using var request = new HttpRequestMessage(method, url);
        // The token is read from preferences on every call, so a token set at sign-in or removed
        // at sign-out applies to the very next request.
        if (!string.IsNullOrWhiteSpace(_storeUserData.Token))
        {
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", _storeUserData.Token);
        }
        if (body != null)
        {
            request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
        }

        using var response = await _httpClient.SendAsync(request);
        var content = await response.Content.ReadAsStringAsync();
        // The body is read before this check so that it can go into the exception: for a 404 the
        // message holds the method, the URL, 404 and the server's text, and the exception carries
        // the status code.
        if (!response.IsSuccessStatusCode)
        {
            throw new HttpRequestException($"{method} {url}: {(int)response.StatusCode} {content}", null, response.StatusCode);
        }
        return new RequestResult { StatusCode = response.StatusCode, Content = content };
    }
}
