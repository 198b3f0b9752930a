/*
 * Holds ten grape-variety choices as booleans, each mapped to a literal dotted JSON key such as
 * wine.pinot_noir. Each property stores its value in a private field and calls OnPropertyChanged
 * with its own name on every set. It follows the same pattern as FoodConstraints and is nested in
 * FoodStayPreferenceRequest.
 */
using Newtonsoft.Json;
using ElsaNor.ViewModels;

namespace ElsaNor.Models.Account {
  public class Wine : BaseNotifyPropertyChanged {
    /// <summary>
    /// The string passed to OnPropertyChanged must match the property name exactly, so a rename
    /// must update both together.
    /// </summary>
    [JsonProperty("wine.cabernet_sauvignon_noir")]
    public bool WineCabernetSauvignonNoir {
      get => wineCabernetSauvignonNoir;
      // The setter notifies on every assignment, even when the value does not change.
      set {
        wineCabernetSauvignonNoir = value;
        OnPropertyChanged("WineCabernetSauvignonNoir");
      }
    }

    [JsonProperty("wine.merlot_noir")]
    public bool WineMerlotNoir {
      get => wineMerlotNoir;
      set {
        wineMerlotNoir = value;
        OnPropertyChanged("WineMerlotNoir");
      }
    }

    [JsonProperty("wine.airen_blanc")]
    public bool WineAirenBlanc {
      get => wineAirenBlanc;
      set {
        wineAirenBlanc = value;
        OnPropertyChanged("WineAirenBlanc");
      }
    }

    [JsonProperty("wine.tempranillo_noir")]
    public bool WineTempranilloNoir {
      get => wineTempranilloNoir;
      set {
        wineTempranilloNoir = value;
        OnPropertyChanged("WineTempranilloNoir");
      }
    }

    [JsonProperty("wine.chardonnay_blanc")]
    public bool WineChardonnayBlanc {
      get => wineChardonnayBlanc;
      set {
        wineChardonnayBlanc = value;
        OnPropertyChanged("WineChardonnayBlanc");
      }
    }

    [JsonProperty("wine.syrah_noire")]
    public bool WineSyrahNoire {
      get => wineSyrahNoire;
      set {
        wineSyrahNoire = value;
        OnPropertyChanged("WineSyrahNoire");
      }
    }

    [JsonProperty("wine.grenache_noir")]
    public bool WineGrenacheNoir {
      get => wineGrenacheNoir;
      set {
        wineGrenacheNoir = value;
        OnPropertyChanged("WineGrenacheNoir");
      }
    }

    [JsonProperty("wine.sauvignon_blanc")]
    public bool WineSauvignonBlanc {
      get => wineSauvignonBlanc;
      set {
        wineSauvignonBlanc = value;
        OnPropertyChanged("WineSauvignonBlanc");
      }
    }

    [JsonProperty("wine.trebbiano_toscano_blanc")]
    public bool WineTrebbianoToscanoBlanc {
      get => wineTrebbianoToscanoBlanc;
      set {
        wineTrebbianoToscanoBlanc = value;
        OnPropertyChanged("WineTrebbianoToscanoBlanc");
      }
    }

    [JsonProperty("wine.pinot_noir")]
    public bool WinePinotNoir {
      get => winePinotNoir;
      set {
        winePinotNoir = value;
        OnPropertyChanged("WinePinotNoir");
      }
    }

    /// <summary>
    /// The fields default to false, so a variety whose key is absent from the JSON reads as not
    /// chosen.
    /// </summary>
    private bool wineCabernetSauvignonNoir;
    private bool wineMerlotNoir;
    private bool wineAirenBlanc;
    private bool wineTempranilloNoir;
    private bool wineChardonnayBlanc;
    private bool wineSyrahNoire;
    private bool wineGrenacheNoir;
    private bool wineSauvignonBlanc;
    private bool wineTrebbianoToscanoBlanc;
    private bool winePinotNoir;
  }
}
