/*
 * Captures a small portrait of the character with a dedicated camera and uploads it with the
 * current customization data. SaveCustomization reads the data from the CustomizationManager
 * singleton and calls TakePhoto, then passes both to PlayerRequestHelper. TakePhoto uses the
 * toTexture2D extension to copy the rendered pixels into a readable texture.
 */
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Networking.Helpers;
using SolroLix.Helpers;

namespace WELVIZA.Character.Customization
{
    public class Avatar : BaseMonoBehaviour
    {
        public static readonly Vector2Int AvatarIconSize = new Vector2Int(100, 100);
        
        [SerializeField] private UnityEngine.Camera _photoCamera;

        private PlayerRequestHelper _helper = new PlayerRequestHelper();
        
        /// <summary>
        /// The camera stays off so that it renders only on demand, inside TakePhoto.
        /// </summary>
        private void OnEnable()
        {
            _photoCamera.enabled = false;
        }

        public Texture2D TakePhoto()
        {
            _photoCamera.enabled = true;
            // Each photo gets a new 100 by 100 target with a 24-bit depth buffer.
            var rTex = new RenderTexture(AvatarIconSize.x, AvatarIconSize.y, 24);
            _photoCamera.targetTexture = rTex;
            _photoCamera.Render();
            _photoCamera.enabled = false;
            return rTex.toTexture2D();
        }

        public void SaveCustomization()
        {
            var customization = SingletonMonoBehaviour<CustomizationManager>.Instance.CustomizationSO.Data;
            var avatar = TakePhoto();
            _helper.PutSelfCustomization(customization, avatar, null, null);
        }
    }

    public static class TextureExtension
    {
        public static Texture2D toTexture2D(this RenderTexture rTex)
        {
            var texture = new Texture2D(rTex.width, rTex.height, TextureFormat.RGB24, false);
            var previous = RenderTexture.active;
            RenderTexture.active = rTex;
            texture.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
            texture.Apply();
            RenderTexture.active = previous;
            return texture;
        }
    }
}
