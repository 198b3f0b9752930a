/*
 * A bindable item for an inspire-me choice list. The id is fixed at construction, while the title,
 * subtitle, icon source and Selected flag can change. Each of those setters raises
 * PropertyChanging before storing the value and PropertyChanged after it, even when the value is
 * the same.
 */
using Xamarin.Forms;

namespace ElsaNor.ViewModels.Search
{
    public class SearchInspireMeItemViewModel : BindableObject
	{
        #region Private members

        public string _title;
		public string _subtitle;
		public string _iconSource;
		bool _selected;

		#endregion

		#region Properties

		public SearchInspireMeItemViewModel(long id, string title, string subtitle, string iconSource)
		{
			Id = id;
			Title = title;
			Subtitle = subtitle;
			IconSource = iconSource;
		}
		/// <summary>
		/// Read-only; only the constructor sets it.
		/// </summary>
		public long Id { get; }

		public string Title
		{
			get
			{
				return _title;
			}

			set
			{
				OnPropertyChanging(nameof(Title));
				_title = value;
				OnPropertyChanged(nameof(Title));
			}
		}

		public string Subtitle
		{
			get
			{
				return _subtitle;
			}

			set
			{
				OnPropertyChanging(nameof(Subtitle));
				_subtitle = value;
				OnPropertyChanged(nameof(Subtitle));
			}
		}

		public string IconSource
		{
			get
			{
				return _iconSource;
			}

			set
			{
				OnPropertyChanging(nameof(IconSource));
				_iconSource = value;
				OnPropertyChanged(nameof(IconSource));
			}
		}

		public bool Selected
		{
			get
			{
				return _selected;
			}

			set
			{
				OnPropertyChanging(nameof(Selected));
				_selected = value;
				OnPropertyChanged(nameof(Selected));
			}
		}

		#endregion
	}
}
