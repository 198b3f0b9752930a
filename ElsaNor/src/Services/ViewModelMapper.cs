/*
 * Resolves a view-model type to its page type through a dictionary fixed at construction. A null
 * dictionary is rejected at once, and an unmapped type throws KeyNotFoundException rather than
 * returning null.
 */
using System;
using System.Collections.Generic;

namespace ElsaNor.Services
{
    public class ViewModelMapper
    {
        private readonly Dictionary<Type, Type> _mappingViewModel;
        public ViewModelMapper(Dictionary<Type, Type> mappingViewModel) => _mappingViewModel = mappingViewModel ?? throw new ArgumentNullException(nameof(mappingViewModel));

        public Type GetPageTypeForViewModel(Type viewModelType)
        {
            if (!_mappingViewModel.TryGetValue(viewModelType, out var viewType))
            {
                throw new KeyNotFoundException($"No map for ${viewModelType} was found on navigation mappings");
            }
            return viewType;
        }

    }

}
