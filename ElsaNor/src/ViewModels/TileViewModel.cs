/*
 * Holds the data for a tile in one of two forms: an icon tile with a title and description, or a
 * two-line text tile without an icon. The constructor used fixes hasIcon and hasMultiLine, and no
 * property can be changed from outside afterwards.
 */
using System;
using System.Windows.Input;

namespace ElsaNor.ViewModels
{
    public class TileViewModel
    {
        #region Constructor
        public TileViewModel(string iconName, string title, string description, ICommand tapCommand = null)
        {
            // A null icon, title or description throws ArgumentNullException; empty strings are
            // accepted.
            IconName = iconName ?? throw new ArgumentNullException(nameof(iconName));
            Title = title ?? throw new ArgumentNullException(nameof(title));
            Description = description ?? throw new ArgumentNullException(nameof(description));
            // Icon tiles have no second line, stored as an empty string rather than null.
            TitleLineTwo = string.Empty;
            hasMultiLine = false;
            hasIcon = true;
            TapCommand = tapCommand;
        }

        /// <summary>
        /// Two-line form: both lines are required, the icon name is empty and TapCommand may stay
        /// null.
        /// </summary>
        public TileViewModel(string titleLineOne, string titleLineTwo, ICommand tapCommand = null)
        {
            Title = titleLineOne ?? throw new ArgumentNullException(nameof(titleLineOne));
            IconName = string.Empty;
            TitleLineTwo = titleLineTwo ?? throw new ArgumentNullException(nameof(titleLineTwo));
            TapCommand = tapCommand;
            hasMultiLine = true;
            hasIcon = false;
        }
        #endregion

        #region Properties
        public string IconName { get; private set; }

        public string Title { get; private set; }
        public string TitleLineTwo { get; private set; }
        public string Description { get; private set; }
        public bool hasMultiLine { get; private set; }
        public bool hasIcon { get; private set; }

        public ICommand TapCommand { get; private set; }
        #endregion
    }
}
