using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using WELVIZA.Architecture;
using WELVIZA.Dialogs;
using WELVIZA.Helper;
using WELVIZA.Messages;
using SolroLix.Extensions;

/// <summary>
/// Helper dialogue prefab: hands the speech's phrases one at a time to the dialogue's
/// CharacterPortraitWithActionActivationFungusCommand, then ends with EndDialogMessage.
/// </summary>
public class HelperFungusDialog : BaseMonoBehaviour
{
    public static event Action<string, AudioClip> OnPhraseReady;

    private readonly Queue<HelperSpeechSO.PhrasesStruct> _phrases = new Queue<HelperSpeechSO.PhrasesStruct>();

    /// <summary>
    /// Queue order plays every phrase; RandomPhrase plays one of them.
    /// </summary>
    public void Init(HelperSpeechSO speech)
    {
        if (speech.PhraseOrder == HelperSpeechSO.Order.RandomPhrase)
            _phrases.Enqueue(speech.Phrases.GetRandom());
        else
            speech.Phrases.ForEach(_phrases.Enqueue);

        CharacterPortraitWithActionActivationFungusCommand.OnComplete += NextPhrase;
        StartCoroutine(FirstPhrase());
    }

    /// <summary>
    /// The first phrase goes out once the dialog's flowchart has reached the command that waits
    /// for it; handed out earlier, the command would not wait for the phrase to be read.
    /// </summary>
    private IEnumerator FirstPhrase()
    {
        var command = GetComponentInChildren<CharacterPortraitWithActionActivationFungusCommand>();
        while (command != null && !command.IsExecuting)
            yield return null;
        NextPhrase();
    }

    private void NextPhrase()
    {
        if (_phrases.Count == 0)
        {
            CharacterPortraitWithActionActivationFungusCommand.OnComplete -= NextPhrase;
            new EndDialogMessage().Publish();
            Destroy(gameObject);
            return;
        }

        // After a phrase the flow has gone past the command, so it runs the command again for the next one.
        var command = GetComponentInChildren<CharacterPortraitWithActionActivationFungusCommand>();
        if (command != null && !command.IsExecuting)
            command.GetFlowchart().ExecuteBlock(command.ParentBlock, command.CommandIndex);

        var phrase = _phrases.Dequeue();
        OnPhraseReady?.Invoke(phrase.text, phrase.clip);
    }
}
