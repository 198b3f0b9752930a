/*
 * Holds ten allergy flags as booleans. Each flag is bound to a JSON key that contains a dot, such
 * as constraint_allergies_options.wheat, and Newtonsoft.Json reads that key as one literal name,
 * not as a nested path. Each property keeps its value in a private field declared at the end of
 * the class. On every set it calls OnPropertyChanged, inherited from BaseNotifyPropertyChanged,
 * with its own name. The setters never compare the old and new value, so assigning the same value
 * still notifies. The same object is serialized and is also nested in FoodStayPreferenceRequest.
 */
using Newtonsoft.Json;
using ElsaNor.ViewModels;

namespace ElsaNor.Models.Account {
  public class FoodConstraints : BaseNotifyPropertyChanged {
    /// <summary>
    /// The name passed to OnPropertyChanged is written by hand and must match the property, so
    /// renaming a property means changing that string as well.
    /// </summary>
    [JsonProperty("constraint_allergies_options.wheat")]
    public bool ConstraintAllergiesOptionsWheat {
      get => constraintAllergiesOptionsWheat;
      set {
        constraintAllergiesOptionsWheat = value;
        OnPropertyChanged("ConstraintAllergiesOptionsWheat");
      }
    }

    [JsonProperty("constraint_allergies_options.milk")]
    public bool ConstraintAllergiesOptionsMilk {
      get => constraintAllergiesOptionsMilk;
      set {
        constraintAllergiesOptionsMilk = value;
        OnPropertyChanged("ConstraintAllergiesOptionsMilk");
      }
    }

    [JsonProperty("constraint_allergies_options.eggs")]
    public bool ConstraintAllergiesOptionsEggs {
      get => constraintAllergiesOptionsEggs;
      set {
        constraintAllergiesOptionsEggs = value;
        OnPropertyChanged("ConstraintAllergiesOptionsEggs");
      }
    }

    [JsonProperty("constraint_allergies_options.peanuts")]
    public bool ConstraintAllergiesOptionsPeanuts {
      get => constraintAllergiesOptionsPeanuts;
      set {
        constraintAllergiesOptionsPeanuts = value;
        OnPropertyChanged("ConstraintAllergiesOptionsPeanuts");
      }
    }

    [JsonProperty("constraint_allergies_options.soya")]
    public bool ConstraintAllergiesOptionsSoya {
      get => constraintAllergiesOptionsSoya;
      set {
        constraintAllergiesOptionsSoya = value;
        OnPropertyChanged("ConstraintAllergiesOptionsSoya");
      }
    }

    [JsonProperty("constraint_allergies_options.nuts")]
    public bool ConstraintAllergiesOptionsNuts {
      get => constraintAllergiesOptionsNuts;
      set {
        constraintAllergiesOptionsNuts = value;
        OnPropertyChanged("ConstraintAllergiesOptionsNuts");
      }
    }

    [JsonProperty("constraint_allergies_options.fish")]
    public bool ConstraintAllergiesOptionsFish {
      get => constraintAllergiesOptionsFish;
      set {
        constraintAllergiesOptionsFish = value;
        OnPropertyChanged("ConstraintAllergiesOptionsFish");
      }
    }

    [JsonProperty("constraint_allergies_options.sesame")]
    public bool ConstraintAllergiesOptionsSesame {
      get => constraintAllergiesOptionsSesame;
      set {
        constraintAllergiesOptionsSesame = value;
        OnPropertyChanged("ConstraintAllergiesOptionsSesame");
      }
    }

    [JsonProperty("constraint_allergies_options.shellfish")]
    public bool ConstraintAllergiesOptionsShellfish {
      get => constraintAllergiesOptionsShellfish;
      set {
        constraintAllergiesOptionsShellfish = value;
        OnPropertyChanged("ConstraintAllergiesOptionsShellfish");
      }
    }

    [JsonProperty("constraint_allergies_options.molluscs")]
    public bool ConstraintAllergiesOptionsMolluscs {
      get => constraintAllergiesOptionsMolluscs;
      set {
        constraintAllergiesOptionsMolluscs = value;
        OnPropertyChanged("ConstraintAllergiesOptionsMolluscs");
      }
    }

    /// <summary>
    /// The backing fields start false, so a key that is absent from the JSON leaves that allergy
    /// unset.
    /// </summary>
    private bool constraintAllergiesOptionsWheat;
    private bool constraintAllergiesOptionsMilk;
    private bool constraintAllergiesOptionsEggs;
    private bool constraintAllergiesOptionsPeanuts;
    private bool constraintAllergiesOptionsSoya;
    private bool constraintAllergiesOptionsNuts;
    private bool constraintAllergiesOptionsFish;
    private bool constraintAllergiesOptionsSesame;
    private bool constraintAllergiesOptionsShellfish;
    private bool constraintAllergiesOptionsMolluscs;
  }
}
