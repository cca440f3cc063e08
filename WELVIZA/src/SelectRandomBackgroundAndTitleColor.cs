/*
 * On Start, picks one entry from the serialized background-and-color list with GetRandom, then
 * applies its sprite to the background image and its color to the title text. The private struct
 * pairs each sprite with its color.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using SolroLix.Extensions;

public class SelectRandomBackgroundAndTitleColor : MonoBehaviour
{
    [SerializeField] private Image _background;
    [SerializeField] private TMP_Text _title;
    [SerializeField] List<BackgroundTitleColor> _backgroundTitleColor;

    private void Start()
    {
        BackgroundTitleColor bgColor = _backgroundTitleColor.GetRandom();

        _background.sprite = bgColor._background;
        _title.color = bgColor._color;
    }
    
    [Serializable]
    private struct BackgroundTitleColor
    {
        public Sprite _background;
        public Color _color;
    }
}
