using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One word of the make-word mini-game: its blanks, the wrong letters offered in them and an
/// optional secret word whose letters swap the picture.
/// </summary>
[Serializable]
public class Words
{
    public string word;
    /// <summary>
    /// 1-based positions of the letters the player has to find.
    /// </summary>
    public List<int> blankLettersNumbers = new List<int>();
    public List<char> possibleCharacters = new List<char>();
    public bool hasSecret;
    public string secretWord;
    public Sprite image;
    public Sprite secretSprite;
}
