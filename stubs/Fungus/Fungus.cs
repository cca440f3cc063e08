// Stand-in for Fungus (Fungus): flowcharts whose blocks run their commands in order. A block runs as a coroutine on its
// flowchart: it calls each enabled command's OnEnter and waits until the command calls Continue(); Say writes its text
// through the SayDialog's Writer and continues once the text is out (after a click when it waits for one; DialogInput
// takes mouse button 0 in ClickAnywhere mode, or a pointer click in ClickOnDialog mode); a Say's voice-over clip plays on
// the SayDialog's audio source from the line's start until the line ends. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fungus
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CommandInfoAttribute : Attribute
    {
        /// <summary>
        /// Every argument is dropped in this stub, while Fungus keeps the category, command name,
        /// help text and priority for its editor's command menu.
        /// </summary>
        public CommandInfoAttribute(string category, string commandName, string helpText, int priority = 0)
        {
        }
    }

    public enum ClickMode { Disabled, ClickAnywhere, ClickOnDialog, ClickOnButton }

    [Serializable]
    public struct FloatData
    {
        [SerializeField] public float floatVal;
        public FloatData(float v) => floatVal = v;
        /// <summary>
        /// Value is only the literal held here, while Fungus's FloatData can instead refer to a
        /// flowchart variable and read that variable's value through Value.
        /// </summary>
        public float Value { get => floatVal; set => floatVal = value; }
        public static implicit operator float(FloatData d) => d.floatVal;
        public static implicit operator FloatData(float v) => new FloatData(v);
    }

    [Serializable]
    public struct Vector3Data
    {
        [SerializeField] public Vector3 vector3Val;
        public Vector3Data(Vector3 v) => vector3Val = v;
        public Vector3 Value { get => vector3Val; set => vector3Val = value; }
    }

    [Serializable]
    public struct GameObjectData
    {
        [SerializeField] public GameObject gameObjectVal;
        public GameObject Value { get => gameObjectVal; set => gameObjectVal = value; }
    }

    [Serializable]
    public struct StringDataMulti
    {
        [SerializeField] public string stringVal;
        public string Value { get => stringVal ?? ""; set => stringVal = value; }
    }

    public class Flowchart : MonoBehaviour
    {
        [SerializeField] protected List<Block> selectedBlocks = new List<Block>();

        public List<Block> SelectedBlocks { get => selectedBlocks; set => selectedBlocks = value; }

        /// <summary>Starts the block as a coroutine of this flowchart, unless it is already running.</summary>
        public bool ExecuteBlock(Block block, int commandIndex = 0, Action onComplete = null)
        {
            if (block == null || block.IsExecuting()) return false;
            StartCoroutine(block.Execute(commandIndex, onComplete));
            return true;
        }

        /// <summary>No variables are kept here: the text comes back as it is.</summary>
        public virtual string SubstituteVariables(string input) => input;
    }

    public class Block : MonoBehaviour
    {
        [SerializeField] protected string blockName = "New Block";
        [SerializeField] protected List<Command> commandList = new List<Command>();
        private bool _executing;

        public string BlockName { get => blockName; set => blockName = value; }
        public List<Command> CommandList => commandList;
        public Command ActiveCommand { get; private set; }
        public int JumpToCommandIndex { get; set; } = -1;
        public bool IsExecuting() => _executing;
        public Flowchart GetFlowchart() => GetComponent<Flowchart>() ?? GetComponentInParent<Flowchart>();

        public virtual IEnumerator Execute(int commandIndex = 0, Action onComplete = null)
        {
            if (_executing) yield break;
            _executing = true;
            for (var n = 0; n < commandList.Count; n++)
                if (commandList[n] != null)
                {
                    commandList[n].ParentBlock = this;
                    commandList[n].CommandIndex = n;
                }
            JumpToCommandIndex = commandIndex;
            var i = 0;
            while (true)
            {
                if (JumpToCommandIndex > -1)
                {
                    i = JumpToCommandIndex;
                    JumpToCommandIndex = -1;
                }
                while (i < commandList.Count && (commandList[i] == null || !commandList[i].enabled)) i++;
                if (i >= commandList.Count) break;
                var command = ActiveCommand = commandList[i];
                command.IsExecuting = true;
                command.Execute();
                while (JumpToCommandIndex == -1) yield return null;
                command.IsExecuting = false;
            }
            _executing = false;
            ActiveCommand = null;
            onComplete?.Invoke();
        }
    }

    public abstract class Command : MonoBehaviour
    {
        public int CommandIndex { get; set; }
        public bool IsExecuting { get; set; }
        public Block ParentBlock { get; set; }

        public virtual Flowchart GetFlowchart() => GetComponent<Flowchart>() ?? (transform.parent ? transform.parent.GetComponent<Flowchart>() : null);

        public virtual void Execute() => OnEnter();

        /// <summary>Moves the parent block on to the next command; nothing happens when this command is not running.</summary>
        public virtual void Continue()
        {
            if (IsExecuting) Continue(CommandIndex + 1);
        }

        public virtual void Continue(int nextCommandIndex)
        {
            OnExit();
            if (ParentBlock != null) ParentBlock.JumpToCommandIndex = nextCommandIndex;
        }

        public virtual void OnEnter() { }
        public virtual void OnExit() { }
        public virtual void OnValidate() { }
        public virtual string GetSummary() => "";
        public virtual Color GetButtonColor() => Color.white;
    }

    public class EventHandler : MonoBehaviour
    {
        [SerializeField] protected Block parentBlock;

        public Block ParentBlock { get => parentBlock; set => parentBlock = value; }

        public virtual bool ExecuteBlock() => parentBlock != null && parentBlock.GetFlowchart() is Flowchart f && f != null && f.ExecuteBlock(parentBlock);
    }

    /// <summary>Runs its block at the end of the first frame after Start.</summary>
    public class GameStarted : EventHandler
    {
        /// <summary>
        /// This stub always waits for one end of frame before running the block, while Fungus's
        /// GameStarted lets the scene set how many frames to wait first.
        /// </summary>
        protected virtual void Start() => StartCoroutine(Run());

        private IEnumerator Run()
        {
            yield return new WaitForEndOfFrame();
            ExecuteBlock();
        }
    }

    /// <summary>Scales the target's local scale to the given scale over the duration (linear, scaled game time).</summary>
    public class ScaleTo : Command
    {
        [SerializeField] protected GameObjectData _targetObject;
        [SerializeField] protected FloatData _duration = new FloatData(1);
        [SerializeField] protected Vector3Data _toScale = new Vector3Data(Vector3.one);
        public bool waitUntilFinished = true;

        public override void OnEnter()
        {
            if (_targetObject.Value == null)
            {
                Continue();
                return;
            }
            // The scale here moves in a straight line, while Fungus's ScaleTo tweens through
            // iTween with an ease type and loop type chosen on the command.
            StartCoroutine(Tween(_targetObject.Value.transform, _toScale.Value, _duration));
            if (!waitUntilFinished) Continue();
        }

        private IEnumerator Tween(Transform target, Vector3 to, float duration)
        {
            var from = target.localScale;
            for (var t = 0f; t < duration && target; t += Time.deltaTime)
            {
                target.localScale = Vector3.Lerp(from, to, t / duration);
                yield return null;
            }
            if (target) target.localScale = to;
            if (waitUntilFinished) Continue();
        }
    }

    /// <summary>Invokes its event (the methods a scene names in it), then continues.</summary>
    public class InvokeEvent : Command
    {
        [SerializeField] protected UnityEvent staticEvent;

        public override void OnEnter()
        {
            // This stub invokes the static event at once, while Fungus's InvokeEvent can first
            // wait a set delay and can also call typed events that pass a bool, int, float or
            // string.
            staticEvent.Invoke();
            Continue();
        }
    }

    public class Say : Command
    {
        [SerializeField] protected string storyText = "";
        [SerializeField] protected AudioClip voiceOverClip;
        [SerializeField] protected bool extendPrevious;
        [SerializeField] protected bool waitForClick = true;
        [SerializeField] protected bool waitForVO;
        [SerializeField] protected SayDialog setSayDialog;

        public override void OnEnter()
        {
            if (setSayDialog != null) SayDialog.ActiveSayDialog = setSayDialog;
            var sayDialog = SayDialog.GetSayDialog();
            sayDialog.SetActive(true);
            var flowchart = GetFlowchart();
            var text = flowchart != null ? flowchart.SubstituteVariables(storyText) : storyText;
            sayDialog.Say(text, !extendPrevious, waitForClick, waitForVO, voiceOverClip, () => Continue());
        }

        public override string GetSummary() => storyText;
    }

    public class SayDialog : MonoBehaviour
    {
        [SerializeField] protected TMP_Text nameText;
        [SerializeField] protected TMP_Text storyText;
        [SerializeField] private string _name;

        /// <summary>The game's addition: moves the name title to the speaker's side.</summary>
        public TitlePositionChanger titlePositionChanger;

        static SayDialog() => Engine.OnReset += () => ActiveSayDialog = null;

        public static SayDialog ActiveSayDialog { get; set; }

        public virtual string NameText
        {
            get => _name;
            set
            {
                _name = value;
                if (nameText) nameText.text = value;
            }
        }

        public string StoryText => GetWriter().Text;

        /// <summary>The active dialog, else the first in the scene, else one made from the "Prefabs/SayDialog" resource or new.</summary>
        public static SayDialog GetSayDialog()
        {
            if (ActiveSayDialog == null) ActiveSayDialog = FindObjectOfType<SayDialog>();
            if (ActiveSayDialog == null)
            {
                var prefab = Resources.Load<GameObject>("Prefabs/SayDialog");
                var go = prefab ? Instantiate(prefab) : new GameObject();
                go.SetActive(false);
                go.name = "SayDialog";
                ActiveSayDialog = go.GetComponent<SayDialog>() ?? go.AddComponent<SayDialog>();
            }
            return ActiveSayDialog;
        }

        public virtual void SetActive(bool state) => gameObject.SetActive(state);

        public virtual void Say(string text, bool clearPrevious, bool waitForInput, bool waitForVO, AudioClip voiceOverClip, Action onComplete) =>
            StartCoroutine(DoSay(text, clearPrevious, waitForInput, waitForVO, voiceOverClip, onComplete));

        private IEnumerator DoSay(string text, bool clearPrevious, bool waitForInput, bool waitForVO, AudioClip voiceOverClip, Action onComplete)
        {
            var writer = GetWriter();
            if (storyText) writer.targetTextObject = storyText.gameObject;
            writer.Stop();
            while (writer.IsWriting || writer.IsWaitingForInput) yield return null;
            var voice = GetComponent<AudioSource>() ?? gameObject.AddComponent<AudioSource>();
            voice.playOnAwake = false;
            voice.clip = voiceOverClip;
            if (voiceOverClip) voice.Play();
            yield return writer.Write(text, clearPrevious, waitForInput, false, waitForVO, voiceOverClip, () =>
            {
                voice.Stop();
                onComplete?.Invoke();
            });
        }

        /// <summary>The game's addition; layout is not computed here.</summary>
        public void RefreshContentFitters() { }

        protected Writer GetWriter() => GetComponent<Writer>() ?? gameObject.AddComponent<Writer>();
    }

    public class TitlePositionChanger : MonoBehaviour
    {
        /// <summary>The game's portrait position (an enum of its own) the title was last moved to.</summary>
        public Enum Position { get; private set; }

        public void ChangePosition(Enum position) => Position = position;
    }

    /// <summary>Writes text into the TMP_Text or Text of its target object (else its own): {s=N} sets the speed in
    /// characters a second, {w=N} waits N seconds, other tags are dropped. A click while writing finishes the text.</summary>
    public class Writer : MonoBehaviour
    {
        public GameObject targetTextObject;
        [SerializeField] protected float writingSpeed = 60;
        private string _text = "";
        private bool _next, _stop;

        public bool IsWriting { get; private set; }
        public bool IsWaitingForInput { get; private set; }

        public string Text
        {
            get
            {
                var target = targetTextObject ? targetTextObject : gameObject;
                return target.GetComponent<TMP_Text>() is TMP_Text t && t ? t.text : target.GetComponent<Text>() is Text u && u ? u.text : _text;
            }
            private set
            {
                _text = value;
                var target = targetTextObject ? targetTextObject : gameObject;
                if (target.GetComponent<TMP_Text>() is TMP_Text t && t) t.text = value;
                else if (target.GetComponent<Text>() is Text u && u) u.text = value;
            }
        }

        public virtual void OnNextLineEvent() => _next = true;

        public virtual void Stop()
        {
            if (IsWriting || IsWaitingForInput) _stop = true;
        }

        public virtual IEnumerator Write(string content, bool clear, bool waitForInput, bool stopAudio, bool waitForVO, AudioClip audioClip, Action onComplete)
        {
            var start = Time.time;
            IsWriting = true;
            _next = _stop = false;
            if (clear) Text = "";
            var speed = writingSpeed;
            var parts = Regex.Split(content ?? "", @"(\{[^}]*\})");
            foreach (var part in parts)
            {
                if (_stop) break;
                var wait = 0f;
                if (part.StartsWith("{") && part.EndsWith("}"))
                {
                    var tag = part.Substring(1, part.Length - 2).Split('=');
                    float.TryParse(tag.Length > 1 ? tag[1] : "", System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var value);
                    // Only s and w tags take effect here, while Fungus's Writer also applies
                    // markup tags such as {b}, {i} and {color=...} and click waits such as {wi}
                    // and {wc}, which this stub simply removes from the text.
                    if (tag[0] == "s") speed = tag.Length > 1 ? value : writingSpeed;
                    else if (tag[0] == "w") wait = tag.Length > 1 ? value : 1;
                }
                else
                {
                    Text += part;
                    wait = speed > 0 ? part.Length / speed : 0;
                }
                for (var t = 0f; t < wait && !_next && !_stop; t += Time.deltaTime) yield return null;
            }
            while (waitForVO && audioClip && Time.time - start < audioClip.length && !_stop) yield return null;
            IsWriting = false;
            if (waitForInput && !_stop)
            {
                IsWaitingForInput = true;
                _next = false;
                while (!_next && !_stop) yield return null;
                IsWaitingForInput = false;
            }
            _next = _stop = false;
            onComplete?.Invoke();
        }
    }

    public class DialogInput : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] protected ClickMode clickMode = ClickMode.ClickAnywhere;

        public virtual void SetClickMode(ClickMode clickMode) => this.clickMode = clickMode;

        public virtual void SetNextLineFlag()
        {
            foreach (var w in GetComponentsInChildren<Writer>()) w.OnNextLineEvent();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (clickMode == ClickMode.ClickOnDialog) SetNextLineFlag();
        }

        protected virtual void Update()
        {
            // In this stub only mouse button 0 advances in ClickAnywhere mode, while Fungus's
            // DialogInput also advances on the Submit button of the scene's input module.
            if (clickMode == ClickMode.ClickAnywhere && Input.GetMouseButtonDown(0)) SetNextLineFlag();
        }
    }
}
