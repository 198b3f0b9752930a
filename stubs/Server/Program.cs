// Stand-in for the ElsaNor app's back end, run on loopback: the API-Platform JSON-LD API (at the root), the website
// (/site: auto-login and plain pages), the launch-ad host (/launch-ad) and the store lookup host (/store).
// Listens on http://127.0.0.1:5180 unless --urls or ASPNETCORE_URLS says otherwise. Data comes from Data/*.json;
// accounts and all that a signed-in user changes are kept in memory.
using System.Globalization;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Server;
using static Server.Store;

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
{
    builder.WebHost.UseUrls("http://127.0.0.1:5180");
}
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();
var store = new Store(Path.Combine(AppContext.BaseDirectory, "Data"));
var jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==");

#region Helpers
IResult Json(HttpContext c, JsonNode? node, int status = 200) =>
    Results.Text((node?.ToJsonString(jsonOptions) ?? "null").Replace("{base}", $"{c.Request.Scheme}://{c.Request.Host}"),
        "application/ld+json; charset=utf-8", null, status);

JsonObject Error(params (string Path, string Message)[] violations) => new JsonObject
{
    ["@context"] = "/contexts/ConstraintViolationList",
    ["@type"] = "ConstraintViolationList",
    ["hydra:title"] = "An error occurred",
    ["hydra:description"] = string.Join("\n", violations.Select(v => $"{v.Path}: {v.Message}")),
    ["success"] = false,
    ["message"] = violations.FirstOrDefault().Message,
    ["violations"] = A(violations.Select(v => (JsonNode)new JsonObject { ["propertyPath"] = v.Path, ["message"] = v.Message }))
};

IResult Fail(HttpContext c, int status, string path, string message) => Json(c, Error((path, message)), status);
// API Platform also puts an "@context" of "/contexts/Error" in this body; this one has only the
// type, title and description.
IResult NotFound(HttpContext c) => Json(c, new JsonObject { ["@type"] = "hydra:Error", ["hydra:title"] = "An error occurred", ["hydra:description"] = "Not Found" }, 404);
IResult Done(HttpContext c, string message, int status = 200) => Json(c, new JsonObject { ["success"] = true, ["message"] = message }, status);
IResult Locked(Func<IResult> work)
{
    lock (store.Lock)
    {
        return work();
    }
}

string? Q(HttpContext c, string key) => c.Request.Query.TryGetValue(key, out var v) ? v.ToString() : null;
double? Num(HttpContext c, string key) => double.TryParse(Q(c, key), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : null;
int Int(HttpContext c, string key, int fallback) => int.TryParse(Q(c, key), out var i) && i > 0 ? i : fallback;

// Accepts "k[]=1&k[]=2", "k=1,2" and the URL-encoded forms alike (Kestrel decodes keys and values).
long[] Ids(HttpContext c, string key) => c.Request.Query.Where(x => x.Key == key || x.Key == key + "[]")
    .SelectMany(x => x.Value).SelectMany(v => (v ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
    .Select(s => long.TryParse(s.Trim(), out var l) ? l : -1).Where(l => l >= 0).ToArray();

DateTime? Day(string? s)
{
    if (string.IsNullOrWhiteSpace(s))
    {
        return null;
    }
    if (DateTime.TryParseExact(s, new[] { "yyyyMMdd", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)
        || DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out d))
    {
        return d.Date;
    }
    return null;
}

Avail Stay(HttpContext c)
{
    var rooms = Int(c, "rooms", 1);
    return new Avail(Day(Q(c, "date_debut")), Day(Q(c, "date_fin")), rooms, Int(c, "persons", rooms));
}

JsonObject? Account(HttpContext c) => store.ByToken(c.Request.Headers["X-ApiToken"].ToString());
JsonObject Me(HttpContext c) => Account(c)!;

async Task<JsonObject> Body(HttpContext c)
{
    try
    {
        return (await JsonNode.ParseAsync(c.Request.Body))?.AsObject() ?? new JsonObject();
    }
    catch (JsonException)
    {
        return new JsonObject();
    }
}

// Sorts on every order[path]=asc|desc of the query, numbers as numbers, the rest as text.
var byValue = Comparer<JsonNode?>.Create((x, y) =>
    x?.GetValueKind() == JsonValueKind.Number && y?.GetValueKind() == JsonValueKind.Number
        ? D(x).CompareTo(D(y)) : string.Compare(S(x), S(y), StringComparison.OrdinalIgnoreCase));

IEnumerable<JsonNode> Sort(HttpContext c, IEnumerable<JsonNode> items)
{
    foreach (var (key, value) in c.Request.Query.Where(x => x.Key.StartsWith("order[") && x.Key.EndsWith("]")))
    {
        var path = key[6..^1].Split('.');
        JsonNode? Get(JsonNode n) => path.Aggregate((JsonNode?)n, (node, p) => (node as JsonObject)?[p]);
        // Each pass re-sorts the whole sequence, so the last order[] key in the query becomes the
        // primary sort and earlier keys only break its ties; API Platform's order filter makes the
        // first key primary.
        items = value.ToString().Equals("desc", StringComparison.OrdinalIgnoreCase) ? items.OrderByDescending(Get, byValue) : items.OrderBy(Get, byValue);
    }
    return items;
}

// A Hydra collection, paged by page/itemsPerPage unless pagination=false.
IResult List(HttpContext c, IEnumerable<JsonNode> items, int pageSize = 30)
{
    var all = Sort(c, items).ToList();
    var path = c.Request.Path.Value;
    var paged = Q(c, "pagination") != "false";
    var size = Int(c, "itemsPerPage", pageSize);
    var page = Int(c, "page", 1);
    var o = new JsonObject
    {
        ["@context"] = "/contexts/" + path!.Trim('/').Split('/')[0],
        ["@id"] = path,
        ["@type"] = "hydra:Collection",
        ["hydra:member"] = A(paged ? all.Skip((page - 1) * size).Take(size) : all),
        ["hydra:totalItems"] = all.Count
    };
    if (paged && all.Count > size)
    {
        var last = (all.Count + size - 1) / size;
        // These links carry only page and itemsPerPage, so filters and order[] keys are lost; API
        // Platform builds its page links from the request's own query.
        string Url(int p) => $"{path}?page={p}&itemsPerPage={size}";
        var view = new JsonObject { ["@id"] = Url(page), ["@type"] = "hydra:PartialCollectionView", ["hydra:first"] = Url(1), ["hydra:last"] = Url(last) };
        if (page > 1)
        {
            view["hydra:previous"] = Url(page - 1);
        }
        if (page < last)
        {
            view["hydra:next"] = Url(page + 1);
        }
        o["hydra:view"] = view;
    }
    return Json(c, o);
}

double Km(double lat1, double lon1, double lat2, double lon2)
{
    double R(double d) => d * Math.PI / 180;
    var h = Math.Pow(Math.Sin(R(lat2 - lat1) / 2), 2) + Math.Cos(R(lat1)) * Math.Cos(R(lat2)) * Math.Pow(Math.Sin(R(lon2 - lon1) / 2), 2);
    return 12742 * Math.Asin(Math.Sqrt(h));
}

// Establishments (hotel, restaurant or etablissement kind) matching the query's area, experience, inspiration,
// filter, text, radius (lat, lon, radius km) and bounding box (lat1, lon1, lat2, lon2) criteria.
IEnumerable<(JsonObject e, JsonObject? r)> Find(HttpContext c, string kind, string prefix)
{
    var areas = Ids(c, prefix + "area.id").Concat(Ids(c, "areas")).ToArray();
    var areaSet = areas.Length == 0 ? null : store.AreaTree(areas);
    var experiences = Ids(c, prefix + "experiences.id");
    var inspirations = Ids(c, "inspirations");
    var filters = Ids(c, prefix + "filters.id").Concat(Ids(c, "filters")).ToArray();
    var words = (Q(c, "q") ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
    double? lat = Num(c, "lat"), lon = Num(c, "lon"), lat1 = Num(c, "lat1"), lon1 = Num(c, "lon1"), lat2 = Num(c, "lat2"), lon2 = Num(c, "lon2");
    var radius = Num(c, "radius") ?? 150;
    foreach (var e in store.Etabs)
    {
        double la = D(e["latitude"]), lo = D(e["longitude"]);
        if ((Q(c, "isRetire") == "false" && B(e["isRetire"]))
            || (areaSet != null && !areaSet.Contains(L(e["areaId"])))
            || (experiences.Length > 0 && !Arr(e["experiences"]).Any(x => experiences.Contains(L(x))))
            || (inspirations.Length > 0 && !Arr(e["inspirations"]).Any(x => inspirations.Contains(L(x))))
            || filters.Any(f => !Arr(e["filters"]).Any(x => L(x?["id"]) == f))
            || (lat is double a && lon is double b && Km(a, b, la, lo) > radius)
            || (lat1 is double a1 && lon1 is double b1 && lat2 is double a2 && lon2 is double b2
                && (la < Math.Min(a1, a2) || la > Math.Max(a1, a2) || lo < Math.Min(b1, b2) || lo > Math.Max(b1, b2))))
        {
            continue;
        }
        var hits = kind switch
        {
            "hotel" => e["hotel"] is null ? new List<(JsonObject, JsonObject?)>() : new List<(JsonObject, JsonObject?)> { (e, null) },
            "restaurant" => Arr(e["restaurants"]).OfType<JsonObject>().Select(r => (e, (JsonObject?)r)).ToList(),
            _ => new List<(JsonObject, JsonObject?)> { (e, null) }
        };
        foreach (var hit in hits.Where(h => words.All(w => store.Text(h.Item1, h.Item2).Contains(w, StringComparison.OrdinalIgnoreCase))))
        {
            yield return hit;
        }
    }
}

JsonObject OfferType(JsonObject category)
{
    var o = Clone(category);
    o["@id"] = $"/special-offer/categories/{category["id"]}";
    o["nbOffers"] = store.List("offers").Count(x => L(x["categoryId"]) == L(category["id"]));
    return o;
}

JsonObject Offer(JsonObject offer)
{
    var o = Clone(offer, "categoryId", "etablissementIds", "minPrice");
    o["@id"] = $"/special_offers/{offer["id"]}";
    o["category"] = store.List("offerCategories").FirstOrDefault(x => L(x["id"]) == L(offer["categoryId"])) is JsonObject cat ? OfferType(cat) : null;
    o["etablissements"] = A(Arr(offer["etablissementIds"]).Select(id => (JsonNode)$"/etablissements/{L(id)}"));
    return o;
}

// Establishments that have offers matching areas[], etablissements[], categories[] and offers[], each with its offers.
IEnumerable<JsonObject> OfferGroups(HttpContext c)
{
    long[] etabs = Ids(c, "etablissements"), categories = Ids(c, "categories"), offers = Ids(c, "offers"), areas = Ids(c, "areas");
    var areaSet = areas.Length == 0 ? null : store.AreaTree(areas);
    foreach (var e in store.Etabs.Where(e => (etabs.Length == 0 || etabs.Contains(L(e["id"]))) && (areaSet == null || areaSet.Contains(L(e["areaId"])))))
    {
        var found = store.List("offers").Where(o => Arr(o["etablissementIds"]).Any(x => L(x) == L(e["id"]))
            && (categories.Length == 0 || categories.Contains(L(o["categoryId"]))) && (offers.Length == 0 || offers.Contains(L(o["id"])))).ToList();
        if (found.Count > 0)
        {
            yield return new JsonObject
            {
                ["etablissement"] = PassportEtab(e),
                ["offers"] = A(found.Select(o => (JsonNode)new JsonObject
                {
                    ["offer"] = Offer(o), ["description"] = C(o["description"]), ["minPrice"] = C(o["minPrice"]),
                    ["currency"] = C(e["synxisCurrencyCode"]), ["url"] = $"{{base}}/site/us/offers/{S(o["slug"])}?etablissement={e["id"]}"
                }))
            };
        }
    }
}

(string Path, string Message)[] ProfileErrors(JsonObject body, JsonObject? self)
{
    var errors = new List<(string, string)>();
    foreach (var k in new[] { "firstName", "lastName" })
    {
        if (body.ContainsKey(k) && string.IsNullOrWhiteSpace(S(body[k])))
        {
            errors.Add((k, "This value should not be blank."));
        }
    }
    if (body.ContainsKey("email"))
    {
        var email = S(body["email"]);
        if (email is null || !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
        {
            errors.Add(("email", "This value is not a valid email address."));
        }
        else if (store.ByEmail(email) is JsonObject other && other != self)
        {
            errors.Add(("email", "This email is already used."));
        }
    }
    if (S(body["mobile"]) is string mobile && mobile.Length > 0 && !Regex.IsMatch(mobile, @"^\+?[0-9 .\-]{6,20}$"))
    {
        errors.Add(("mobile", "This value is not a valid phone number."));
    }
    if (S(body["birthday"]) is string birthday && (Day(birthday) is not DateTime born || born > DateTime.UtcNow))
    {
        errors.Add(("birthday", "This value is not a valid date."));
    }
    return errors.ToArray();
}

long IriId(JsonNode? iri) => long.TryParse(S(iri)?.Split('/').Last(), out var id) ? id : 0;
#endregion

// Every /account route needs the signed-in user's token.
app.Use(async (c, next) =>
{
    if (c.Request.Path.StartsWithSegments("/account") && Account(c) is null)
    {
        await Fail(c, 401, "apiToken", "A valid X-ApiToken header is required.").ExecuteAsync(c);
        return;
    }
    await next();
});

#region Catalogue
app.MapGet("/app_settings", (HttpContext c) => List(c, store.List("homeScreens")));
app.MapGet("/currencies", (HttpContext c) => List(c, store.List("currencies"), 100));
app.MapGet("/civilities", (HttpContext c) => List(c, store.List("civilities")));
app.MapGet("/countries", (HttpContext c) => List(c, store.List("countries"), 300));
app.MapGet("/states", (HttpContext c) => List(c, store.List("countries").SelectMany(country => Arr(country["states"]).OfType<JsonObject>().Select(s =>
{
    var o = Clone(s);
    o["countryCode"] = C(country["code"]);
    return (JsonNode)o;
})), 1000));
app.MapGet("/app/sale-pushs", (HttpContext c) => List(c, store.List("salePushs")));
app.MapGet("/app/gift-rdb-pushs", (HttpContext c) => List(c, store.List("giftPushs")));
app.MapGet("/filters", (HttpContext c) => List(c, store.List("filters")));
app.MapGet("/phone_countries", (HttpContext c) => List(c, store.List("phoneCountries")));
app.MapGet("/concierges", (HttpContext c) => List(c, store.List("concierges")));
app.MapGet("/experiences_thematiques", (HttpContext c) => List(c, store.List("thematics")));
app.MapGet("/experiences_thematiques/{id:long}", (HttpContext c, long id) =>
    store.List("thematics").FirstOrDefault(x => L(x["id"]) == id) is JsonObject o ? Json(c, o) : NotFound(c));
app.MapGet("/experiences_inspirations", (HttpContext c) => List(c, store.List("inspirations")));
app.MapGet("/experiences_inspirations/{id:long}", (HttpContext c, long id) =>
    store.List("inspirations").FirstOrDefault(x => L(x["id"]) == id) is JsonObject o ? Json(c, o) : NotFound(c));
app.MapGet("/rubrics", (HttpContext c) => List(c, store.List("rubrics")));
app.MapGet("/articles", (HttpContext c) => List(c, store.List("articles").Where(a =>
    (Q(c, "active") is not string active || B(a["active"]) == (active is "1" or "true"))
    && (Q(c, "rubric") is not string rubric || S(a["subRubric"]?["rubric"]?["@id"]) == $"/rubrics/{rubric}"))));
app.MapGet("/p_o_is", (HttpContext c) => List(c, store.List("pois").Where(p =>
    D(p["latitude"]) >= (Num(c, "latitude[gte]") ?? -90) && D(p["latitude"]) <= (Num(c, "latitude[lte]") ?? 90)
    && D(p["longitude"]) >= (Num(c, "longitude[gte]") ?? -180) && D(p["longitude"]) <= (Num(c, "longitude[lte]") ?? 180))));

// The area tree (menu=true: top areas with their childs) or the flat list; each area names its own establishments.
app.MapGet("/areas", (HttpContext c) =>
{
    JsonObject Area(JsonObject a, bool tree)
    {
        var o = Clone(a);
        o["@id"] = $"/areas/{a["id"]}";
        o["etablissements"] = A(store.Etabs.Where(e => L(e["areaId"]) == L(a["id"])).Select(e => (JsonNode)$"/etablissements/{e["id"]}"));
        o["childs"] = tree ? A(store.List("areas").Where(x => L(x["parentId"]) == L(a["id"])).OrderBy(x => S(x["slug"])).Select(x => (JsonNode)Area(x, true))) : new JsonArray();
        return o;
    }
    var menu = Q(c, "menu") == "true";
    return List(c, store.List("areas").Where(a => !menu || a["parentId"] is null).Select(a => (JsonNode)Area(a, menu)), 30);
});
#endregion

#region Establishments and search
app.MapGet("/hotels", (HttpContext c) => List(c, Find(c, "hotel", "etablissement.").Select(x => (JsonNode)store.HotelOut(x.e, Stay(c)))));
app.MapGet("/restaurants", (HttpContext c) => List(c, Find(c, "restaurant", "etablissement.").Select(x => (JsonNode)store.RestaurantOut(x.e, x.r!))));
app.MapGet("/etablissements", (HttpContext c) => List(c, Find(c, "etablissement", "").Select(x => (JsonNode)store.EtabOut(x.e))));
app.MapGet("/hotels/{id:long}", (HttpContext c, long id) =>
    store.Etab(id) is JsonObject e && e["hotel"] != null ? Json(c, store.HotelOut(e, Stay(c))) : NotFound(c));
app.MapGet("/restaurants/{id:long}", (HttpContext c, long id) =>
    store.Restaurant(id) is var (e, r) ? Json(c, store.RestaurantOut(e, r)) : NotFound(c));
app.MapGet("/etablissements/{id:long}", (HttpContext c, long id) => store.Etab(id) is JsonObject e ? Json(c, store.EtabOut(e)) : NotFound(c));

// Autocomplete (q), text, around-me (lat/lon) and map-area (lat1..lon2) search; type hotel, restaurant or both.
app.MapGet("/searches", (HttpContext c) =>
{
    var type = Q(c, "type");
    var kinds = type is "hotel" or "restaurant" ? new[] { type } : new[] { "hotel", "restaurant" };
    var account = Account(c);
    return List(c, kinds.SelectMany(k => Find(c, k, "etablissement.")).Select(x => (JsonNode)store.SearchItem(x.e, x.r, Stay(c), account)));
});

app.MapGet("/synxis_rooms", (HttpContext c) =>
    store.Etabs.FirstOrDefault(e => S(e["synxisId"]) == Q(c, "synxis")) is JsonObject e ? List(c, store.SynxisRooms(e, Stay(c))) : List(c, Enumerable.Empty<JsonNode>()));

app.MapGet("/qualitelis/{id:long}", (HttpContext c, long id) =>
{
    if (store.List("qualitelis").FirstOrDefault(x => L(x["id"]) == id) is JsonObject q)
    {
        return Json(c, q);
    }
    var e = store.Etabs.FirstOrDefault(x => L(x["qualitelis"]?["id"]) == id);
    return e is null ? NotFound(c) : Json(c, new JsonObject { ["id"] = id, ["satisfactionAverage"] = C(e["qualitelis"]?["satisfactionAverage"]), ["tags"] = new JsonArray(), ["reviews"] = new JsonArray() });
});
app.MapGet("/tripadvisors", (HttpContext c) =>
    List(c, store.List("tripadvisors").Where(t => Q(c, "etablissement.id") is not string id || S(t["etablissementId"]) == id)));

app.MapGet("/travelbook-suggestions", (HttpContext c) => List(c, new JsonNode[]
{
    new JsonObject { ["etablissements"] = A(Arr(store.Catalog["travelBookSuggestion"]).Select(id => store.Etab(L(id))).OfType<JsonObject>().Select(e => (JsonNode)store.EtabOut(e))) }
}));
#endregion

#region Offers
app.MapGet("/special-offer/categories", (HttpContext c) => List(c, store.List("offerCategories").Select(x => (JsonNode)OfferType(x))));
app.MapGet("/special_offers", (HttpContext c) =>
    List(c, store.List("offers").Where(o => Ids(c, "category.id") is var ids && (ids.Length == 0 || ids.Contains(L(o["categoryId"])))).Select(o => (JsonNode)Offer(o))));
app.MapGet("/special-offers/search-by-etalissements", (HttpContext c) => List(c, OfferGroups(c), 10));
app.MapGet("/special-offers/search-by-etalissements/count", (HttpContext c) => Json(c, new JsonObject { ["count"] = OfferGroups(c).Count() }));
#endregion

#region Gifts
app.MapGet("/gifts/check/{number:long}", (HttpContext c, long number) =>
    store.List("gifts").FirstOrDefault(g => L(g["number"]) == number) is JsonObject g
        ? Json(c, new JsonObject { ["code"] = 200, ["status"] = C(g["status"]), ["product_name"] = C(g["product_name"]), ["date"] = C(g["date"]) })
        : Json(c, new JsonObject { ["code"] = 404, ["status"] = "Unknown", ["product_name"] = null, ["date"] = null }, 404));
#endregion

#region Accounts
app.MapPost("/users", async (HttpContext c) =>
{
    var body = await Body(c);
    return Locked(() =>
    {
        var errors = ProfileErrors(body, null).ToList();
        foreach (var k in new[] { "firstName", "lastName", "email" }.Where(k => string.IsNullOrWhiteSpace(S(body[k])) && !errors.Any(e => e.Path == k)))
        {
            errors.Add((k, "This value should not be blank."));
        }
        if ((S(body["password"]) ?? "").Length < 6)
        {
            errors.Add(("password", "The password must have at least 6 characters."));
        }
        if (!store.List("countries").Any(x => S(x["code"]) == S(body["country"])))
        {
            errors.Add(("country", "This country is not known."));
        }
        if (errors.Count > 0)
        {
            return Json(c, Error(errors.ToArray()), 400);
        }
        var a = store.Seed(new JsonObject
        {
            ["id"] = store.Accounts.Max(x => L(x["id"])) + 1, ["email"] = S(body["email"])!.Trim(), ["password"] = S(body["password"]),
            ["firstName"] = C(body["firstName"]), ["lastName"] = C(body["lastName"]), ["country"] = C(body["country"]),
            ["newsletter"] = B(body["newsletter"]), ["roles"] = new JsonArray("ROLE_USER"), ["memberStatus"] = "Standard"
        });
        store.Accounts.Add(a);
        return Json(c, Store.Me(a), 201);
    });
});
app.MapGet("/users", (HttpContext c) => Locked(() =>
    List(c, Account(c) is JsonObject a && (Q(c, "id") is not string id || S(a["id"]) == id) ? new JsonNode[] { Store.Me(a) } : Array.Empty<JsonNode>())));

app.MapPost("/login", async (HttpContext c) =>
{
    var body = await Body(c);
    return Locked(() => store.ByEmail(S(body["email"])) is JsonObject a && S(a["passwordHash"]) == Hash(S(body["password"]) ?? "")
        ? Json(c, Store.Me(a))
        : Fail(c, 401, "password", "Invalid credentials."));
});

app.MapPost("/forgotten-password", async (HttpContext c) =>
{
    var body = await Body(c);
    return Locked(() => store.ByEmail(S(body["email"])) is JsonObject a
        ? Done(c, $"An e-mail to reset the password has been sent to {S(a["email"])}.")
        : Fail(c, 400, "email", "No account matches this e-mail address."));
});

app.MapGet("/account/me", (HttpContext c) => Locked(() => Json(c, Store.Me(Me(c)))));

app.MapPost("/account/update-profile", async (HttpContext c) =>
{
    var body = await Body(c);
    return Locked(() =>
    {
        var a = Me(c);
        if (ProfileErrors(body, a) is { Length: > 0 } errors)
        {
            return Json(c, Error(errors), 400);
        }
        foreach (var k in new[] { "civility", "firstName", "lastName", "email", "mobile", "raisonSocial" }.Where(body.ContainsKey))
        {
            a[k] = C(body[k]);
        }
        // The app sends the company as raisonSocial and reads it back as firm.
        if (body.ContainsKey("raisonSocial"))
        {
            a["firm"] = C(body["raisonSocial"]);
        }
        if (Day(S(body["birthday"])) is DateTime born)
        {
            a["birthdate"] = Iso(born);
        }
        return Json(c, Store.Me(a));
    });
});

app.MapPost("/account/update-profile-address", async (HttpContext c) =>
{
    var body = await Body(c);
    return Locked(() =>
    {
        var a = Me(c);
        var country = store.List("countries").FirstOrDefault(x => S(x["code"]) == S(body["country"] ?? a["country"]));
        if (country is null)
        {
            return Fail(c, 400, "country", "This country is not known.");
        }
        if (S(body["state"]) is string state && state.Length > 0 && Arr(country["states"]).Any() && !Arr(country["states"]).Any(s => S(s?["code"]) == state))
        {
            return Fail(c, 400, "state", "This state is not in the country.");
        }
        foreach (var k in new[] { "addressType", "address1", "address2", "zipCode", "city", "country", "state" }.Where(body.ContainsKey))
        {
            a[k] = C(body[k]);
        }
        return Json(c, Store.Me(a));
    });
});

app.MapPost("/account/upgrade/{role}", (HttpContext c, string role) => Locked(() =>
{
    var a = Me(c);
    var (name, status) = role.ToLowerInvariant() switch { "pr" => ("ROLE_PR", "PR"), "ami" => ("ROLE_AMI", "AMI"), _ => (null, null) };
    if (name is null)
    {
        return Fail(c, 400, "role", "Unknown membership.");
    }
    if (!Arr(a["roles"]).Any(r => S(r) == name))
    {
        a["roles"]!.AsArray().Add(name);
    }
    a["memberStatus"] = status;
    a["subscriptions"]![role.ToLowerInvariant() == "pr" ? "memberSincePR" : "memberSinceAMI"] = Iso(DateTime.UtcNow.Date);
    return Done(c, $"Your account is now {status}.");
}));

app.MapPost("/account/avatar", async (HttpContext c) =>
{
    var form = c.Request.HasFormContentType ? await c.Request.ReadFormAsync() : null;
    if (form?.Files["file"] is not IFormFile file || file.Length == 0)
    {
        return Fail(c, 400, "file", "A picture is required.");
    }
    using var bytes = new MemoryStream();
    await file.CopyToAsync(bytes);
    return Locked(() =>
    {
        var a = Me(c);
        store.Avatars[L(a["id"])] = bytes.ToArray();
        a["photoURL"] = $"avatars/{a["id"]}.png?v={DateTime.UtcNow.Ticks}";
        return Done(c, "Your picture has been updated.");
    });
});
app.MapGet("/avatars/{id:long}.png", (long id) =>
    store.Avatars.TryGetValue(id, out var bytes) ? Results.File(bytes, "image/png") : Results.NotFound());

app.MapPost("/account/change-password", async (HttpContext c) =>
{
    var body = await Body(c);
    return Locked(() =>
    {
        var a = Me(c);
        if (!string.Equals(S(body["email"]), S(a["email"]), StringComparison.OrdinalIgnoreCase))
        {
            return Fail(c, 400, "email", "This e-mail is not the one of your account.");
        }
        if (S(a["passwordHash"]) != Hash(S(body["oldPassword"]) ?? ""))
        {
            return Fail(c, 400, "oldPassword", "The current password is wrong.");
        }
        if ((S(body["newPassword"]) ?? "").Length < 6)
        {
            return Fail(c, 400, "newPassword", "The password must have at least 6 characters.");
        }
        a["passwordHash"] = Hash(S(body["newPassword"])!);
        return Done(c, "Your password has been changed.");
    });
});

app.MapGet("/account/stay-preference", (HttpContext c) => Locked(() => Json(c, Me(c)["stayPreference"])));
app.MapPost("/account/stay-preference/{part}", async (HttpContext c, string part) =>
{
    var body = await Body(c);
    return Locked(() =>
    {
        if (part is not ("room" or "food"))
        {
            return NotFound(c);
        }
        var preference = Me(c)["stayPreference"]![part]!;
        foreach (var (k, v) in body.Where(x => x.Key != "easiwareId"))
        {
            preference[k] = C(v);
        }
        return Done(c, "Your preferences have been saved.");
    });
});

app.MapGet("/account/desires", (HttpContext c) => Locked(() => Json(c, Me(c)["desires"])));
app.MapPut("/account/desires", async (HttpContext c) =>
{
    var body = await Body(c);
    return Locked(() =>
    {
        var desires = Me(c)["desires"]!.AsObject();
        foreach (var k in new[] { "favouriteCultural", "favouriteBeautyAndFitness", "cooking", "otherActivities", "unforgettable" }.Where(body.ContainsKey))
        {
            desires[k] = C(body[k]);
        }
        return Json(c, desires);
    });
});

app.MapGet("/account/subscriptions", (HttpContext c) => Locked(() => Json(c, Me(c)["subscriptions"])));
app.MapPost("/account/subscriptions", async (HttpContext c) =>
{
    var body = await Body(c);
    return Locked(() =>
    {
        var subscriptions = Me(c)["subscriptions"]!.AsObject();
        foreach (var (k, v) in body.Where(x => x.Key != "easiwareId"))
        {
            subscriptions[k] = C(v);
        }
        return Done(c, "Your subscriptions have been saved.");
    });
});

app.MapGet("/account/about-my-family", (HttpContext c) => Locked(() => Json(c, Me(c)["family"])));
app.MapPost("/account/about-my-family/partner", async (HttpContext c) =>
{
    var body = await Body(c);
    return Locked(() =>
    {
        var family = Me(c)["family"]!;
        foreach (var k in new[] { "partnerTitle", "partnerFirstName", "partnerLastName", "dateAnniversary" })
        {
            family[k] = string.IsNullOrEmpty(S(body[k])) ? null : C(body[k]);
        }
        return Done(c, "Your partner has been saved.");
    });
});
app.MapPost("/account/about-my-family/children/{childId:int?}", async (HttpContext c, int? childId) =>
{
    var body = await Body(c);
    return Locked(() =>
    {
        var childs = Me(c)["family"]!["childs"]!.AsArray();
        // The app sends the id 0 for a child it adds.
        childId = childId > 0 ? childId : null;
        if (string.IsNullOrWhiteSpace(S(body["firstName"])))
        {
            return Fail(c, 400, "firstName", "This value should not be blank.");
        }
        var child = childId is int id ? childs.OfType<JsonObject>().FirstOrDefault(x => L(x["id"]) == id) : null;
        if (childId != null && child is null)
        {
            return NotFound(c);
        }
        if (child is null)
        {
            if (childs.Count >= 7)
            {
                return Fail(c, 400, "childs", "No more than 7 children can be saved.");
            }
            child = new JsonObject { ["id"] = childs.Select(x => L(x?["id"])).DefaultIfEmpty(0).Max() + 1 };
            childs.Add(child);
        }
        foreach (var k in new[] { "firstName", "birthDay", "numRow", "childrenGender" }.Where(body.ContainsKey))
        {
            child[k] = C(body[k]);
        }
        return Done(c, "The child has been saved.", childId is null ? 201 : 200);
    });
});
app.MapDelete("/account/about-my-family/children/{childId:int}", (HttpContext c, int childId) => Locked(() =>
{
    var childs = Me(c)["family"]!["childs"]!.AsArray();
    var child = childs.FirstOrDefault(x => L(x?["id"]) == childId);
    return child is not null && childs.Remove(child) ? Done(c, "The child has been removed.") : NotFound(c);
}));

// Favorites: "hotel" (alias "etablissement") holds establishment ids, "restaurant" (alias "hotelrestaurant") restaurant ids.
string FavoriteKind(string type) => type.ToLowerInvariant() is "restaurant" or "hotelrestaurant" ? "restaurant" : "hotel";
app.MapGet("/account/favorite-ids", (HttpContext c) => Locked(() => List(c, Arr(Me(c)["favorites"]).SelectMany(f =>
{
    var kind = S(f?["type"]);
    var aliases = kind == "hotel" ? new[] { "hotel", "etablissement" } : store.Restaurant(L(f?["id"]))?.e["hotel"] != null ? new[] { "restaurant", "hotelrestaurant" } : new[] { "restaurant" };
    return aliases.Select(t => (JsonNode)new JsonObject { ["type"] = t, ["id"] = C(f?["id"]) });
}), 1000)));
app.MapGet("/account/favorite-{type}s", (HttpContext c, string type) => Locked(() =>
{
    var kind = FavoriteKind(type);
    var ids = Arr(Me(c)["favorites"]).Where(f => S(f?["type"]) == kind).Select(f => L(f?["id"]));
    return List(c, kind == "hotel"
        ? ids.Select(store.Etab).OfType<JsonObject>().Select(e => (JsonNode)new JsonObject { ["@id"] = $"/favorites/{e["id"]}", ["etablissement"] = store.EtabOut(e), ["restaurant"] = null })
        : ids.Select(store.Restaurant).OfType<(JsonObject e, JsonObject r)>().Select(x => (JsonNode)new JsonObject { ["@id"] = $"/favorites/r{x.r["id"]}", ["etablissement"] = null, ["restaurant"] = store.RestaurantOut(x.e, x.r) }), 1000);
}));
app.MapPost("/account/create-favorite-{type}", async (HttpContext c, string type) =>
{
    var body = await Body(c);
    return Locked(() =>
    {
        var kind = FavoriteKind(type);
        var id = L(body["id"]);
        if (kind == "hotel" ? store.Etab(id) is null : store.Restaurant(id) is null)
        {
            return Fail(c, 400, "id", "This establishment does not exist.");
        }
        var a = Me(c);
        if (!IsFavorite(a, kind, id))
        {
            a["favorites"]!.AsArray().Add(new JsonObject { ["type"] = kind, ["id"] = id });
        }
        return Done(c, "Added to your favorites.", 201);
    });
});
app.MapDelete("/account/delete-favorite-{type}/{id:long}", (HttpContext c, string type, long id) => Locked(() =>
{
    var favorites = Me(c)["favorites"]!.AsArray();
    var favorite = favorites.FirstOrDefault(f => S(f?["type"]) == FavoriteKind(type) && L(f?["id"]) == id);
    return favorite is not null && favorites.Remove(favorite) ? Done(c, "Removed from your favorites.") : NotFound(c);
}));

// Bookings: past ones ended before today, future ones end today or later.
IEnumerable<JsonObject> Bookings(HttpContext c) => Arr(Me(c)["bookings"]).OfType<JsonObject>();
app.MapGet("/account/bookings/past", (HttpContext c) => Locked(() =>
    List(c, Bookings(c).Where(b => Date(b["endDate"]) < DateTime.UtcNow.Date).OrderByDescending(b => Date(b["startDate"])).Select(b => (JsonNode)store.StayOut(b)), 100)));
app.MapGet("/account/bookings/future", (HttpContext c) => Locked(() =>
    List(c, Bookings(c).Where(b => Date(b["endDate"]) >= DateTime.UtcNow.Date).OrderBy(b => Date(b["startDate"])).Select(b => (JsonNode)store.StayOut(b)), 100)));
app.MapGet("/account/bookings/{id:long}", (HttpContext c, long id) => Locked(() =>
    Bookings(c).FirstOrDefault(b => L(b["id"]) == id) is JsonObject b ? Json(c, store.StayOut(b)) : NotFound(c)));

app.MapGet("/account/orders", (HttpContext c) => Locked(() => List(c, Arr(Me(c)["orders"]).OfType<JsonObject>(), 100)));
app.MapGet("/account/orders/{id:long}", (HttpContext c, long id) => Locked(() =>
    Arr(Me(c)["orders"]).FirstOrDefault(o => L(o?["id"]) == id) is JsonObject o ? Json(c, o) : NotFound(c)));

// Travel books: one per booking (not cancelled) in a hotel; its id is the booking's CRM id.
app.MapGet("/account/travelbooks", (HttpContext c) => Locked(() => List(c, Bookings(c)
    .Where(b => S(b["status"]) != "Cancelled" && store.Etab(L(b["etablissementId"]))?["hotel"] != null)
    .OrderBy(b => Date(b["startDate"]))
    .Select(b => (JsonNode)new JsonObject
    {
        ["@id"] = $"/travelbooks/{b["crmId"]}", ["bookingId"] = C(b["id"]), ["travelBookItemId"] = C(b["crmId"]),
        ["stayStartDate"] = C(b["startDate"]), ["stayEndDate"] = C(b["endDate"]), ["digitalPassportUrl"] = $"{{base}}/site/us/digital-passport/{b["crmId"]}"
    }), 100)));
app.MapGet("/account/travelbook/{id:long}", (HttpContext c, long id) => Locked(() =>
{
    if (Bookings(c).FirstOrDefault(b => L(b["crmId"]) == id || L(b["id"]) == id) is not JsonObject b || store.Etab(L(b["etablissementId"])) is not JsonObject e)
    {
        return NotFound(c);
    }
    var cards = A(Arr(store.Catalog["travelBookCards"]));
    foreach (var card in cards.OfType<JsonObject>().Where(x => x.ContainsKey("latitude")))
    {
        card["latitude"] = Math.Round(D(e["latitude"]) + 0.01, 4);
        card["longitude"] = Math.Round(D(e["longitude"]) + 0.01, 4);
    }
    return Json(c, new JsonObject { ["@id"] = $"/travelbook/{b["crmId"]}", ["id"] = C(b["crmId"]), ["etablissement"] = store.EtabOut(e), ["cards"] = cards });
}));

// Digital passport: establishments visited, each with its experiences (past stays and added ones) and personal notes.
app.MapGet("/account/digital-passeport", (HttpContext c) => Locked(() =>
{
    var a = Me(c);
    var (from, to, areas) = (Day(Q(c, "startDate")), Day(Q(c, "endDate")), Ids(c, "areas"));
    var areaSet = areas.Length == 0 ? null : store.AreaTree(areas);
    var groups = store.Experiences(a)
        .Where(x => (from is null || Date(x.experience["endDate"]) >= from) && (to is null || Date(x.experience["startDate"]) <= to.Value.AddDays(1)))
        .GroupBy(x => x.etab)
        .Select(g => (e: store.Etab(g.Key)!, list: g.Select(x => x.experience).OrderByDescending(x => Date(x["startDate"])).ToList()))
        .Where(g => g.e != null && (areaSet == null || areaSet.Contains(L(g.e["areaId"]))))
        .OrderByDescending(g => Date(g.list[0]["startDate"]))
        .Select(g => (JsonNode)new JsonObject
        {
            ["@id"] = $"/digital-passeport/{g.e["id"]}", ["etablissement"] = PassportEtab(g.e), ["experiences"] = A(g.list),
            ["comment"] = C(a["comments"]![S(g.e["id"])!])
        });
    return List(c, groups, 100);
}));
app.MapPost("/account/digital-passeport", async (HttpContext c) =>
{
    var body = await Body(c);
    return Locked(() =>
    {
        var e = store.Etab(IriId(body["etablissement"]));
        var start = Day(S(body["startDate"]));
        var end = Day(S(body["endDate"])) ?? start;
        if (e is null)
        {
            return Fail(c, 400, "etablissement", "This establishment does not exist.");
        }
        if (start is null || end < start || end > DateTime.UtcNow.Date)
        {
            return Fail(c, 400, "startDate", "The dates must be in the past, the start before the end.");
        }
        var passport = Me(c)["passport"]!.AsArray();
        passport.Add(new JsonObject
        {
            ["id"] = passport.Select(x => L(x?["id"])).DefaultIfEmpty(0).Max() + 1, ["etablissementId"] = C(e["id"]),
            ["startDate"] = Iso(start.Value), ["endDate"] = Iso(end!.Value)
        });
        return Done(c, "The experience has been added to your passport.", 201);
    });
});
app.MapDelete("/account/digital-passeport/crmid/{crmId:long}", (HttpContext c, long crmId) => Locked(() =>
{
    var a = Me(c);
    if (!Bookings(c).Any(b => L(b["crmId"]) == crmId))
    {
        return NotFound(c);
    }
    a["hiddenCrm"]!.AsArray().Add(crmId);
    return Done(c, "The experience has been removed from your passport.");
}));
app.MapDelete("/account/digital-passeport/{id:long}", (HttpContext c, long id) => Locked(() =>
{
    var passport = Me(c)["passport"]!.AsArray();
    var entry = passport.FirstOrDefault(x => L(x?["id"]) == id);
    return entry is not null && passport.Remove(entry) ? Done(c, "The experience has been removed from your passport.") : NotFound(c);
}));
app.MapPost("/account/comments", async (HttpContext c) =>
{
    var body = await Body(c);
    return Locked(() =>
    {
        if (store.Etab(IriId(body["etablissement"])) is not JsonObject e)
        {
            return Fail(c, 400, "etablissement", "This establishment does not exist.");
        }
        var comments = Me(c)["comments"]!.AsObject();
        if (string.IsNullOrWhiteSpace(S(body["comment"])))
        {
            comments.Remove(S(e["id"])!);
        }
        else
        {
            comments[S(e["id"])!] = C(body["comment"]);
        }
        return Done(c, "Your notes have been saved.");
    });
});
#endregion

#region Pictures, website, launch ad, store
app.MapGet("/img/{**name}", () => Results.File(png, "image/png"));

IResult AutoLogin(HttpContext c, string token, string emailHash) => Locked(() =>
{
    if (store.ByToken(token) is not JsonObject a || Sha1(S(a["email"])!.ToLowerInvariant()) != emailHash.ToLowerInvariant() && Sha1(S(a["email"])!) != emailHash.ToLowerInvariant())
    {
        return Results.Content("<html><body><h1>Sign-in refused</h1></body></html>", "text/html", null, 403);
    }
    var session = Guid.NewGuid().ToString("N");
    store.Sessions[session] = a;
    c.Response.Cookies.Append("PHPSESSID", session, new CookieOptions { Path = "/", HttpOnly = true });
    return Results.Content($"<html><body><h1>Welcome {S(a["firstName"])}</h1></body></html>", "text/html");
});
app.MapGet("/site/auto-login/{token}/{emailHash}", (HttpContext c, string token, string emailHash) => AutoLogin(c, token, emailHash));
app.MapGet("/site/{culture}/auto-login/{token}/{emailHash}", (HttpContext c, string token, string emailHash) => AutoLogin(c, token, emailHash));
app.MapGet("/site/{**page}", (HttpContext c, string? page) => Locked(() =>
{
    var user = c.Request.Cookies["PHPSESSID"] is string session && store.Sessions.TryGetValue(session, out var a) ? $"<p>Signed in as {S(a["email"])}</p>" : "";
    var title = System.Net.WebUtility.HtmlEncode(page ?? "home");
    return Results.Content($"<html><head><title>{title}</title></head><body><h1>{title}</h1>{user}</body></html>", "text/html");
}));

// Launch ad: {height},{width},1.0,{lang}.json; no ad unless the catalogue names one for that language (or "*").
app.MapGet("/launch-ad/dsGHsfg4/ad/ios/{spec}", (HttpContext c, string spec) =>
{
    var lang = spec.Split(',').Last().Replace(".json", "");
    return store.List("interstitials").FirstOrDefault(x => S(x["lang"]) == lang || S(x["lang"]) == "*") is JsonObject ad
        ? Json(c, new JsonObject { ["displayOnLaunch"] = "1", ["displaySeconds"] = C(ad["displaySeconds"]) ?? 5, ["imageUrl"] = C(ad["imageUrl"]), ["url"] = C(ad["url"]) })
        : Json(c, new JsonObject { ["displayOnLaunch"] = "0", ["displaySeconds"] = 0, ["imageUrl"] = null, ["url"] = null });
});

// This answers in the shape of the iTunes Search API lookup, with resultCount and results, but it
// knows only the catalogue's single storeApp and ignores the {country} segment, which Apple uses
// to pick the storefront.
app.MapGet("/store/{country}/lookup", (HttpContext c) =>
{
    var info = store.Catalog["storeApp"]!;
    var found = S(info["bundleId"]) == Q(c, "bundleId");
    return Json(c, new JsonObject { ["resultCount"] = found ? 1 : 0, ["results"] = found ? new JsonArray(C(info)) : new JsonArray() });
});
#endregion

app.Run();
