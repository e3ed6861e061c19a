// A stand-in for the Janrain identity server, for running Program on this machine.
// It keeps registered users and the access tokens it issued in memory while it runs.
using System.Collections.Concurrent;
using System.Security.Cryptography;

var users = new ConcurrentDictionary<string, Dictionary<string, string>>();
var tokens = new ConcurrentDictionary<string, Dictionary<string, string>>();
var app = WebApplication.Create(args);

IResult Error(string code) => Results.Json(new { stat = "error", error = code });

IResult Token(Dictionary<string, string> user)
{
    var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
    // Tokens here never expire and are lost when this process stops, unlike Janrain, whose access
    // tokens expire.
    tokens[token] = user;
    return Results.Json(new { stat = "ok", access_token = token });
}

app.MapPost("/oauth/register_native_traditional", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var user = form.ToDictionary(field => field.Key, field => field.Value.ToString());
    if (string.IsNullOrEmpty(form["emailAddress"]) || string.IsNullOrEmpty(form["newPassword"]))
        return Error("missing_argument");
    return users.TryAdd(user["emailAddress"], user) ? Token(user) : Error("email_address_in_use");
});

app.MapPost("/oauth/auth_native_traditional", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    return users.TryGetValue(form["signInEmailAddress"].ToString(), out var user)
        && user["newPassword"] == form["currentPassword"] ? Token(user) : Error("invalid_credentials");
});

app.MapPost("/entity", async (HttpRequest request) =>
{
    var token = (await request.ReadFormAsync())["access_token"].ToString();
    if (token == "")
        return Error("missing_argument");
    if (!tokens.TryGetValue(token, out var user))
        return Error("access_token_invalid");
    var result = user.Where(field => field.Key is not ("newPassword" or "client_secret"))
        .ToDictionary(field => field.Key, field => field.Value);
    return Results.Json(new { stat = "ok", result });
});

app.Run();
