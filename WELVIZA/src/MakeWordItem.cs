/*
 * Builds and tracks one word in the make-word game. Init spawns a blank for each 1-based position
 * listed as blank and a plain text character for every other position, then sets the picture.
 * Blanks report through messages. Correct-letter messages move a counter for this word only; when
 * it reaches the number of blanks, all blanks are locked and a found-word message is published.
 * Changed-letter messages rebuild the shown text and show the secret picture while it spells the
 * secret word.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WELVIZA;
using WELVIZA.Architecture;
using WELVIZA.Messages;
using SolroLix.Extensions;

public class MakeWordItem : MonoBehaviour
{
    [SerializeField] 
    private Transform _characterSpawnParent;

    [SerializeField]
    private Image _image;
    
    private List<Blank> _blanks = new List<Blank>();
    private List<MakeWordBlank> _blankScripts = new List<MakeWordBlank>();

    private int _correctCharactersAmountNeeded;
    private int _correctAmount;
    private int _blankLettersAmount;
    
    private string _currentWord = "";
    private string _secretWord;

    private Sprite _itemSprite;
    private Sprite _secretSprite;

    private IDisposable _foundCorrectLetterListener;
    private IDisposable _changedLetterListener;

    public List<Blank> Blanks => _blanks;
    public List<MakeWordBlank> BlankScripts => _blankScripts;

    private void OnEnable()
    {
        // The subscriptions are global, so every enabled item gets each blank's messages;
        // CheckFullWord filters by the WordItem in the message.
        _foundCorrectLetterListener = MessageUtility.Subscribe<FoundCorrectLetterMessage>(OnMessage);
        _changedLetterListener = MessageUtility.Subscribe<ChangedLetterMessage>(OnMessage);
    }

    private void OnDisable()
    {
        _foundCorrectLetterListener?.Dispose();
        _changedLetterListener?.Dispose();

        _foundCorrectLetterListener = null;
        _changedLetterListener = null;
    }

    private void OnMessage(FoundCorrectLetterMessage message)
    {
        CheckFullWord(message.IsCorrect, message.WordItem);
    }
    
    private void OnMessage(ChangedLetterMessage message)
    {
        SetCurrentWord(message.Item);
    }

    public void Init(MakeWordMiniGamePrototype prototype, Words wordStructure)
    {
        for (int i = 0; i < wordStructure.word.Length; i++)
        {
            // blankLettersNumbers counts from 1: for the word CAT with {2}, index 1 ('A') becomes
            // a blank.
            if (wordStructure.blankLettersNumbers.Contains(i + 1))
            {
                var blankScript = Instantiate(prototype.BlankPrefab, _characterSpawnParent)
                    .GetComponent<MakeWordBlank>();

                blankScript.Init(wordStructure, wordStructure.word[i], this);
                
                Blank blank = new Blank()
                {
                    character = wordStructure.word[i],
                    blankScript = blankScript
                };

                _blanks.Add(blank);
                _blankScripts.Add(blankScript);
            }
            else
            {
                var character = Instantiate(prototype.CharacterPrefab, _characterSpawnParent);
                var characterText = wordStructure.word[i].ToString();
                character.GetComponent<TMP_Text>().text = characterText;
                // A space loses its ContentSizeFitter and gets the prototype's fixed
                // CustomSpaceSize width instead.
                if (characterText.Equals(" ") && character.TryGetComponent(out ContentSizeFitter fitter))
                {
                    Destroy(fitter);
                    character.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, prototype.CustomSpaceSize);
                }
            }
        }

        if (wordStructure.hasSecret)
        {
            _secretWord = wordStructure.secretWord;
            // ??= subscribes only when OnEnable has not already set the listener, so the handler
            // is not added twice.
            _changedLetterListener ??= MessageUtility.Subscribe<ChangedLetterMessage>(OnMessage);
        }
        _image.sprite = wordStructure.image;

        _correctCharactersAmountNeeded = _blanks.Count;
        // This can differ from _blanks.Count when the list holds duplicates or numbers past the
        // word's length.
        _blankLettersAmount = wordStructure.blankLettersNumbers.Count;

        _itemSprite = _image.sprite;
        _secretSprite = wordStructure.secretSprite;

        if (_characterSpawnParent.TryGetComponent(out RectTransform transform))
        {
            // Forces the layout to size the new children now instead of at the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(transform);
        }
    }

    private void SetCurrentWord(MakeWordItem item)
    {
        _currentWord = "";
        // Joins all TMP texts under the spawn parent in hierarchy order, which picks up blank
        // letter texts that sit under the blanks. The item argument is not used.
        var texts = _characterSpawnParent.GetComponentsInChildren<TMP_Text>();
        foreach (var text in texts)
        {
            _currentWord += text.text;
        }
        CheckIfFoundSecretWord();
    }

    private void CheckFullWord(bool isCorrect, MakeWordItem word)
    {
        if (word != this)
        {
            return;
        }
        
        if (isCorrect)
        {
            _correctAmount++;
        }
        else
        {
            // Decrements only from a positive count, so the counter does not go below zero.
            if (_correctAmount >= 1 && _correctAmount <= _blankLettersAmount)
            {
                _correctAmount--;
            }
        }

        if (_correctAmount == _correctCharactersAmountNeeded)
        {
            LockWord();
            return;
        }
    }

    private void CheckIfFoundSecretWord()
    {
        // Without a secret, _secretWord is null and the comparison is false, so the secret picture
        // is not shown.
        if (_currentWord.Equals(_secretWord))
        {
            _image.sprite = _secretSprite;
            return;
        }

        // Switches back to the item picture only while the secret one is showing, for example
        // after one letter of the secret word is changed.
        if (_image.sprite.Equals(_secretSprite))
        {
            _image.sprite = _itemSprite;
        }
    }

    private void LockWord()
    {
        foreach (var blank in Blanks)
        {
            blank.blankScript.LockButtons();
        }
        
        new FoundCorrectWordMessage(this).Publish();
    }
}
