/*
 * Downloads an image from a URI as a texture and shows it as a sprite on this object's Image. Each
 * SetUriImage call stops a load still running, so only the latest request can replace the sprite.
 * A failed request is logged and leaves the current sprite unchanged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using WELVIZA.Architecture;
using SolroLix.Extensions;

namespace WELVIZA.UiElements
{
    [RequireComponent(typeof(Image))]
    public class UriImageControl : BaseMonoBehaviour
    {
        [SerializeField] private Image _image;
        private Coroutine _loading;

        private void Start()
        {
            // Falls back to the Image on this object, which RequireComponent ensures exists.
            if (_image.IsNullOrDefault())
                _image = GetComponent<Image>();
        }

        public void SetUriImage(string imagePath)
        {
            if (!_loading.IsNullOrDefault())
            {
                StopCoroutine(_loading);
            }

            _loading = StartCoroutine(LoadImage(imagePath));
        }

        private IEnumerator LoadImage(string url)
        {
            using (var uwr = UnityWebRequestTexture.GetTexture(url))
            {
                yield return uwr.SendWebRequest();

                if (uwr.result != UnityWebRequest.Result.Success)
                {
                    Debug.Log(uwr.error);
                }
                else
                {
                    var texture = DownloadHandlerTexture.GetContent(uwr);
                    if (texture.IsNullOrDefault())
                    {
                        // No texture means the current sprite is kept.
                        yield break;
                    }

                    _image.preserveAspect = true;
                    // The sprite is cut from the texture's lower-left corner at the avatar icon
                    // size, with a centered pivot; preserveAspect keeps its proportions on screen.
                    _image.sprite =
                        Sprite.Create(texture, new Rect(0, 0, Character.Customization.Avatar.AvatarIconSize.x,
                                Character.Customization.Avatar.AvatarIconSize.y),
                            Vector2.one * 0.5f);
                }
            }
        }
    }
}
