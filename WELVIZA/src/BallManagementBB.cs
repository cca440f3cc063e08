/*
 * Keeps a single ball under this object: one is spawned on Start, and each BallBB.OnFallOut event
 * destroys the current ball and spawns a new one at the local origin.
 */
using UnityEngine;
using WELVIZA.Minigames.Basketball;
using SolroLix.Extensions;

public class BallManagementBB : MonoBehaviour
{
    [SerializeField] private BallBB _ballPrefab;
    
    private BallBB _ball;

    private void OnEnable()
    {
        // Removing first keeps a repeated enable from adding the handler twice.
        Unsubscribe();
        Subscribe();
    }
    private void OnDisable()
    {
        Unsubscribe();
    }
    
    private void Start()
    {
        SpawnBall();
    }

    private void Subscribe()
    {
        BallBB.OnFallOut += SpawnBall;
    }
    private void Unsubscribe()
    {
        BallBB.OnFallOut -= SpawnBall;
    }
    
    private void SpawnBall()
    {
        if (!_ball.IsNullOrDefault())
        {
            Destroy(_ball.gameObject);
            _ball = null;
        }

        _ball = Instantiate(_ballPrefab, transform);
        _ball.transform.localPosition = Vector3.zero;
    }
}
