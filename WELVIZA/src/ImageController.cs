/*
 * Each frame, copies the Inspector's texture, tiling, offset and cutoff into the material of a UI
 * Image, using the Image on the same GameObject when none is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageController : MonoBehaviour
{
    public Texture2D MyTexture;
    public Vector2 Tilling;
    public Vector2 Offset;

    [Range(0, 1)]
    public float Cutoff;

    [Space]

    public Image MyImage;

    void Start()
    {
        if (MyImage == null)
        {
            MyImage = GetComponent<Image>();
        }
    }

    void Update()
    {
        MyImage.material.SetTexture("_MainTex", MyTexture);
        // Unity packs a texture's tiling into x,y and its offset into z,w of the _ST vector.
        MyImage.material.SetVector("_MainTex_ST", new Vector4(Tilling.x, Tilling.y, Offset.x, Offset.y));
        MyImage.material.SetFloat("_Cutoff", Cutoff);
    }
}
