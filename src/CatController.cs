/*
 * Moves a cat back and forth between two pivots at a height tied to the camera. Once EatPlayer is
 * called, the cat jumps onto the player, plays an eat animation and, after eatTime seconds, makes
 * the player die. Update picks one of three modes from two flags: eating waits on the timer,
 * jumping closes in on the player, and otherwise Move patrols. PlayerController.Die calls ResetCat
 * when lives remain, which clears both flags so Die fires only once and patrol resumes.
 */
using UnityEngine;

public class CatController : MonoBehaviour
{
    [SerializeField] private GameObject leftMovementPivot;
    [SerializeField] private GameObject rightMovementPivot;
    [SerializeField] private float movementSpeed;
    [SerializeField] private float jumpSpeed;
    [SerializeField] private float pivotsHeightOffset;
    [SerializeField] private GameObject _player;
    [SerializeField] private float jumpToPlayerDistanceOffset;
    [SerializeField] private float eatTime;

    private Vector3 _currentMoveTarget;
    private GameObject _camera;
    private Animator _animator;
    private bool _shouldJumpToPlayer;
    private bool _shouldEatPlayer;
    private float _eatTime;

    private void Start()
    {
        _camera = Camera.main.gameObject;
        _animator = GetComponent<Animator>();
        // The cat starts heading for the left pivot, and the 180-degree yaw below faces it that
        // way.
        _currentMoveTarget = leftMovementPivot.transform.position;
        transform.rotation = Quaternion.Euler(0, 180, 0);
        _animator.SetBool("isWalking", true);
        _shouldEatPlayer = false;
    }

    private void Update()
    {
        if (_shouldEatPlayer)
        {
            // _eatTime is set when the jump reaches the player, so Die fires on the first frame
            // after that delay.
            if (Time.time > _eatTime)
            {
                _player.GetComponent<PlayerController>().Die();
            }
        }
        else if (_shouldJumpToPlayer)
        {
            var newPosition = Vector3.MoveTowards(transform.position,
                _player.transform.position, jumpSpeed * Time.deltaTime);
            
            // The x coordinate is kept, so the jump moves the cat only in y and z, the plane the
            // player walks in.
            newPosition.x = transform.position.x;
            transform.position = newPosition;

            // Eating starts once the cat is within jumpToPlayerDistanceOffset of the player.
            if (Vector3.Distance(transform.position, _player.transform.position) < jumpToPlayerDistanceOffset)
            {
                _shouldJumpToPlayer = false;
                _shouldEatPlayer = true;
                _animator.SetBool("eat", true);
                _eatTime = Time.time + eatTime;
            }
        }
        else
        {
            Move();
        }
    }

    public void EatPlayer()
    {
        _shouldJumpToPlayer = true;
        // Before the jump, the cat snaps to a 90-degree yaw and to a spot pivotsHeightOffset above
        // the player.
        transform.rotation = Quaternion.Euler(0, 90, 0);
        
        var playerPosition = _player.transform.position;
        playerPosition.y += pivotsHeightOffset;
        transform.position = playerPosition;
        
        _animator.SetTrigger("jump");
    }

    public void ResetCat()
    {
        _shouldEatPlayer = false;
        _shouldJumpToPlayer = false;
        _animator.SetBool("eat", false);
    }
        
    private void Move()
    {
        // Each frame, both pivots are moved to camera height plus pivotsHeightOffset, so the
        // patrol follows the camera vertically.
        var pivotPosition = leftMovementPivot.transform.position;
        pivotPosition.y = _camera.transform.position.y + pivotsHeightOffset;
        leftMovementPivot.transform.position = pivotPosition;

        pivotPosition = rightMovementPivot.transform.position;
        pivotPosition.y = _camera.transform.position.y + pivotsHeightOffset;
        rightMovementPivot.transform.position = pivotPosition;

        // The target was copied from a pivot when it was chosen, so its y is updated here as well;
        // its x and z stay as they were at that moment.
        _currentMoveTarget.y = _camera.transform.position.y + pivotsHeightOffset;
        
        // Within 0.5 units of a pivot, the target switches to the other pivot and the facing
        // flips. If both pivots were that close, the second check would win.
        if (Vector3.Distance(transform.position, leftMovementPivot.transform.position) < 0.5)
        {
            _currentMoveTarget = rightMovementPivot.transform.position;
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        if (Vector3.Distance(transform.position, rightMovementPivot.transform.position) < 0.5)
        {
            _currentMoveTarget = leftMovementPivot.transform.position;
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }


        // MoveTowards never overshoots the target. The y is forced again so the cat stays at the
        // patrol height.
        var newPosition = Vector3.MoveTowards(transform.position, _currentMoveTarget, movementSpeed * Time.deltaTime);
        newPosition.y = _camera.transform.position.y + pivotsHeightOffset;
        transform.position = newPosition;
    }
}
