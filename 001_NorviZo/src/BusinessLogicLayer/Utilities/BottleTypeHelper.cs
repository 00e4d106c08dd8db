using System.Collections.Generic;
using System.Linq;
using NorviZo.BusinessLogicLayer.Models;

namespace NorviZo.BusinessLogicLayer.Utilities
{
    public static class BottleTypeHelper
    {
        /// <summary>
        /// The bottle types of all the quote's analysis groups, each once; ids with no stored
        /// bottle type are left out.
        /// </summary>
        public static IEnumerable<BottleType> GetUniqueBottlesFor(int quoteId,
            AnalysisGroupEntityManager analysisGroupManager,
            BottleTypeEntityManager bottleTypeManager)
        {
            return analysisGroupManager.GetAnalysisGroupsByQuote(quoteId)
                .Where(group => group.Bottles != null)
                .SelectMany(group => group.Bottles)
                .Where(bottle => bottle.BottleTypeId.HasValue)
                .Select(bottle => bottle.BottleTypeId.Value)
                .Distinct()
                .Select(bottleTypeManager.GetBottleTypeById)
                .Where(bottleType => bottleType != null)
                .ToList();
        }
    }
}
