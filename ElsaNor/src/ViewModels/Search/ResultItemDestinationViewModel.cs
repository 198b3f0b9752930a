/*
 * A destination search result arranged as a tree through Parent and Children, where each node
 * holds several ids.
 */
using System.Collections.Generic;
using System.Linq;

namespace ElsaNor.ViewModels.Search
{
    public class ResultItemDestinationViewModel : ResultItemBaseViewModel
    {
        public long[] Ids { get; set; }

        public ResultItemDestinationViewModel Parent { get; set; }
        public IList<ResultItemDestinationViewModel> Children { get; set; }

        /// <summary>
        /// Returns ids followed by the Ids of every node below the given children, depth first;
        /// duplicates are kept and the input array is not changed. For example ids [1] with child A
        /// [2], whose own child is B [3], followed by child C [4], gives [1, 2, 3, 4].
        /// </summary>
        public long[] GetRecursifChildrenIds(IList<ResultItemDestinationViewModel> Children, long[] ids)
        {
            var idsList = ids.ToList();
            if (Children != null && Children.Count > 0)
            {
                (Children as List<ResultItemDestinationViewModel>).ForEach(child =>
                    {
                        idsList.AddRange(child.Ids);

                        if (child.Children != null && child.Children.Count > 0)
                        {
                            idsList.AddRange(GetRecursifChildrenIds(child.Children, new long[] { }));
                        }
                    }
                );
            }

            return idsList.ToArray();
        }
    }
}
