/*
 * Adds display price, pin type, detail image, a clustering opt-out and callout data to the Forms
 * pin. Click lets code raise the pin's own Clicked event.
 */
using Newtonsoft.Json;
using ElsaNor.Enum;
using ElsaNor.Models;
using Xamarin.Forms.Maps;

namespace ElsaNor.Controls
{
    public class CustomPin : Pin
    {
        public event PinClicked Clicked;
        public delegate void PinClicked(CustomPin pin);

        public string DisplayPrice { get; set; }
        public CustomPinType PinType { get; set; }
        public string DetailImg { get; set; }
        public bool AllowCluster { get; set; } = true;
        
        public string SubTitle { get; internal set; }
        public bool ShowCallOut { get; internal set; }

        public long EstablishmentId { get; internal set; }

        public void Click() { Clicked?.Invoke(this); }
    }
}
