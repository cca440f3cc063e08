/*
 * Moves registered layers sideways along with this object's x movement, each by a share that
 * depends on depth, to give a parallax effect. LateUpdate applies the x change since the previous
 * frame, while AddToParallax catches a new layer up with the movement since Start.
 */
using System.Collections.Generic;
using UnityEngine;

public class SimpleParallax : MonoBehaviour
{
    [SerializeField] private List<GameObject> parallaxLayers = new List<GameObject>(); //Указываем все спрайты в сортом порядке для разных плоскостей.

    private Vector3 _lastScreenPosition;
    private Vector3 _startCamPosition;

    private void Start()
    {
        _startCamPosition = transform.position;
        _lastScreenPosition = transform.position;
    }

    public void AddToParallax(GameObject go)
    {
        if (go == null)
            return;
        
        go.transform.Translate(CalculatePosition(go.transform.position, _startCamPosition));
        parallaxLayers.Add(go);
    }

    private Vector3 CalculatePosition(Vector3 position, Vector3 startCamPosition)
    {
        // The speed is 1 minus the clamped ratio of depths; with this object at z -10 and a layer
        // at z 20, the ratio is 0.5, so a 2 unit move in x shifts the layer 1 unit. Layers no
        // farther away than this object get a ratio of 1 or more and stay put.
        var speed = 1f - Mathf.Clamp01(Mathf.Abs(transform.position.z / position.z));
        var dir = transform.position.x - startCamPosition.x;

        return Vector3.right * (dir * speed);
    }

    public void LateUpdate()
    {
        foreach (GameObject layer in parallaxLayers)
            if (layer != null)
                layer.transform.Translate(CalculatePosition(layer.transform.position, _lastScreenPosition));

        // Stored after the layers move so that the next frame uses only that frame's change.
        _lastScreenPosition = transform.position;
    }
}
