/*
 * A currency entry: immutable id, code and label, plus a settable Selected flag for list
 * selection.
 */
using System;

namespace ElsaNor.ViewModels
{
	public class CurrencyViewModel
	{
		#region Properties
		public int Id { get; private set; }
		public string Code { get; private set; }
		public string Label { get; private set; }

		public bool Selected { get; set; }
		#endregion

		#region Constructors
		public CurrencyViewModel(int id, string code, string label)
		{
			Id = id;
			// Null code or label throws at construction, so both are never null afterward.
			Code = code ?? throw new ArgumentNullException(nameof(code));
			Label = label ?? throw new ArgumentNullException(nameof(label));
		}

		#endregion

	}
}
