/*
 * Supplies the home screen's push content and slider push content, each as an ApiListItems list.
 * The online methods wrap a Refit call in an ApiTask with a success-status converter. They hand
 * that task to apiManager together with a callback that gives a machine-local cache key per locale
 * and an expiry, and apiManager decides whether the cache or the remote call answers. The offline
 * methods build fixed per-locale lists in memory from embedded image resources and app: links,
 * with no network or cache access. All four read CurrentApiLocal from the base class, so both
 * results and cache keys follow the current locale.
 */
using ElsaNor.Enum;
using ElsaNor.Interfaces.Api;
using ElsaNor.Interfaces.Services;
using ElsaNor.Models;
using ElsaNor.Utils;
using Refit;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ElsaNor.Services
{
    /// <summary>
    /// Gets apiManager and CurrentApiLocal from BaseApiService and keeps no mutable state of its
    /// own, only the three fields set once in the constructor.
    /// </summary>
    public class PushContentService : BaseApiService, IPushContentService
    {
        /// <summary>
        /// Refit-generated client bound to the injected HttpClient, so its base address and default
        /// headers come from that client.
        /// </summary>
        private readonly IPushContentApi _apiPushContentClient;
        /// <summary>
        /// Both converters point at the same generic HttpResponseConverter.ConvertSuccessStatus,
        /// closed over a different item type, to turn a raw response into the typed list.
        /// </summary>
        private readonly Converter<HttpResponseMessage, ApiListItems<HomeSliderPushContent>> _apiSliderPushConverter;
        private readonly Converter<HttpResponseMessage, ApiListItems<HomePushContent>> _apiPushConverter;

        /// <summary>
        /// configurationService is only forwarded to the base constructor, and apiClient is used
        /// once to build the Refit client.
        /// </summary>
        public PushContentService(IApiManager apiManager, IConfigurationService configurationService, HttpClient apiClient) : base(apiManager, configurationService)
        {
            _apiPushContentClient = RestService.For<IPushContentApi>(apiClient);
            // These are method-group conversions. No response is read here, and the delegates are
            // only stored for the ApiTask instances built on each call.
            _apiSliderPushConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<HomeSliderPushContent>>;
            _apiPushConverter = HttpResponseConverter.ConvertSuccessStatus<ApiListItems<HomePushContent>>;
        }

        public async Task<ApiListItems<HomePushContent>> GetPushContents()
        {
            // The lambda defers the request, so building the task makes no HTTP call.
            // CurrentApiLocal is read when the lambda runs, not when the task is created.
            var apiTask = new ApiTask<ApiListItems<HomePushContent>>(() => _apiPushContentClient.GetHomePushContent(CurrentApiLocal), _apiPushConverter);
            // GetCacheInformation is passed as a method group, so its key and expiry are computed
            // whenever apiManager invokes it. ConfigureAwait(false) lets the continuation resume
            // off the caller's synchronization context.
            return await apiManager.GetFromCacheOrRunRemoteTask(apiTask, GetCacheInformation).ConfigureAwait(false);
        }

        /// <summary>
        /// Follows the same flow as GetPushContents but uses slider items, the slider converter and
        /// its own cache key, so the two lists never share a cache entry.
        /// </summary>
        public async Task<ApiListItems<HomeSliderPushContent>> GetSliderPushContents()
        {
            var apiTask = new ApiTask<ApiListItems<HomeSliderPushContent>>(() => _apiPushContentClient.GetHomeSliderPushContent(CurrentApiLocal), _apiSliderPushConverter);
            return await apiManager.GetFromCacheOrRunRemoteTask(apiTask, GetSliderCacheInformation).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the cache descriptor from machine-local storage, a key per locale and an absolute
        /// expiry. For example, with CurrentApiLocal "fr_FR" the key is "PushContent_fr_FR", and
        /// with a duration of 2 hours a call at 10:00 UTC gives an expiry of 12:00 UTC.
        /// </summary>
        private (StorageType StorageType, string Key, DateTimeOffset ExpirationDate) GetCacheInformation() => (StorageType.LocalMachine, $"PushContent_{CurrentApiLocal}", DateTimeOffset.UtcNow.AddHours(Constants.ApiDefaultCacheHoursDuration));
        /// <summary>
        /// Differs only in the key prefix, for example "SliderPushContent_fr_FR", which keeps
        /// slider and plain push entries apart for the same locale.
        /// </summary>
        private (StorageType StorageType, string Key, DateTimeOffset ExpirationDate) GetSliderCacheInformation() => (StorageType.LocalMachine, $"SliderPushContent_{CurrentApiLocal}", DateTimeOffset.UtcNow.AddHours(Constants.ApiDefaultCacheHoursDuration));

        /// <summary>
        /// Builds fallback push content in memory without touching the network or the cache. A new
        /// list is created on every call, so a caller can change it without affecting later calls.
        /// </summary>
        public ApiListItems<HomePushContent> GetOfflinePushContents()
        {
            List<HomePushContent> models;
            // Matches exact, case-sensitive locale strings in underscore form. Any other value,
            // null included, falls through to the English default.
            switch (CurrentApiLocal)
            {
                case "fr_FR"://fr
                {
                    models = new List<HomePushContent> {
                        new HomePushContent {
                            Title ="OFFREZ LE VOYAGE DE DEMAIN",
                            Cta = "VOIR TOUS LES COFFRETS CADEAUX",
                            Image = "resource://ElsaNor.Resources.assets.Push-Gift.jpg",
                            Url = "app:gift"
                        }};
                    break;
                }
                case "de_DE"://de
                {
                    models = new List<HomePushContent> {
                        new HomePushContent {
                            Title = $"OFFERIEREN SIE DIE REISE VON MORGEN",
                            Cta = $"EINE GESCHENKBOX VERSCHENKEN",
                            Image = "resource://ElsaNor.Resources.assets.Push-Gift.jpg",
                            Url = "app:gift"

                        }};
                    break;
                }
                case "es_ES"://es
                {
                    models = new List<HomePushContent> {
                        new HomePushContent {
                            Title = "OFRECER EL VIAJE DE MAÑANA",
                            Cta = $"REGALAR UN COFRE",
                            Image = "resource://ElsaNor.Resources.assets.Push-Gift.jpg",
                            Url = "app:gift"

                        }};
                    break;
                }
                case "it_IT"://it
                {
                    models = new List<HomePushContent> {
                        new HomePushContent {
                            Title = "OFFRI IL VIAGGIO DI DOMANI",
                            Cta = "REGALARE UN COFANETTO",
                            Image = "resource://ElsaNor.Resources.assets.Push-Gift.jpg",
                            Url = "app:gift"
                        }};
                    break;
                }
                // Both Portuguese locales share one entry.
                case "pt_BR"://pt-BR
                case "pt_PT"://pt
                {
                    models = new List<HomePushContent> {
                        new HomePushContent {
                            Title = $"PRESENTEIE COM UMA VIAGEM PARA AMANHÃ",
                            Cta = $"OFERECER UM KIT EXPERIENCIAS",
                            Image = "resource://ElsaNor.Resources.assets.Push-Gift.jpg",
                            Url = "app:gift"
                        }};
                    break;
                }
                case "ru_RU"://ru
                {
                    models = new List<HomePushContent> {
                        new HomePushContent {
                            Title =$"ПРИДУМАЙТЕ СВОЕ НОВОЕ ПУТЕШЕСТВИЕ",
                            Cta = "НАБОР В ПОДАРОК",
                            Image = "resource://ElsaNor.Resources.assets.Push-Gift.jpg",
                            Url = "app:gift"
                        }};
                    break;
                }
                // These locales get no offline push item at all, so the result has an empty Items
                // list and TotalItems 0 rather than the English fallback.
                case "ja_JP"://ja_JP
                case "jp_JP":
                case "zh_CHS"://zh_CHS
                case "cn_CN"://cn_CN
                {
                    models = new List<HomePushContent>();
                    break;
                }
                // Catches every locale not listed above, including null and unlisted spellings.
                default://en
                {
                    models = new List<HomePushContent> {
                        new HomePushContent {
                            Title =$"OFFER THE TRIP OF TOMORROW",
                            Cta = $"OFFER A GIFT BOX",
                            Image = "resource://ElsaNor.Resources.assets.Push-Gift.jpg",
                            Url = "app:gift"
                        },
                    };
                    break;
                }
            }

            // TotalItems mirrors the list length, which is 1 for most locales and 0 for the ja_JP,
            // jp_JP, zh_CHS and cn_CN group.
            var apiListItem = new ApiListItems<HomePushContent>
            {
                Items = models,
                TotalItems = models.Count,
            };
            return apiListItem;
        }

        /// <summary>
        /// Offline slider content, built fresh on each call like GetOfflinePushContents. Most
        /// locales get the same four slides in the same order (offers, spa, getaway, register),
        /// each with an embedded image and an app: link.
        /// </summary>
        public ApiListItems<HomeSliderPushContent> GetOfflineSliderPushContents()
        {
            List<HomeSliderPushContent> models;
            // Uses the same exact-match rules as the push switch, but here the Japanese and
            // Chinese groups get one slide each instead of none.
            switch (CurrentApiLocal)
            {
                case "fr_FR"://fr
                {
                    models = new List<HomeSliderPushContent> {
                        new HomeSliderPushContent {
                            Title ="Nuits offertes, avantages exclusifs, remises et bien plus encore…",
                            SubTitle = $"OFFRES SPÉCIALES",
                            Image = "resource://ElsaNor.Resources.assets.Push-Offer.jpg",
                            Url = "app:offer"
                        },
                        new HomeSliderPushContent {
                            Title =$"Préserver son bien-être, la parenthèse essentielle",
                            SubTitle = $"NOS HÔTELS SPA",
                            Image = "resource://ElsaNor.Resources.assets.Push-SPA.jpg",
                            Url = "app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title =$"Nos hôtels les plus romantiques ",
                            SubTitle = $"ESCAPADE POUR DEUX",
                            Image = "resource://ElsaNor.Resources.assets.Push-Escapade.jpg",
                            Url = "app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title =$"Bénéficiez d’offres et d’attentions personnalisées ",
                            SubTitle = $"INSCRIVEZ-VOUS",
                            Image = "resource://ElsaNor.Resources.assets.push-Fid.jpg",
                            Url = "app:register"
                        }
                    };
                    break;
                }
                case "de_DE"://de
                {
                    // The register subtitle is upper-cased by ToUpper() each time the list is
                    // built, using the current culture's casing rules. The English entry instead
                    // stores its text already in upper case.
                    models = new List<HomeSliderPushContent> {
                        new HomeSliderPushContent {
                            Title =$"Gratisübernachtungen, exklusive Vorteile, Rabatte und vieles mehr …",
                            SubTitle = $"OFFRES SPÉCIALES",
                            Image = "resource://ElsaNor.Resources.assets.Push-Offer.jpg",
                            Url = $"app:offer"
                        },
                        new HomeSliderPushContent {
                            Title =$"Das wohlergehen schützen, der wesentliche abstecher",
                            SubTitle = $"SPA & SCHÖNHEIT",
                            Image = "resource://ElsaNor.Resources.assets.Push-SPA.jpg",
                            Url = $"app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title =$"Unsere romantischsten hotels",
                            SubTitle = $"AUSFLUG FÜR ZWEI",
                            Image = "resource://ElsaNor.Resources.assets.Push-Escapade.jpg",
                            Url = $"app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title =$"Von besonderen Angeboten und Aufmerksamkeiten zu profitieren" ,
                            SubTitle = $"Melden Sie sich an".ToUpper(),
                            Image = "resource://ElsaNor.Resources.assets.push-Fid.jpg",
                            Url = $"app:register"
                        }
                    };
                    break;
                }
                case "es_ES"://es
                {
                    models = new List<HomeSliderPushContent> {
                        new HomeSliderPushContent {
                            Title =$"Noches gratis, ventajas exclusivas, descuentos y mucho más…",
                            SubTitle = $"OFERTAS ESPECIALES",
                            Image = "resource://ElsaNor.Resources.assets.Push-Offer.jpg",
                            Url = $"app:offer"
                        },
                        new HomeSliderPushContent {
                            Title =$"Preserve su bienestar, el paréntesis esencial",
                            SubTitle = $"SPA",
                            Image = "resource://ElsaNor.Resources.assets.Push-SPA.jpg",
                            Url = $"app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title =$"Nuestros hoteles más románticos",
                            SubTitle = $"ESCAPADA PARA DOS",
                            Image = "resource://ElsaNor.Resources.assets.Push-Escapade.jpg",
                            Url = $"app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title =$"Beneficia de ofertas y atenciones especiales" ,
                            SubTitle = $"Regístrese".ToUpper(),
                            Image = "resource://ElsaNor.Resources.assets.push-Fid.jpg",
                            Url = $"app:register"
                        }
                    };
                    break;
                }
                case "it_IT"://it
                {
                    models = new List<HomeSliderPushContent> {
                        new HomeSliderPushContent {
                            Title =$"Notti gratuite, vantaggi esclusivi, sconti e molto altro ancora…",
                            SubTitle = $"OFFERTE SPECIALI",
                            Image = "resource://ElsaNor.Resources.assets.Push-Offer.jpg",
                            Url = $"app:offer"
                        },
                        new HomeSliderPushContent {
                            Title =$"Prendersi cura del proprio benessere, un imprescindibile momento per sé",
                            SubTitle = $"SPA & BELLEZZA",
                            Image = "resource://ElsaNor.Resources.assets.Push-SPA.jpg",
                            Url = $"app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title =$"I nostri alberghi più romantici ",
                            SubTitle = $"DUE CUORI IN VIAGGIO",
                            Image = "resource://ElsaNor.Resources.assets.Push-Escapade.jpg",
                            Url = $"app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title =$"Usufruite di offerte e attenzioni speciali" ,
                            SubTitle = $"Iscrivetevi".ToUpper(),
                            Image = "resource://ElsaNor.Resources.assets.push-Fid.jpg",
                            Url = $"app:register"
                        }
                    };
                    break;
                }
                // Both Portuguese locales share one slide set.
                case "pt_BR"://pt-BR
                case "pt_PT"://pt
                {
                    models = new List<HomeSliderPushContent> {
                        new HomeSliderPushContent {
                            Title =$"Noites grátis, benefícios exclusivos, descontos e muito mais...",
                            SubTitle = $"OFERTAS ESPECIAIS",
                            Image = "resource://ElsaNor.Resources.assets.Push-Offer.jpg",
                            Url = $"app:offer"
                        },
                        new HomeSliderPushContent {
                            Title =$"Preservar seu bem-estar, uma pausa essencial",
                            SubTitle = $"SPA",
                            Image = "resource://ElsaNor.Resources.assets.Push-SPA.jpg",
                            Url = $"app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title =$"Nossos hotéis mais românticos",
                            SubTitle = $"ESCAPADA PARA DOIS",
                            Image = "resource://ElsaNor.Resources.assets.Push-Escapade.jpg",
                            Url = $"app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title =$"Aproveite ofertas e atenções especiais" ,
                            SubTitle = $"Inscreva-se".ToUpper(),
                            Image = "resource://ElsaNor.Resources.assets.push-Fid.jpg",
                            Url = $"app:register"
                        }
                    };
                    break;
                }
                case "ru_RU"://ru
                {
                    models = new List<HomeSliderPushContent> {
                        new HomeSliderPushContent {
                            Title =$"Бесплатные ночи, эксклюзивные преимущества, скидки и многое другое...",
                            SubTitle = $"СПЕЦИАЛЬНЫЕ ПРЕДЛОЖЕНИЯ",
                            Image = "resource://ElsaNor.Resources.assets.Push-Offer.jpg",
                            Url = $"app:offer"
                        },
                        new HomeSliderPushContent {
                            Title =$"Позаботьтесь о своем благополучии, в абсолютной гармонии",
                            SubTitle = $"СПА & КРАСОТА",
                            Image = "resource://ElsaNor.Resources.assets.Push-SPA.jpg",
                            Url = $"app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title =$"Наши самые романтичные отели",
                            SubTitle = $"ОТДЫХ ДЛЯ ДВОИХ",
                            Image = "resource://ElsaNor.Resources.assets.Push-Escapade.jpg",
                            Url = $"app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title =$"Bоспользоваться специальными предложениями и эксклюзивным сервисом" ,
                            SubTitle = $"Зарегистрируйтесь".ToUpper(),
                            Image = "resource://ElsaNor.Resources.assets.push-Fid.jpg",
                            Url = $"app:register"
                        }
                    };
                    break;
                }
                // Both the ja_JP and jp_JP spellings land here. The single slide links with a
                // semicolon-separated list of numbers in its app: destination link.
                case "ja_JP"://ja_JP
                case "jp_JP":
                {
                    models = new List<HomeSliderPushContent> {
                        new HomeSliderPushContent {
                            Title =$"フランスの美しい地方",
                            SubTitle = $"フランス",
                            Image = "resource://ElsaNor.Resources.assets.Push-France.jpg",
                            Url = "app:destination:hotel:11;23;16;9;24;15;20;21;10;14"
                        }
                    };
                    break;
                }
                // The Chinese locales get one slide with the same image and link as the Japanese
                // case, differing only in text.
                case "zh_CHS"://zh_CHS
                case "cn_CN"://cn_CN
                {
                    models = new List<HomeSliderPushContent> {
                        new HomeSliderPushContent {
                            Title =$"法国风景特别优美的地区",
                            SubTitle = $"法国",
                            Image = "resource://ElsaNor.Resources.assets.Push-France.jpg",
                            Url = "app:destination:hotel:11;23;16;9;24;15;20;21;10;14"
                        }
                    };
                    break;
                }
                // Any unmatched locale, null included, gets the English slide set.
                default://en
                {
                    models = new List<HomeSliderPushContent> {
                        new HomeSliderPushContent {
                            Title =$"Free nights, exclusive benefits, discounts, and much more…",
                            SubTitle = $"SPECIAL OFFERS",
                            Image = "resource://ElsaNor.Resources.assets.Push-Offer.jpg",
                            Url = $"app:offer"
                        },
                        new HomeSliderPushContent {
                            Title =$"Nurture your well-being, the essential getaway",
                            SubTitle = $"SPA & BEAUTY HOTELS",
                            Image = "resource://ElsaNor.Resources.assets.Push-SPA.jpg",
                            Url = $"app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title =$"Our most romantic hotels ",
                            SubTitle = $"GETAWAY FOR TWO",
                            Image = "resource://ElsaNor.Resources.assets.Push-Escapade.jpg",
                            Url = $"app:thematic:hotel:5"
                        },
                        new HomeSliderPushContent {
                            Title = $"Benefit from exclusive offers and special attentions" ,
                            SubTitle = "REGISTER",
                            Image = "resource://ElsaNor.Resources.assets.push-Fid.jpg",
                            Url = $"app:register"
                        }
                    };
                    break;
                }
            }

            // TotalItems is set from the list, giving 4 for most locales and 1 for the Japanese
            // and Chinese cases.
            var apiListItem = new ApiListItems<HomeSliderPushContent>
            {
                Items = models,
                TotalItems = models.Count,
            };
            return apiListItem;
        }


    }
}
