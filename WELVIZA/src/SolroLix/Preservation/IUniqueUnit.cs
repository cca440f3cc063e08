/*
 * Marks a unit that exposes a read-only integer Id.
 */
namespace SolroLix.Preservation {
    public interface IUniqueUnit
    {
        int Id { get; }
    }
}
