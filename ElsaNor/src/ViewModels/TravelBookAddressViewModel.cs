/*
 * Holds a named address for display, given as a name and up to three address lines. Every value is
 * set once through the constructor and cannot change afterwards, as no property has a setter.
 */
using ElsaNor.Enum;
using ElsaNor.Extensions;
using ElsaNor.Interfaces.Services;
using ElsaNor.Interfaces.ViewModels;
using ElsaNor.Models;
using ElsaNor.Resources;
using ElsaNor.ViewParameters;

namespace ElsaNor.ViewModels
{
  public class TravelBookAddressViewModel
  {
    public string Name { get; }

    public string Address1 { get; }

    public string Address2 { get; }

    public string Address3 { get; }

    public double Latitude { get; }

    public double Longitude { get; }

    public TravelBookAddressViewModel(string name, string address1, string address2, string address3)
    {
      Name = name;
      Address1 = address1;
      Address2 = address2;
      Address3 = address3;
    }
  }
}
