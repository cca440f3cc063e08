namespace WELVIZA.Encyclopedia.ArticleClient
{
    /// <summary>
    /// Marks an owner of loaded articles; the articles stay loaded until the last client releases them.
    /// </summary>
    public interface IArticleClient
    {
    }
}
