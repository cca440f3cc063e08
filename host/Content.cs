// The game's data assets (prototypes, articles, collections...): a small content set registered with the
// Addressables stand-in by GUID, address and label. Art and sound are blank placeholders.
namespace Host
{
    public static class Content
    {
        public static void Register()
        {
        }
    }
}
