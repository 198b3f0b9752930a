/*
 * Supplies static accessor functions over MyDesiresViewModel for the MyDesiresPage partial class:
 * context getters, value getters that return a (value, isNotNull) pair, setters for the writable
 * properties, and Source methods that return the object owning each property. Each value getter
 * yields the property with true when its input is non-null, and default values with false
 * otherwise, so a caller can tell a real false or null from an absent view model. Every setter
 * does nothing when its target is null. The Unforgettable text and OtherActivities live on the
 * UserDesires object; the other properties sit directly on the view model.
 */
using ElsaNor.Views;
using ElsaNor.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ElsaNor.Views.Account.UserInfo
{
    public partial class MyDesiresPage : BaseContentPage
    {
        /// <summary>
        /// Returns the view model itself as the page-level context; there is no conversion or null
        /// check.
        /// </summary>
        private static object GetPageContext(ElsaNor.ViewModels.MyDesiresViewModel a) => a;

        /// <summary>
        /// Dereferences the view model directly, so it requires a non-null argument.
        /// </summary>
        private static object GetUserDesiresContext(ElsaNor.ViewModels.MyDesiresViewModel a) => a.UserDesires;

        /// <summary>
        /// Goes two levels deep (view model, then UserDesires), so both must be non-null.
        /// </summary>
        private static object GetOtherActivitiesSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a.UserDesires.OtherActivities;

        /// <summary>
        /// Because the parameter is already typed, the pattern test is only a null check: a null
        /// view model gives (false, false), and one with IsUnforgettableFilled true gives (true,
        /// true).
        /// </summary>
        private static (bool IsUnforgettableFilled, bool isNotNull) GetIsUnforgettableFilled(ElsaNor.ViewModels.MyDesiresViewModel a)
        =>
            a is ElsaNor.ViewModels.MyDesiresViewModel viewModel
            ? (viewModel.IsUnforgettableFilled, true)
            : default((bool, bool));
        
        /// <summary>
        /// The view model is the object that owns IsUnforgettableFilled, so it is returned as this
        /// value's source.
        /// </summary>
        private static object IsUnforgettableFilledSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a;

        /// <summary>
        /// Same logic and result as GetIsUnforgettableFilled, reading the same property.
        /// </summary>
        private static (bool IsUnforgettableFilled, bool isNotNull) GetIsUnforgettableFilledAgain(ElsaNor.ViewModels.MyDesiresViewModel a)
        =>
            a is ElsaNor.ViewModels.MyDesiresViewModel viewModel
            ? (viewModel.IsUnforgettableFilled, true)
            : default((bool, bool));
        
        private static object IsUnforgettableFilledAgainSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a;

        /// <summary>
        /// Needs both the view model and its UserDesires to be non-null; if UserDesires is null,
        /// the result is (null, false), the same as for a missing view model.
        /// </summary>
        private static (string Unforgettable, bool isNotNull) GetUnforgettable(ElsaNor.ViewModels.MyDesiresViewModel a)
        =>
            (a is ElsaNor.ViewModels.MyDesiresViewModel viewModel && (viewModel?.UserDesires is object)
            ? (viewModel.UserDesires.Unforgettable, true)
            : default((string, bool)));

        /// <summary>
        /// Writes to the UserDesires model, not the view model, and is skipped when either level is
        /// null.
        /// </summary>
        private static void SetUnforgettable(ElsaNor.ViewModels.MyDesiresViewModel a, string value)
        {
            if (a?.UserDesires is ElsaNor.Models.Account.UserDesires desires)
                desires.Unforgettable = value;
        }
        /// <summary>
        /// Pairs with UnforgettableDesiresSource: the first returns the outer view model and the
        /// second returns the nested UserDesires that actually holds the text.
        /// </summary>
        private static object UnforgettableSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a;

        private static object UnforgettableDesiresSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a.UserDesires;

        /// <summary>
        /// For a present view model with IsGDPRChecked false, this returns (false, true); the
        /// second flag is what separates it from a null view model's (false, false).
        /// </summary>
        private static (bool IsGDPRChecked, bool isNotNull) GetIsGDPRChecked(ElsaNor.ViewModels.MyDesiresViewModel a)
        =>
            a is ElsaNor.ViewModels.MyDesiresViewModel viewModel
            ? (viewModel.IsGDPRChecked, true)
            : default((bool, bool));
        
        /// <summary>
        /// This setter, like the other view-model setters below, assigns the property only after
        /// the null test.
        /// </summary>
        private static void SetIsGDPRChecked(ElsaNor.ViewModels.MyDesiresViewModel a, bool value)
        {
            if (a is ElsaNor.ViewModels.MyDesiresViewModel viewModel)
                viewModel.IsGDPRChecked = value;
        }
        private static object IsGDPRCheckedSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a;

        /// <summary>
        /// A null GDPRMessage on a present view model still reports true in the second slot.
        /// </summary>
        private static (string GDPRMessage, bool isNotNull) GetGDPRMessage(ElsaNor.ViewModels.MyDesiresViewModel a)
        =>
            a is ElsaNor.ViewModels.MyDesiresViewModel viewModel
            ? (viewModel.GDPRMessage, true)
            : default((string, bool));
        
        private static object GDPRMessageSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a;

        /// <summary>
        /// Returns the command object itself; the getter never executes it.
        /// </summary>
        private static (System.Windows.Input.ICommand CheckGDPR, bool isNotNull) GetCheckGDPR(ElsaNor.ViewModels.MyDesiresViewModel a)
        =>
            a is ElsaNor.ViewModels.MyDesiresViewModel viewModel
            ? (viewModel.CheckGDPR, true)
            : default((System.Windows.Input.ICommand, bool));
        
        private static object CheckGDPRSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a;

        /// <summary>
        /// Read-write pair: SetDisplayGDPRErrorMessage below writes the same flag back.
        /// </summary>
        private static (bool DisplayGDPRErrorMessage, bool isNotNull) GetDisplayGDPRErrorMessage(ElsaNor.ViewModels.MyDesiresViewModel a)
        =>
            a is ElsaNor.ViewModels.MyDesiresViewModel viewModel
            ? (viewModel.DisplayGDPRErrorMessage, true)
            : default((bool, bool));
        
        private static void SetDisplayGDPRErrorMessage(ElsaNor.ViewModels.MyDesiresViewModel a, bool value)
        {
            if (a is ElsaNor.ViewModels.MyDesiresViewModel viewModel)
                viewModel.DisplayGDPRErrorMessage = value;
        }
        private static object DisplayGDPRErrorMessageSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a;

        private static (string GDPRErrorMessage, bool isNotNull) GetGDPRErrorMessage(ElsaNor.ViewModels.MyDesiresViewModel a)
        =>
            a is ElsaNor.ViewModels.MyDesiresViewModel viewModel
            ? (viewModel.GDPRErrorMessage, true)
            : default((string, bool));
        
        private static object GDPRErrorMessageSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a;

        /// <summary>
        /// Follows the same pattern as the GDPR flags: the getter returns (flag, true), and the
        /// setter assigns the flag.
        /// </summary>
        private static (bool DisplaySuccessMessage, bool isNotNull) GetDisplaySuccessMessage(ElsaNor.ViewModels.MyDesiresViewModel a)
        =>
            a is ElsaNor.ViewModels.MyDesiresViewModel viewModel
            ? (viewModel.DisplaySuccessMessage, true)
            : default((bool, bool));
        
        private static void SetDisplaySuccessMessage(ElsaNor.ViewModels.MyDesiresViewModel a, bool value)
        {
            if (a is ElsaNor.ViewModels.MyDesiresViewModel viewModel)
                viewModel.DisplaySuccessMessage = value;
        }
        private static object DisplaySuccessMessageSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a;

        private static (string GenericSuccessText, bool isNotNull) GetGenericSuccessText(ElsaNor.ViewModels.MyDesiresViewModel a)
        =>
            a is ElsaNor.ViewModels.MyDesiresViewModel viewModel
            ? (viewModel.GenericSuccessText, true)
            : default((string, bool));
        
        private static object GenericSuccessTextSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a;

        /// <summary>
        /// The error flag and GenericErrorText work the same way as the success flag and
        /// GenericSuccessText above.
        /// </summary>
        private static (bool DisplayErrorMessage, bool isNotNull) GetDisplayErrorMessage(ElsaNor.ViewModels.MyDesiresViewModel a)
        =>
            a is ElsaNor.ViewModels.MyDesiresViewModel viewModel
            ? (viewModel.DisplayErrorMessage, true)
            : default((bool, bool));
        
        private static void SetDisplayErrorMessage(ElsaNor.ViewModels.MyDesiresViewModel a, bool value)
        {
            if (a is ElsaNor.ViewModels.MyDesiresViewModel viewModel)
                viewModel.DisplayErrorMessage = value;
        }
        private static object DisplayErrorMessageSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a;

        private static (string GenericErrorText, bool isNotNull) GetGenericErrorText(ElsaNor.ViewModels.MyDesiresViewModel a)
        =>
            a is ElsaNor.ViewModels.MyDesiresViewModel viewModel
            ? (viewModel.GenericErrorText, true)
            : default((string, bool));
        
        private static object GenericErrorTextSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a;

        /// <summary>
        /// A null view model yields (null, false), not a null command paired with true.
        /// </summary>
        private static (System.Windows.Input.ICommand SaveCommand, bool isNotNull) GetSaveCommand(ElsaNor.ViewModels.MyDesiresViewModel a)
        =>
            a is ElsaNor.ViewModels.MyDesiresViewModel viewModel
            ? (viewModel.SaveCommand, true)
            : default((System.Windows.Input.ICommand, bool));
        
        /// <summary>
        /// The last Source method also returns the view model, since SaveCommand is defined
        /// directly on it.
        /// </summary>
        private static object SaveCommandSource(ElsaNor.ViewModels.MyDesiresViewModel a) => a;
    }
}
