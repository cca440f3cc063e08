/*
 * Unlocks word articles as dialogs mention them. Initialize stores the unlock controller and
 * subscribes to NewWordMessage. Each message then passes its asset reference to the controller,
 * and Release disposes the subscription.
 */
using System;
using UnityEngine.AddressableAssets;
using WELVIZA.Encyclopedia.EncyclopediaCollection;
using WELVIZA.Messages;

namespace WELVIZA.Encyclopedia.ArticleUnlocker
{
    public sealed class WordArticleUnlockListener : IArticleUnlockListener
    {
        private IArticleUnlockController _articleUnlockController;
        private IDisposable _disposable;
        
        void IArticleUnlockListener.Initialize(IArticleUnlockController articleUnlockController)
        {
            _articleUnlockController = articleUnlockController;
            
            _disposable = MessageUtility.Subscribe<NewWordMessage>(OnMessage);
        }

        void IArticleUnlockListener.Release()
        {
            // The null-conditional call lets Release run before Initialize or twice without error.
            _disposable?.Dispose();
            _disposable = null;
        }

        private void OnMessage(NewWordMessage message)
        {
            Unlock(message.WordArticleReference);
        }
        
        private void Unlock(AssetReferenceT<WordArticleSO> reference)
        {
            _articleUnlockController.UnlockElement(reference);
        }
    }
}
