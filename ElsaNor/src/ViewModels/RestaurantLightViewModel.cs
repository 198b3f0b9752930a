/*
 * Carries one restaurant's display data and two commands, and builds the chef caption from
 * separate first and last name properties.
 */
using ElsaNor.Extensions;
using ElsaNor.Models;
using Newtonsoft.Json;
using System;
using System.Windows.Input;

namespace ElsaNor.ViewModels
{
    public class RestaurantLightViewModel : BaseViewModel
    {
        #region Data
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string ImagePath { get; set; }
        /// <summary>
        /// Newtonsoft.Json reads and writes this property under the key imagePath2.
        /// </summary>
        [JsonProperty("imagePath2")]
        public string ChefImagePath { get; set; }
        /// <summary>
        /// Recomputed on each read: "Ana" and "Ruiz" give "chef : Ana Ruiz", and a null part
        /// becomes empty.
        /// </summary>
        public string ChefName => $"chef : {ChefFirstName} {ChefLastName}";
        public string ChefNameText { get; set; }
        public string Comment { get; set; }
        public RestaurantListModel Originalmodel { get; set; }
        #endregion


        public ICommand SeeDetailCommand { get; set; }
        public ICommand BookTableCommand { get; set; }
        public string ChefFirstName { get; set; }
        public string ChefLastName { get; set; }
        public bool CanBookTable { get; set; }
    }
}
