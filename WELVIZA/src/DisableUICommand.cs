/*
 * Fungus command that scales the UI singleton's parentGo through the ScaleTo base command. With
 * enable set, it scales to enableScale and calls OnEnableUI after _duration seconds. Otherwise it
 * calls OnDisableUI first and then scales to disableScale. When the singleton or its parentGo is
 * missing, the command simply continues.
 */
using Fungus;
using System.Collections;
using UnityEngine;
using SolroLix.Helpers;

[CommandInfo("Disable UI",
                 "DisableUICommand",
                 "DisableUICommand",
                 0)]
[AddComponentMenu("")]
[ExecuteInEditMode]
public class DisableUICommand : ScaleTo
{
    public bool enable;
    public override void OnEnter()
    {
        if (SingletonMonoBehaviour<UI>.Instance == null || SingletonMonoBehaviour<UI>.Instance.parentGo == null)
        {
            Continue();
            return;
        }
        _targetObject.Value = SingletonMonoBehaviour<UI>.Instance.parentGo.gameObject;
        if (enable)
        {
            _toScale.Value = SingletonMonoBehaviour<UI>.Instance.enableScale;
            base.OnEnter();
            StartCoroutine(WaitForAnimationEnd());
        }
        else
        {
            // Hiding is announced before the scale starts, while showing is announced only after
            // the coroutine's wait.
            SingletonMonoBehaviour<UI>.Instance.OnDisableUI();
            _toScale.Value = SingletonMonoBehaviour<UI>.Instance.disableScale;
            base.OnEnter();
        }
    }

    public override string GetSummary()
    {
        if (enable)
            return "Включить UI";
        return "Выключить UI";
    }
    IEnumerator WaitForAnimationEnd()
    {
        yield return new WaitForSeconds(_duration);
        SingletonMonoBehaviour<UI>.Instance.OnEnableUI();
    }
}
