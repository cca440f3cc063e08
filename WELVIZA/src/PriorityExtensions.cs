using System.Collections.Generic;
using System.Linq;

public static class PriorityExtensions
{
    /// <summary>
    /// Ascending by Priority; equal priorities keep their order.
    /// </summary>
    public static IEnumerable<IPriority> SortByPriority(this IEnumerable<IPriority> items)
    {
        return items.OrderBy(i => i.Priority);
    }
}
