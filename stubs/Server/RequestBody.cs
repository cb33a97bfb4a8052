// Server stand-in (the app's backend, which can't be had here): reads request bodies the way the app sends them — JSON whatever the Content-Type says, or form fields.
using System.Text;
using System.Text.Json;
using Microsoft.AspNetCore.Http.Json;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Extensions.Options;

namespace ServerStandIn;

/// <summary>
/// The app labels JSON bodies "application/x-www-form-urlencoded" (HttpContentType.Form and
/// FORM_URL_ENCODED serialise the object as JSON), and sends real form bodies only for
/// HttpContentType.KeyValuePair, so the Content-Type header can't be trusted: the body is sniffed.
/// </summary>
public static class RequestBody
{
    public static async Task<string> ReadTextAsync(HttpRequest request)
    {
        using var reader = new StreamReader(request.Body, Encoding.UTF8);
        return await reader.ReadToEndAsync(request.HttpContext.RequestAborted);
    }

    /// <summary>Deserialises a JSON body with the server's JSON settings (case-insensitive names); null when empty or not JSON.</summary>
    public static async Task<T> ReadJsonAsync<T>(HttpRequest request)
    {
        var text = (await ReadTextAsync(request)).Trim();
        if (text.Length == 0) return default;
        var options = request.HttpContext.RequestServices.GetRequiredService<IOptions<JsonOptions>>().Value.SerializerOptions;
        try { return JsonSerializer.Deserialize<T>(text, options); }
        catch (JsonException) { return default; }
    }

    /// <summary>Name/value fields from a JSON object body or a form-urlencoded body; names match case-insensitively.</summary>
    public static async Task<Dictionary<string, string>> ReadFieldsAsync(HttpRequest request)
    {
        var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        var text = (await ReadTextAsync(request)).Trim();
        if (text.StartsWith('{'))
        {
            try
            {
                using var doc = JsonDocument.Parse(text);
                foreach (var property in doc.RootElement.EnumerateObject())
                {
                    fields[property.Name] = property.Value.ValueKind switch
                    {
                        JsonValueKind.String => property.Value.GetString(),
                        JsonValueKind.Null => null,
                        _ => property.Value.GetRawText(),
                    };
                }
            }
            catch (JsonException) { }
            return fields;
        }
        foreach (var pair in QueryHelpers.ParseQuery(text))
            fields[pair.Key] = pair.Value.ToString();
        return fields;
    }
}
