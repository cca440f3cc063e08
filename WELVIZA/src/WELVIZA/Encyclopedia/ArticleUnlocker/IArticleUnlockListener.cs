using WELVIZA.Encyclopedia.EncyclopediaCollection;

namespace WELVIZA.Encyclopedia.ArticleUnlocker
{
    /// <summary>
    /// Listens for a game event while initialized and unlocks articles through the controller.
    /// </summary>
    public interface IArticleUnlockListener
    {
        void Initialize(IArticleUnlockController articleUnlockController);
        void Release();
    }
}
