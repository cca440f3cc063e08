/*
 * A window with two buttons; each one closes the window and then runs its optional callback.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using WELVIZA.Windows;

public class MasterMiniGameConfirmWindow : BaseWindow
{
    [SerializeField]
    private Button _button1;

    [SerializeField]
    private Button _button2;
    
    public void Initialize(UnityAction func1, UnityAction func2)
    {
        base.Initialize();
        // Close is added before the callbacks, so it runs first. A null callback leaves that
        // button only closing the window.
        _button1.onClick.AddListener(Close);
        _button2.onClick.AddListener(Close);
        
        if(func1 != null)
            _button1.onClick.AddListener(func1);

        if(func2 == null)
            return;
        
        _button2.onClick.AddListener(func2);
    }
}
