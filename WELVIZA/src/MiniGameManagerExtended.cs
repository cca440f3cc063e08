using System;
using UnityEngine.Events;
using WELVIZA.Messages;
using WELVIZA.Minigames;
using SolroLix.Extensions;

/// <summary>
/// Класс, расширяющий <see cref="MiniGameManager"/> игровыми состояниями
/// и вспомогательными функциями.
/// </summary>
public class MiniGameManagerExtended : MiniGameManager
{
    /// <summary>
    /// Событие начала мини-игры.
    /// </summary>
    public UnityAction OnGameStarted;

    /// <summary>
    /// Событие завершения мини-игры.
    /// </summary>
    public UnityAction OnGameCompleted;

    /// <summary>
    /// Событие неверного действия.
    /// </summary>
    public UnityAction OnWrongAttempt;

    /// <summary>
    /// Количество попыток прохождения.
    /// </summary>
    private int _attemptsQuantity;

    /// <summary>
    /// Начальное значение таймера для показа подсказки.
    /// </summary>
    private int _checkerStartTime;

    /// <summary>
    /// Токен подписки на сообщения.
    /// </summary>
    private IDisposable _disposable;

    /// <summary>
    /// Метод, обрабатывающий завершения диалога персонажа.
    /// </summary>
    private Action _onEndDialogAction;

    /// <summary>
    /// Подписка на события.
    /// </summary>
    protected override void OnEnable()
    {
        // The unsubscribe runs first so that a second enable never leaves a handler attached twice
        // or a second message subscription open.
        base.OnEnable();
        Unsubscribe();
        Subscribe();
    }

    /// <summary>
    /// Отписка от событий.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        // This drops the message subscription and any pending end-of-dialog continuation, so a
        // dialog ending while disabled advances nothing.
        Unsubscribe();
    }

    /// <summary>
    /// Метод, обрабатывающий сообщение об окончании диалога рассказчика.
    /// </summary>
    /// <param name="message"></param>
    private void OnMessage(EndDialogMessage message)
    {
        // Whatever step is waiting on the narrator (intro end, outro, victory) is chained here.
        // Each step removes itself before it moves on.
        _onEndDialogAction?.Invoke();
    }

    /// <summary>
    /// Подписка на события.
    /// </summary>
    private void Subscribe()
    {
        OnGameCompleted += PlayOutro;
        OnWrongAttempt += WrongSpeech;
        OnWrongAttempt += CalculateAttempts;
        // The token is kept so Unsubscribe can dispose of it. A null token is skipped.
        _disposable = MessageUtility.Subscribe<EndDialogMessage>(OnMessage);
    }

    /// <summary>
    /// Отписка от событий.
    /// </summary>
    private void Unsubscribe()
    {
        OnGameCompleted -= PlayOutro;
        OnWrongAttempt -= WrongSpeech;
        OnWrongAttempt -= CalculateAttempts;

        _disposable?.Dispose();
        _disposable = null;
        _onEndDialogAction = null;
    }

    /// <summary>
    /// Метод установки начальных параметров.
    /// </summary>
    protected override void Init(MiniGamePrototype miniGamePrototype)
    {
        base.Init(miniGamePrototype);

        // The remaining mistakes before the continue option appears. For example, with 3, the
        // third wrong attempt opens it.
        _attemptsQuantity = miniGamePrototype.attemptQuantity;
        _checkerStartTime = miniGamePrototype.hintTimer;
        
        // The intro is started from Init, so OnGameStarted fires only after the intro speech ends,
        // or at once when there is none.
        PlayIntro();
    }

    /// <summary>
    /// Метод, проигрывающий вступление.
    /// </summary>
    private void PlayIntro()  
    {
        // Slot 0 of the speech list is the intro. If it is missing or empty, the game starts
        // immediately.
        if (_speeches.Count <= INTRO_SPEECH_INDEX || _speeches[INTRO_SPEECH_INDEX].IsNullOrDefault())
        {
            IntroWasPlayed();
            return;
        }

        PlayDialogSpeech(_speeches[INTRO_SPEECH_INDEX].helperSpeech);
        // The handler is added after the speech is started. The end message is expected to arrive
        // on a later frame.
        _onEndDialogAction += IntroWasPlayed;
    }

    /// <summary>
    /// Метод после вступления.
    /// </summary>
    private void IntroWasPlayed()
    {
        _onEndDialogAction -= IntroWasPlayed;
        OnGameStarted?.Invoke();
    }

    /// <summary>
    /// Метод, проигрывающий заключение.
    /// </summary>
    private void PlayOutro()
    {
        // Slot 1 of the speech list is the outro. If it is missing, the victory panel opens
        // directly.
        if (_speeches.Count <= OUTRO_SPEECH_INDEX || _speeches[OUTRO_SPEECH_INDEX].IsNullOrDefault()) 
        {
            EndMiniGame();
            return;
        }
        
        // If the helper is already talking, for example a mistake line, the outro waits for that
        // speech to end instead of cutting it off.
        if (_isHelperBusy == false)
        {
            PlayDialogSpeech(_speeches[OUTRO_SPEECH_INDEX].helperSpeech);
            _onEndDialogAction += EndMiniGame;
            return;
        }

        // This retries PlayOutro once the current speech ends. The retry may wait again if the
        // helper is still busy.
        _onEndDialogAction += PlayOutroAfterSpeech;
    }

    /// <summary>
    /// Метод, проигрывающий заключительную речь.
    /// </summary>
    private void PlayOutroAfterSpeech()
    {
        _onEndDialogAction -= PlayOutroAfterSpeech;
        PlayOutro();
    }

    /// <summary>
    /// Метод завершения мини-игры.
    /// </summary>
    private void EndMiniGame()
    {
        _onEndDialogAction -= EndMiniGame;
        OpenVictoryPanel();
    }

    /// <summary>
    /// Метод обработки подсчета попыток.
    /// </summary>
    protected void CalculateAttempts()
    {
        // This runs on every wrong attempt, after the handler that plays the mistake speech.
        _attemptsQuantity--;

        if (_attemptsQuantity > 0)
        {
            return;
        }
        
        // The counter reaches zero or below only once before the handler unsubscribes itself, so
        // the continue button opens only once.
        OpenContinueButton();
        OnWrongAttempt -= CalculateAttempts;
    }
    
    /// <summary>
    /// Метод сброса таймера подсказки.
    /// </summary>
    protected void ResetChecker()
    {
        // This restarts the hint countdown from the value taken from the prototype in Init.
        _checker = _checkerStartTime;
    }
}
