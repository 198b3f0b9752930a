// Stand-in for the data side of the ElsaNor back end: seeds the catalogue, the establishments and the accounts from
// the JSON files in Data/, shapes them into the JSON-LD bodies the app deserialises and keeps accounts in memory.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Server
{
    /// <summary>Dates, rooms and persons asked for an availability check.</summary>
    public record Avail(DateTime? From, DateTime? To, int Rooms, int Persons);

    public class Store
    {
        public readonly object Lock = new object();

        public JsonObject Catalog { get; }
        public List<JsonObject> Etabs { get; }
        public List<JsonObject> Accounts { get; }
        public Dictionary<string, JsonObject> Sessions { get; } = new Dictionary<string, JsonObject>();
        public Dictionary<long, byte[]> Avatars { get; } = new Dictionary<long, byte[]>();

        public Store(string dataDir)
        {
            JsonNode Load(string name) => JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, name)))!;
            Catalog = Load("catalog.json").AsObject();
            Etabs = Load("etablissements.json").AsArray().Select(n => Normalize(n!.AsObject())).ToList();
            // Plain hotels without rooms (ids from 11), one per Provence village of the catalogue: a search and the offers list get a second page.
            Etabs.AddRange(Arr(Catalog["provenceVillages"]).Select(S).Select((village, i) => Normalize(new JsonObject
            {
                ["id"] = 11 + i, ["name"] = $"Clos de {village}", ["shortName"] = village, ["slugUrl"] = $"clos-de-{village!.ToLowerInvariant()}", ["areaId"] = 3, ["subtitle"] = "Village house",
                ["city"] = new JsonObject { ["label"] = village }, ["country"] = new JsonObject { ["label"] = "France", ["slug"] = "france" },
                ["latitude"] = Math.Round(43.7 + i * 0.01, 2), ["longitude"] = 5.3, ["hotel"] = new JsonObject { ["id"] = 11 + i, ["name"] = $"Clos de {village}" }
            })));
            Accounts = Load("accounts.json").AsArray().Select(n => Seed(n!.AsObject())).ToList();
        }

        #region JSON helpers
        public static JsonNode? C(JsonNode? n) => n?.DeepClone();
        public static IEnumerable<JsonNode?> Arr(JsonNode? n) => n as JsonArray ?? new JsonArray();
        public static JsonArray A(IEnumerable<JsonNode?> items) => new JsonArray(items.Select(i => i?.Parent is null ? i : i.DeepClone()).ToArray());
        public static string? S(JsonNode? n) => n is null ? null : n.GetValueKind() == JsonValueKind.String ? n.GetValue<string>() : n.ToJsonString();
        public static double D(JsonNode? n) => double.TryParse(S(n), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
        public static long L(JsonNode? n) => (long)D(n);
        public static bool B(JsonNode? n) => n is not null && n.GetValueKind() == JsonValueKind.True;
        public static DateTime Date(JsonNode? n) => DateTime.Parse(S(n)!, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
        public static string Iso(DateTime d) => d.ToString("yyyy-MM-dd'T'HH:mm:ss'+00:00'", CultureInfo.InvariantCulture);
        public static string Hash(string s) => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(s)));
        public static string Sha1(string s) => Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();

        public static JsonObject Clone(JsonNode n, params string[] without)
        {
            var o = n.DeepClone().AsObject();
            foreach (var k in without)
            {
                o.Remove(k);
            }
            return o;
        }

        private static JsonArray Imgs(string name, int count) =>
            new JsonArray(Enumerable.Range(1, count).Select(i => (JsonNode)$"{{base}}/img/{name}-{i}.png").ToArray());
        #endregion

        #region Seeding
        /// <summary>Fills what the data files leave out: pictures, links, an empty experience list, Synxis room ids.</summary>
        private static JsonObject Normalize(JsonObject e)
        {
            var slug = S(e["slugUrl"])!;
            e["images"] ??= Imgs(slug, 3);
            e["imageCover"] ??= Imgs(slug, 1);
            e["website"] ??= $"{{base}}/site/us/{S(e["country"]?["slug"])}/{slug}";
            e["etablissementExperiences"] ??= new JsonArray();
            foreach (var x in Arr(e["etablissementExperiences"]).OfType<JsonObject>())
            {
                x["carouselMedias"] ??= Imgs($"{slug}-xp{x["id"]}", 2);
            }
            foreach (var r in Arr(e["hotel"]?["rooms"]).OfType<JsonObject>())
            {
                r["images"] ??= Imgs($"{slug}-{S(r["code"])!.ToLowerInvariant()}", 2);
                r["synxisId"] = $"{S(e["synxisId"])}-{S(r["code"])}";
                r["shortDescription"] ??= S(r["name"]);
                r["disabled"] ??= false;
            }
            foreach (var r in Arr(e["restaurants"]).OfType<JsonObject>())
            {
                var rs = S(r["slugUrl"])!;
                r["pictures"] ??= Imgs($"{rs}-dish", 2);
                r["carouselInformations"] ??= Imgs($"{rs}-room", 2);
                r["reservationUrl"] ??= $"{{base}}/site/us/restaurant/{rs}/book";
                r["menus"] ??= new JsonArray(new JsonObject { ["menumodoUrl"] = $"{{base}}/site/menus/{rs}" });
                if (r["chef"] is JsonObject chef)
                {
                    chef["squareMedias"] ??= Imgs($"chef-{rs}", 1);
                    chef["rectangleMedias"] ??= Imgs($"chef-{rs}-wide", 1);
                }
            }
            return e;
        }

        /// <summary>Gives an account its defaults; seeded bookings name their dates in days from today.</summary>
        public JsonObject Seed(JsonObject a)
        {
            if (a["password"] is JsonNode p)
            {
                a["passwordHash"] = Hash(S(p)!);
                a.Remove("password");
            }
            var id = L(a["id"]);
            var since = Iso(DateTime.UtcNow.Date);
            a["apiToken"] ??= Guid.NewGuid().ToString("N");
            foreach (var k in new[] { "roles", "favorites", "passport", "hiddenCrm", "bookings", "orders" })
            {
                a[k] ??= new JsonArray();
            }
            a["comments"] ??= new JsonObject();
            a["family"] ??= new JsonObject { ["childs"] = new JsonArray() };
            JsonObject Options(string[] keys, JsonObject o)
            {
                foreach (var k in keys)
                {
                    o[k] = new JsonObject();
                }
                return o;
            }
            a["stayPreference"] ??= new JsonObject
            {
                ["room"] = Options(new[] { "specialRequests", "sleepingHabit", "bathroomHabit", "specificServices" }, new JsonObject { ["easiwareId"] = $"EW{id}" }),
                ["food"] = Options(new[] { "favoriteMoment", "breakfast", "gastronomicExperience", "culinaryPreference", "foodConstraints", "champagne", "wine" },
                    new JsonObject { ["easiwareId"] = $"EW{id}", ["specialRequestsMeals"] = "", ["cocktail"] = "", ["champagneOther"] = "" })
            };
            a["desires"] ??= Options(new[] { "favouriteCultural", "favouriteBeautyAndFitness", "cooking", "otherActivities" },
                new JsonObject { ["@context"] = "/contexts/UserDesires", ["@id"] = $"/user_desires/{id}", ["@type"] = "UserDesires", ["id"] = id, ["unforgettable"] = "" });
            a["subscriptions"] ??= new JsonObject
            {
                ["easiwareId"] = $"EW{id}", ["optinNewsletter"] = B(a["newsletter"]), ["optinNewsletterPR"] = false, ["optinNewsletterAmi"] = false,
                ["optinGift"] = false, ["optinInstants"] = false, ["optinPartner"] = false, ["optOutPR"] = false, ["optOutAMI"] = false,
                ["memberSinceAMI"] = since, ["memberSincePR"] = since, ["amiId"] = S(a["amiID"]), ["sponsorMemberAmi"] = null,
                ["endDateAmi"] = Iso(DateTime.UtcNow.Date.AddYears(1))
            };
            foreach (var b in Arr(a["bookings"]).OfType<JsonObject>().Where(b => b["startInDays"] != null))
            {
                var start = DateTime.UtcNow.Date.AddDays(L(b["startInDays"]));
                b["startDate"] = Iso(start);
                b["endDate"] = Iso(start.AddDays(L(b["nights"])));
                b.Remove("startInDays");
                b.Remove("nights");
            }
            return a;
        }
        #endregion

        #region Lookups
        public IEnumerable<JsonObject> List(string key) => Arr(Catalog[key]).OfType<JsonObject>();

        public JsonObject? Etab(long id) => Etabs.FirstOrDefault(e => L(e["id"]) == id);

        public (JsonObject e, JsonObject r)? Restaurant(long id) =>
            Etabs.SelectMany(e => Arr(e["restaurants"]).OfType<JsonObject>().Select(r => (e, r))).FirstOrDefault(x => L(x.r["id"]) == id) is var x && x.e != null ? x : null;

        public JsonObject? ByToken(string? token)
        {
            lock (Lock)
            {
                return string.IsNullOrEmpty(token) ? null : Accounts.FirstOrDefault(a => S(a["apiToken"]) == token);
            }
        }

        public JsonObject? ByEmail(string? email) =>
            Accounts.FirstOrDefault(a => string.Equals(S(a["email"]), email?.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>The given areas and every area below them.</summary>
        public HashSet<long> AreaTree(IEnumerable<long> roots)
        {
            var set = new HashSet<long>(roots);
            while (List("areas").Where(a => set.Contains(L(a["parentId"])) && !set.Contains(L(a["id"]))).Select(a => L(a["id"])).ToList() is { Count: > 0 } more)
            {
                set.UnionWith(more);
            }
            return set;
        }

        /// <summary>All words a text search may match: names, city, state, country and the area chain.</summary>
        public string Text(JsonObject e, JsonObject? r)
        {
            var words = new List<string?> { S(e["name"]), S(r?["restaurantName"]), S(e["city"]?["label"]), S(e["state"]?["label"]), S(e["country"]?["label"]) };
            for (var area = List("areas").FirstOrDefault(a => L(a["id"]) == L(e["areaId"])); area != null; area = List("areas").FirstOrDefault(a => L(a["id"]) == L(area["parentId"])))
            {
                words.Add(S(area["label"]));
            }
            return string.Join(" ", words.Where(w => w != null));
        }

        public JsonObject? Currency(string? code) => List("currencies").FirstOrDefault(c => S(c["code"]) == code) is JsonObject c ? Clone(c) : null;

        public double Eur(double price, string? code) => Math.Round(price / Math.Max(0.01, D(Currency(code)?["rate"] ?? 1)));
        #endregion

        #region Establishments
        public static JsonObject Core(JsonObject e)
        {
            var o = Clone(e, "hotel", "restaurants");
            o["@id"] = $"/etablissements/{e["id"]}";
            o["@type"] = "Etablissement";
            return o;
        }

        public static double MinRoomPrice(JsonObject e) =>
            Arr(e["hotel"]?["rooms"]).Where(r => !B(r?["disabled"])).Select(r => D(r?["minPrice"])).DefaultIfEmpty(0).Min();

        public JsonObject? HotelBrief(JsonObject e)
        {
            if (e["hotel"] is not JsonObject h)
            {
                return null;
            }
            var o = Clone(h);
            var min = MinRoomPrice(e);
            o["@id"] = $"/hotels/{h["id"]}";
            o["@type"] = "Hotel";
            o["currency"] = Currency(S(h["currency"]));
            foreach (var k in new[] { "minPrice", "minPriceBeforeTax", "minPriceBeforeTaxe", "roomMinPrice" })
            {
                o[k] = min;
            }
            o["minPriceEur"] = Eur(min, S(h["currency"]));
            return o;
        }

        public JsonObject RestaurantBrief(JsonObject e, JsonObject r)
        {
            var o = Clone(r);
            o["@id"] = $"/restaurants/{r["id"]}";
            o["@type"] = "Restaurant";
            o["minPriceEur"] = Eur(D(r["menuMinPrice"]), S(e["synxisCurrencyCode"]));
            o["available"] = true;
            return o;
        }

        /// <summary>An establishment with its hotel and restaurants (EtablissementModel, EtablissementLight).</summary>
        public JsonObject EtabOut(JsonObject e)
        {
            var o = Core(e);
            o["hotel"] = HotelBrief(e);
            o["restaurants"] = A(Arr(e["restaurants"]).OfType<JsonObject>().Select(r => RestaurantBrief(e, r)));
            // The price the list shows and sorts on (order[minPriceEur]): the hotel's, else the first restaurant's.
            o["minPriceEur"] = C((o["hotel"] ?? ((JsonArray)o["restaurants"]!).FirstOrDefault())?["minPriceEur"]);
            return o;
        }

        /// <summary>A hotel with its establishment (HotelModel); the establishment has no hotel of its own.</summary>
        public JsonObject HotelOut(JsonObject e, Avail q)
        {
            var o = HotelBrief(e)!;
            var etab = EtabOut(e);
            etab["hotel"] = null;
            o["etablissement"] = etab;
            o["available"] = HotelAvailable(e, q);
            return o;
        }

        /// <summary>A restaurant with its establishment (RestaurantModel); a hotel restaurant's establishment names the hotel.</summary>
        public JsonObject RestaurantOut(JsonObject e, JsonObject r)
        {
            var o = RestaurantBrief(e, r);
            var etab = Core(e);
            etab["hotel"] = e["hotel"] is JsonObject h ? new JsonObject { ["@id"] = $"/hotels/{h["id"]}", ["id"] = C(h["id"]), ["name"] = C(h["name"]) } : null;
            etab["currencyCodeIso"] = C(e["synxisCurrencyCode"]);
            o["etablissement"] = etab;
            return o;
        }

        /// <summary>The light establishment of the digital passport and the offers: hotel and restaurants as IRIs.</summary>
        public static JsonObject PassportEtab(JsonObject e)
        {
            var o = Core(e);
            o["hotel"] = e["hotel"] is JsonObject h ? $"/hotels/{h["id"]}" : null;
            o["restaurants"] = A(Arr(e["restaurants"]).Select(r => (JsonNode)$"/restaurants/{r?["id"]}"));
            return o;
        }

        /// <summary>One search hit (EtablissementSearchItem, AutocompleteResultItemModel).</summary>
        public JsonObject SearchItem(JsonObject e, JsonObject? r, Avail q, JsonObject? account)
        {
            var inHotel = r != null && e["hotel"] != null;
            var price = r is null ? MinRoomPrice(e) : D(r["menuMinPrice"]);
            var id = L(r is null ? e["hotel"]?["id"] : r["id"]);
            return new JsonObject
            {
                ["@id"] = r is null ? $"/hotels/{id}" : $"/restaurants/{id}",
                ["id"] = id,
                ["type"] = r is null ? "hotel" : "restaurant",
                ["name"] = S(r is null ? e["hotel"]?["name"] : r["restaurantName"]),
                ["subTitle"] = C(e["subtitle"]),
                ["city"] = S(e["city"]?["label"]),
                ["state"] = S(e["state"]?["label"]),
                ["country"] = S(e["country"]?["label"]),
                ["qualitelisSatisfactionAverage"] = C(e["qualitelis"]?["satisfactionAverage"]),
                ["available"] = r != null || HotelAvailable(e, q),
                ["minPriceBeforeTax"] = price,
                ["minPriceEur"] = Eur(price, S(e["synxisCurrencyCode"])),
                ["filterServices"] = A(Arr(e["filters"]).Select(f => (JsonNode)L(f?["id"]).ToString(CultureInfo.InvariantCulture))),
                ["images"] = C(e["images"]),
                ["favorite"] = account != null && IsFavorite(account, r is null ? "hotel" : "restaurant", id),
                ["mainRestaurant"] = B(r?["isMainRestaurant"]),
                ["location"] = new JsonObject { ["lat"] = C(e["latitude"]), ["lon"] = C(e["longitude"]) },
                ["sinxisCurrencyCode"] = C(e["synxisCurrencyCode"]),
                ["isHotelRestaurant"] = inHotel,
                ["pictures"] = C(r?["pictures"]),
                ["carouselInformations"] = C(r?["carouselInformations"]),
                ["etablissementId"] = C(e["id"]),
                ["parentType"] = inHotel ? "hotel" : null,
                ["etablissementExperiences"] = C(e["etablissementExperiences"])
            };
        }
        #endregion

        #region Availability
        public int Booked(JsonObject e, JsonObject room, DateTime from, DateTime to)
        {
            lock (Lock)
            {
                return Accounts.SelectMany(a => Arr(a["bookings"])).OfType<JsonObject>()
                    .Where(b => L(b["etablissementId"]) == L(e["id"]) && S(b["status"]) != "Cancelled" && Date(b["startDate"]) < to && Date(b["endDate"]) > from)
                    .Sum(b => Arr(b["rooms"]).Count(x => L(x?["roomId"]) == L(room["id"])));
            }
        }

        /// <summary>A room type is free when its stock, less the rooms booked on those nights, covers the rooms asked and they hold the persons.</summary>
        public bool RoomAvailable(JsonObject e, JsonObject room, Avail q)
        {
            if (B(room["disabled"]))
            {
                return false;
            }
            if (q.From is not DateTime from || q.To is not DateTime to)
            {
                return true;
            }
            var nights = (to - from).Days;
            return nights >= 1 && nights <= 30 && from >= DateTime.UtcNow.Date && q.Persons <= q.Rooms * L(room["capacity"])
                && L(room["stock"]) - Booked(e, room, from, to) >= q.Rooms;
        }

        public bool HotelAvailable(JsonObject e, Avail q) =>
            Arr(e["hotel"]?["rooms"]).OfType<JsonObject>().Any(r => RoomAvailable(e, r, q));

        /// <summary>Free room types with their rates for the stay asked (SynxisRoomAvailabilityModel).</summary>
        public IEnumerable<JsonNode> SynxisRooms(JsonObject e, Avail q)
        {
            if (q.From is not DateTime from || q.To is not DateTime to)
            {
                yield break;
            }
            var nights = (to - from).Days;
            var currency = S(e["hotel"]?["currency"]);
            JsonObject Rate(string code, string name, double before) => new JsonObject
            {
                ["ratePlanCode"] = code,
                ["ratePlanName"] = name,
                ["totalAmount"] = new JsonObject
                {
                    ["amountBeforeTax"] = before, ["amountAfterTax"] = Math.Round(before * 1.1), ["currencyCode"] = currency,
                    ["taxes"] = new JsonArray(new JsonObject { ["amount"] = Math.Round(before * 0.1), ["descriptions"] = new JsonObject { ["text"] = "VAT 10%" } })
                }
            };
            foreach (var room in Arr(e["hotel"]?["rooms"]).OfType<JsonObject>().Where(r => RoomAvailable(e, r, q)))
            {
                var before = (D(room["minPrice"]) * q.Rooms + Math.Max(0, q.Persons - 2 * q.Rooms) * 40) * nights;
                yield return new JsonObject
                {
                    ["idSynxis"] = C(e["synxisId"]),
                    ["code"] = C(room["code"]),
                    ["roomTypeCode"] = C(room["code"]),
                    ["name"] = C(room["name"]),
                    ["description"] = C(room["longDescription"]),
                    ["rates"] = new JsonArray(Rate("FLEX", "Flexible", before), Rate("NREF", "Non refundable", Math.Round(before * 0.9))),
                    ["cancels"] = new JsonArray(new JsonObject { ["penaltyDescription"] = new JsonObject { ["text"] = "Free cancellation until 48 h before arrival" } })
                };
            }
        }
        #endregion

        #region Accounts
        private static readonly string[] _userFields =
        {
            "id", "email", "roles", "apiToken", "photoURL", "firstName", "lastName", "civility", "birthdate", "mobile", "memberStatus", "addressType",
            "address1", "address2", "zipCode", "city", "country", "state", "raisonSocial", "enterpriseFunction", "firm", "amiID"
        };

        /// <summary>The signed-in user's profile (User).</summary>
        public static JsonObject Me(JsonObject a)
        {
            var o = new JsonObject { ["@context"] = "/contexts/User", ["@id"] = $"/users/{a["id"]}", ["@type"] = "User", ["success"] = true };
            foreach (var f in _userFields)
            {
                o[f] = C(a[f]);
            }
            return o;
        }

        public static bool IsFavorite(JsonObject a, string type, long id) =>
            Arr(a["favorites"]).Any(f => S(f?["type"]) == type && L(f?["id"]) == id);

        /// <summary>A booking with its establishment, rooms, services and totals (StayModel).</summary>
        public JsonObject StayOut(JsonObject b)
        {
            var e = Etab(L(b["etablissementId"]))!;
            var o = Clone(b, "etablissementId");
            var start = Date(b["startDate"]);
            var nights = (Date(b["endDate"]) - start).Days;
            var currency = S(e["hotel"]?["currency"]) ?? S(e["synxisCurrencyCode"]);
            var rooms = new JsonArray();
            double total = 0;
            foreach (var r in Arr(b["rooms"]))
            {
                var room = Arr(e["hotel"]?["rooms"]).FirstOrDefault(x => L(x?["id"]) == L(r?["roomId"]));
                var before = D(room?["minPrice"]) * nights;
                total += Math.Round(before * 1.1);
                rooms.Add(new JsonObject
                {
                    ["roomType"] = C(room), ["ratePlan"] = C(r?["ratePlan"]), ["cancelPenalty"] = C(r?["cancelPenalty"]),
                    ["totalAmountBeforeTax"] = before, ["totalAmountAfterTax"] = Math.Round(before * 1.1), ["totalAmountCurrency"] = currency,
                    ["totalTaxes"] = Math.Round(before * 0.1), ["totalTaxesCurrencyCode"] = currency, ["totalFees"] = 0, ["totalFeesCurrencyCode"] = currency
                });
            }
            var services = new JsonArray();
            foreach (var s in Arr(b["services"]))
            {
                var addon = Arr(e["hotel"]?["services"]).FirstOrDefault(x => S(x?["code"]) == S(s?["code"]));
                total += D(addon?["price"]);
                services.Add(new JsonObject { ["id"] = C(s?["id"]), ["serviceType"] = C(addon), ["startAt"] = Iso(start.AddDays(L(s?["dayOffset"]))) });
            }
            o["@id"] = $"/bookings/{b["id"]}";
            o["etablissement"] = EtabOut(e);
            // The stay's page offers the main restaurant's menu.
            o["etablissement"]!["mainRestaurant"] = Arr(e["restaurants"]).OfType<JsonObject>().FirstOrDefault(r => B(r["isMainRestaurant"])) is JsonObject main ? RestaurantBrief(e, main) : null;
            o["nbNights"] = nights;
            o["nbRooms"] = rooms.Count;
            o["rooms"] = rooms;
            o["services"] = services;
            o["price"] = total;
            o["currency"] = currency;
            o["travelBookUrl"] = $"{{base}}/site/us/travel-book/{b["crmId"]}";
            o["digitalPassportUrl"] = $"{{base}}/site/us/digital-passport/{b["crmId"]}";
            o["isRetire"] = B(e["isRetire"]);
            return o;
        }

        /// <summary>The passport's experiences: past stays from the CRM (unless deleted) and the ones added by hand.</summary>
        public IEnumerable<(long etab, JsonObject experience)> Experiences(JsonObject a)
        {
            foreach (var b in Arr(a["bookings"]).OfType<JsonObject>()
                .Where(b => S(b["status"]) != "Cancelled" && Date(b["endDate"]) <= DateTime.UtcNow && !Arr(a["hiddenCrm"]).Any(h => L(h) == L(b["crmId"]))))
            {
                yield return (L(b["etablissementId"]), Experience(b["id"], b["crmId"], b["startDate"], b["endDate"]));
            }
            foreach (var p in Arr(a["passport"]).OfType<JsonObject>())
            {
                yield return (L(p["etablissementId"]), Experience(p["id"], null, p["startDate"], p["endDate"]));
            }
        }

        private static JsonObject Experience(JsonNode? id, JsonNode? crmId, JsonNode? start, JsonNode? end) => new JsonObject
        {
            ["id"] = C(id), ["crmId"] = C(crmId), ["startDate"] = C(start), ["endDate"] = C(end), ["nbNights"] = (Date(end) - Date(start)).Days
        };
        #endregion
    }
}
