namespace WELVIZA.Minigames.Clicker
{
    /// <summary>
    /// The clicker mini-game: each click on a ClickableObject adds the prototype's ProgressStep; the bar is full after
    /// RequiredNumberOfClicks clicks.
    /// </summary>
    public class ClickerManager : BaseClickerManager
    {
        protected override void ParametersInit()
        {
            _progressStep = _clickerPrototype.ProgressStep;
            _minProgressBarValue = 0;
            _maxProgressBarValue = _clickerPrototype.RequiredNumberOfClicks * _progressStep;
        }
    }
}
