/*
 * A MonoBehaviour whose Start and Update bodies are empty, so it performs no work.
 */
using UnityEngine;

public class SmoothBlurInOut : MonoBehaviour
{
	void Start()
	{
	}
	void Update()
    {

    }
}
