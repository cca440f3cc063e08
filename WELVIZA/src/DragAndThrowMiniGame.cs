/*
 * Runs a throwing mini game: an aim marker sweeps back and forth along a ground line, and each
 * mouse release launches a random collectable along a curved path from a start point toward the
 * marked spot, while a preview shows the next item. Init runs on the first StartMiniGameMessage or
 * on a replay, and spawns one random enemy per spawn point. Those enemies report hits by message,
 * remove themselves from _allChars when killed, and start the defeat timer themselves when they
 * reach their route's end. When the list empties the game ends with an EndMiniGameMessage,
 * optionally after a helper phrase is dismissed; if the timer runs out first, Defeat opens the
 * defeat panel. _isFalling and _isDefeated gate throwing: one item may be in flight at a time, and
 * none after the round ends.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;
using SolroLix.Extensions;
using SolroLix.Sounds;
using WELVIZA.Helper;
using WELVIZA.Messages;
using WELVIZA.InputSystem;
using WELVIZA.Architecture;
using WELVIZA.Sounds;

public class DragAndThrowMiniGame : BaseMonoBehaviour
{
    [field: SerializeField] public OtherMiniGamePrototype MiniGamePrototype { get; private set; }
    
    /// <summary>
    /// X is the left and y the right bound of the aim marker's x range; both sit at height
    /// _groundPos.
    /// </summary>
    [SerializeField] private Vector2 _aimingArea = Vector2.zero;
    [SerializeField] private float _groundPos = -1.5f;
    /// <summary>
    /// Base rate at which flight progress _time advances per second; _speedCurve adds extra speed
    /// on top of it.
    /// </summary>
    [SerializeField] private float _speed = 0.07f;
    
    [Space(5)]
    [Header("Enemies")]
    [SerializeField] private List<GameObject> _enemyPrefabs = new List<GameObject>();
    [SerializeField] private List<FallinObjectTrigger> _allChars = new List<FallinObjectTrigger>();
    [SerializeField] private List<Transform> _spawnPoints = new List<Transform>();
    [SerializeField] private List<Transform> _movePoints = new List<Transform>();
    /// <summary>
    /// Read by enemies through TimeUntilDefeat to initialise the countdown when one reaches its
    /// last move point.
    /// </summary>
    [SerializeField] private float _timeUntilDefeat = 10f;
    
    public Timer Timer => _timer;
    public float TimeUntilDefeat => _timeUntilDefeat;
    public List<Transform> MovePoints => _movePoints;
    
    private const int MIN_ROTATION = -5, MAX_ROTATION = 5;
    private const float Z_DRAWING_POS = -1f;

    private IDisposable[] _disposables;
    private IDisposable _hideHelperListener;
    private IDisposable _startMiniGameListener;
    
    /// <summary>
    /// Item currently in flight; it is destroyed when it lands, hits an enemy or the round is lost.
    /// </summary>
    private GameObject fallingObject;
    /// <summary>
    /// Item chosen for the next throw, shown in nextInQueueView before it is thrown.
    /// </summary>
    private CollectionItemPrototype _nextInQueueObj;
    private bool _isFalling;
    private float _rotateSpeed;
    private float _fallingSpeed;
    private Vector2 _minPos, _maxPos;
    private InputManager _inputManager;
    /// <summary>
    /// Set on defeat and on completion; it blocks OnClick until ReplayTheGame clears it.
    /// </summary>
    private bool _isDefeated;
    
    [SerializeField] private CutsceneSoundLibrary _cutsceneSoundLibrary;
    [SerializeField] private AimData _aimData;
    [SerializeField] private CollectableWorldObjectAsset nextInQueueView;
    [SerializeField] private Color _color;
    /// <summary>
    /// Height factor over progress 0..1: a value of 1 keeps the start point's height and 0 gives
    /// the target height.
    /// </summary>
    [SerializeField] private AnimationCurve _throwCurve;
    [SerializeField] private AnimationCurve _speedCurve;
    [SerializeField] private Camera _camera;
    
    [SerializeField] private CollectionPrototype _throwObject;
    [SerializeField] private bool _hasHelpingObject;
    [SerializeField] private Vector2 _positionToFall;
    [SerializeField] private Transform _startPos;
    [SerializeField] private Transform _conveyerPos;
    /// <summary>
    /// Flight progress of the current throw, from 0 at _startPos to 1 at the landing spot; reset to
    /// 0 after each throw.
    /// </summary>
    [SerializeField, Range(0f, 1f)] private float _time;
    [SerializeField] private ParticleSystem _explowEffect;
    [SerializeField] private LineRenderer _aimLineRenderer;
    [SerializeField] private GameObject _aimObject;
    
    [SerializeField] private Transform _enemyParent;
    
    [Space(5)]
    [Header("Timer settings")]
    [SerializeField] private Timer _timer;
    [SerializeField] DefeatPanel _defeatPanel;
    
    public UnityEvent _potHit;
    public UnityEvent _potFly;

    #region DEBUG

    private void OnDrawGizmos()
    {
        // Shows the aim range as a line at ground height in the scene view, plus the current aim
        // position in green.
        _minPos = new Vector3(_aimingArea.x, _groundPos, 0);
        _maxPos = new Vector3(_aimingArea.y, _groundPos, 0);

        Gizmos.color = _color;
        
        Gizmos.DrawSphere(_minPos, 0.3f);
        Gizmos.DrawLine(_minPos, _maxPos);
        Gizmos.DrawSphere(_maxPos, 0.3f);

        Gizmos.color = Color.green;
        Gizmos.DrawSphere(_aimData.aimingPos, 0.3f);
    }

    #endregion
    
    private void Awake()
    {
        // The marker starts at x = 0 on the ground line.
        _aimData.aimingPos = new Vector2(0f, _groundPos);
        // The field is replaced by the spawned instance, so later code moves the scene copy rather
        // than the prefab.
        _aimObject = Instantiate(_aimObject, transform.position, Quaternion.identity);
        _inputManager = FindObjectOfType<InputManager>();
        
        if(_inputManager == null)
            return;
        
        // The general input manager is switched off while the game runs; CheckComplete switches it
        // back on.
        _inputManager.gameObject.SetActive(false);
    }

    void Start()
    {
        // Random.Range with int arguments excludes the maximum, so any index from 0 to Count - 1
        // can be picked.
        _nextInQueueObj = _throwObject.Items[UnityEngine.Random.Range(0,_throwObject.Items.Count)];
        nextInQueueView.GetComponent<SpriteRenderer>().sprite = _nextInQueueObj.Sprite;
    }

    private void OnEnable()
    {
        _disposables = new IDisposable[]
        {
            MessageUtility.Subscribe<CharacterCallbackMessage>(OnMessage),
            MessageUtility.Subscribe<ThrowableObjectHitMessage>(OnMessage),
            MessageUtility.Subscribe<ReplayMiniGameMessage>(OnMessage)
        };
        
        // Kept apart from _disposables because Init drops it after the first start, while the
        // others stay until the component is disabled.
        _startMiniGameListener = MessageUtility.Subscribe<StartMiniGameMessage>(OnMessage);

        if (!SolroLix.Extensions.BaseExtensions.IsNullOrDefault(_timer))
        {
            _timer.OnTimedEnd += Defeat;
        }
    }
    
    private void OnDisable()
    {
        _disposables?.Dispose();
        _disposables = null;
        
        _startMiniGameListener?.Dispose();
        _startMiniGameListener = null;
        
        if (!SolroLix.Extensions.BaseExtensions.IsNullOrDefault(_timer))
        {
            _timer.OnTimedEnd -= Defeat;
        }
    }

    private void OnMessage(CharacterCallbackMessage message)
    {
        RemoveKilledCharacterFromList(message.FallinObjectTrigger);
    }

    private void OnMessage(ThrowableObjectHitMessage message)
    {
        SwapThrowableState();
    }

    private void OnMessage(ReplayMiniGameMessage message)
    {
        ReplayTheGame();
    }

    private void OnMessage(StartMiniGameMessage message)
    {
        Init(message.MiniGamePrototype);
    }

    /// <summary>
    /// Only subscribed from CheckComplete, so a helper dismissal completes the game only after
    /// every enemy is gone.
    /// </summary>
    private void OnMessage(HideHelperMessage message)
    {
        Complete();
    }

    private void ReplayTheGame()
    {
        // Init keeps the prototype that is already set and respawns all enemies; _isDefeated is
        // cleared afterwards so throws are accepted again.
        Init(MiniGamePrototype);
        
        _isDefeated = false;
    }
    
    private void Init(MiniGamePrototype miniGamePrototype)
    {
        // Further start messages are ignored from here on; replays go through ReplayTheGame
        // instead.
        _startMiniGameListener?.Dispose();
        _startMiniGameListener = null;

        // The prototype from the message is adopted only if none is set yet and it is an
        // OtherMiniGamePrototype.
        if (MiniGamePrototype.IsNullOrDefault() && miniGamePrototype is OtherMiniGamePrototype prototype)
        {
            MiniGamePrototype = prototype;
        }
        
        // Enemies left from an earlier round are destroyed before a fresh set is spawned.
        foreach (var character in _allChars)
        {
            Destroy(character.gameObject);
        }
        
        _allChars.Clear();

        foreach (var spawnPoint in _spawnPoints)
        {
            var objInSpawnPoint = Instantiate(_enemyPrefabs[UnityEngine.Random.Range(0, _enemyPrefabs.Count)], spawnPoint.position, 
                Quaternion.identity, _enemyParent).GetComponent<FallinObjectTrigger>();
            
            // The callbacks play the hit and death sounds; Init(this) hands the enemy the shared
            // move points and may start it walking.
            objInSpawnPoint.onDie = OnEnemyDie;
            objInSpawnPoint.onHit = OnEnemyHit;

            objInSpawnPoint.Init(this);
            _allChars.Add(objInSpawnPoint);
        }
        
        new CallHelperMinigameMessage(MiniGamePrototype.IntroPhrase).Publish();
    }
    

    void Update()
    {
        Aiming();

        // Throws fire on mouse button release, not on press.
        if (Input.GetMouseButtonUp(0))
        {
            OnClick();
        }

    }

    /// <summary>
    /// Flight is advanced here, so Time.deltaTime inside it is the fixed step.
    /// </summary>
    private void FixedUpdate()
    {
        FallingObject();
    }

    private void OnEnemyDie()
    {
        if (!_cutsceneSoundLibrary.IsNullOrDefault())
        {
            WELVIZA.Sounds.ISoundManager.Instance.PlayOneShot(_cutsceneSoundLibrary.GetAudioClip("enemy_death"));
        }
    }

    private void OnEnemyHit()
    {
        if (!_cutsceneSoundLibrary.IsNullOrDefault())
        {
            WELVIZA.Sounds.ISoundManager.Instance.PlayOneShot(_cutsceneSoundLibrary.GetAudioClip("enemy_got_hit"));
            // _potHit is raised here only when a sound library is assigned.
            _potHit?.Invoke();
        }
    }

    private void Aiming()
    {
        // The sign of aimingDuration is the sweep direction; the marker moves by aimingSpeed times
        // aimingDuration units per second.
        _aimData.aimingPos.x += _aimData.aimingSpeed * _aimData.aimingDuration * Time.deltaTime;

        // On crossing either bound the marker is pulled 0.1 back inside and the direction flips;
        // with bounds -3 and 3, x = 3.02 becomes 2.9 and the sweep turns left. The inset keeps the
        // flip from firing again on the next frame.
        if (_aimData.aimingPos.x >= _aimingArea.y || _aimData.aimingPos.x <= _aimingArea.x)
        {
            if (_aimData.aimingPos.x >= _aimingArea.y)
            {
                _aimData.aimingPos.x = _aimingArea.y - 0.1f;
            }

            if (_aimData.aimingPos.x <= _aimingArea.x)
            {
                _aimData.aimingPos.x = _aimingArea.x + 0.1f;
            }
            _aimData.aimingDuration *= -1;
        }

        DrawCurveToThrow();
    }

    private void DrawCurveToThrow()
    {
        // Twenty samples at t = 0, 0.05 … 0.95; the t = 1 point is not part of the drawn line.
        var points = new Vector3[20];
        _aimLineRenderer.positionCount = points.Length;
        var timeStep = 1f / points.Length;

        for (int i = 0; i < points.Length; i++)
        {
            CalculatePositionForPoint(points, i, timeStep);
        }
        
       _aimLineRenderer.SetPositions(points);

       // These edits come after SetPositions, so they only place the aim marker exactly on the
       // landing spot; the drawn line stays as it was.
       points[points.Length - 1].y = _groundPos;
       points[points.Length - 1].x = _aimData.aimingPos.x;

        _aimObject.transform.position = points[points.Length - 1];
    }

    private void CalculatePositionForPoint(Vector3[] points, int iteration, float timeStep)
    {
        var timeForMargin = timeStep * iteration;
        var position = points[iteration];
        
        // Same path shape as FallingObject, but it ends at the aim's y instead of _groundPos; the
        // two match while aimingPos.y stays at the _groundPos value set in Awake.
        position.y = _aimData.aimingPos.y + (_startPos.position.y - _aimData.aimingPos.y) * _throwCurve.Evaluate(timeForMargin);
        // Linear blend from the start x at t = 0 to the aim x at t = 1; for example, start x 0,
        // aim x 4 and t 0.5 give x 2.
        position.x = _aimData.aimingPos.x * timeForMargin + _startPos.position.x * (1f - timeForMargin);
        position.z = Z_DRAWING_POS;

        points[iteration] = position;
    }

    private void FallingObject()
    {
        if (!_isFalling)
            return;

        // The item reached the landing spot without an enemy hit: it explodes and is removed, and
        // the next throw is free.
        if (_time >= 1f)
        {
            _isFalling = false;
            _time = 0f;
            if (fallingObject.IsNullOrDefault())
                return;
            
            var explosion = Instantiate(_explowEffect, fallingObject.transform.position, Quaternion.identity);
            _potHit?.Invoke();
            Destroy(explosion.gameObject, 1.5f);
            Destroy(fallingObject);
        }
        else
        {
            // Progress speeds up as _speedCurve rises; with _speed 0.07, a 0.02 s fixed step and
            // no extra speed yet, _time grows by 0.0014 per step.
            _time += Time.deltaTime * (_speed + _fallingSpeed);
            _fallingSpeed = _speedCurve.Evaluate(_time) * _speed;

            Vector2 fallingPosition = new Vector2();
            // The path uses _positionToFall, captured at click time, so the sweeping marker does
            // not steer an item already thrown.
            fallingPosition.y = _groundPos + (_startPos.position.y - _groundPos) * _throwCurve.Evaluate(_time);
            fallingPosition.x = _positionToFall.x * _time + _startPos.position.x * (1f - _time);

            if (fallingObject.IsNullOrDefault())
                return;
            
            fallingObject.transform.position = fallingPosition;
            fallingObject.transform.Rotate(0f, 0f, _rotateSpeed);
        }
    }

    private void SwapThrowableState()
    {
        // An enemy hit ends the flight early; the enemy destroys the item itself, so only the
        // flight state is reset here.
        _isFalling = false;
        _time = 0;
    }

    private void RemoveKilledCharacterFromList(FallinObjectTrigger character)
    {
        // Called with each enemy whose hp reached zero.
        _allChars.Remove(character);
        CheckComplete();
    }

    private void CheckComplete()
    {
        if (_allChars.Count > 0)
            return;
            
        if (!SolroLix.Extensions.BaseExtensions.IsNullOrDefault(_timer))
        {
            _timer.Stop();
        }
        
        if (_inputManager != null)
        {
            _inputManager.gameObject.SetActive(true);
        }
        
        // _isDefeated is set in both branches to stop further throws; with no completion phrase
        // the game ends at once, otherwise it ends when the helper is hidden.
        if (MiniGamePrototype.CompletePhrase.IsNullOrDefault())
        {
            _isDefeated = true;
            Complete();
        }
        else
        {
            _isDefeated = true;

            new CallHelperMinigameMessage(MiniGamePrototype.CompletePhrase).Publish();
            
            _hideHelperListener = MessageUtility.Subscribe<HideHelperMessage>(OnMessage);
        }
    }

    private void Complete()
    {
        _hideHelperListener?.Dispose();
        _hideHelperListener = null;
        
        new EndMiniGameMessage().Publish();
    }

    private void OnClick()
    {
        // Only one item may be in flight, and none after defeat or completion.
        if (_isFalling || _isDefeated)
            return;
        _positionToFall = _aimData.aimingPos;
        _potFly?.Invoke();
        InstantiateObject();
        
        // The int Range excludes its maximum, so the spin is an integer from -5 to 4 degrees per
        // fixed step; 0 is rejected so every item turns.
        do
        {
            _rotateSpeed = UnityEngine.Random.Range(MIN_ROTATION, MAX_ROTATION);
        } while (_rotateSpeed == 0);
        _isFalling = true;
    }

    private void InstantiateObject()
    {
        
        var next_pref = Instantiate(_nextInQueueObj.Prefab, _startPos.position, Quaternion.identity).GetComponent<CollectableWorldObjectAsset>();
        next_pref.transform.SetParent(_startPos);
        next_pref.transform.GetChild(0).gameObject.SetActive(false);
        // The tag and a Rigidbody without gravity let the item raise trigger contacts with enemies
        // while FallingObject alone moves it.
        next_pref.tag = "Collectable";
        next_pref.gameObject.AddComponent<Rigidbody>();

        // The collection's first item, when _hasHelpingObject is set, heals enemies through
        // InteractWithGoldBag; every other item hurts them through InteractWithDishes.
        if (_throwObject.Items.IndexOf(_nextInQueueObj) == 0 & _hasHelpingObject)
            next_pref.gameObject.AddComponent<InteractWithGoldBag>();
        else
            next_pref.gameObject.AddComponent<InteractWithDishes>();

        next_pref.GetComponent<Rigidbody>().useGravity = false;
        
        next_pref.AssetModel = _nextInQueueObj;
        fallingObject = next_pref.gameObject;
        
        // The next item is picked right away, and the preview is updated and animated.
        var nextObjectIdx = UnityEngine.Random.Range(0, _throwObject.Items.Count);
        _nextInQueueObj = _throwObject.Items[nextObjectIdx];

        nextInQueueView.GetComponent<SpriteRenderer>().sprite = _nextInQueueObj.Sprite;
        nextInQueueView.gameObject.GetComponent<Animator>().SetTrigger("Activate");
    }

    private void Defeat()
    {
        // An item still in flight is removed so it cannot hit after the loss.
        if (!fallingObject.IsNullOrDefault())
        {
            Destroy(fallingObject);
        }
        
        _defeatPanel.OpenPanel();
        _isDefeated = true;
        _timer.Stop();
    }

    protected override void OnEditorValidate()
    {
        base.OnEditorValidate();
        
        // Fills unassigned references from children, or from the parent for the sound library.
        if (_timer.IsNullOrDefault())
        {
            _timer = GetComponentInChildren<Timer>();
        }

        if (_defeatPanel.IsNullOrDefault())
        {
            _defeatPanel = GetComponentInChildren<DefeatPanel>();
        }
        
        if (_cutsceneSoundLibrary.IsNullOrDefault())
        {
            _cutsceneSoundLibrary = GetComponentInParent<CutsceneSoundLibrary>();
        }
        
    }
}
