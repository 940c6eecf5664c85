/*
 * Gives the player a variable-height jump. Pressing Space while grounded and movable sets the
 * upward speed. Letting go of Space while still rising adds extra gravity, and falling adds more
 * so the player comes down faster.
 */
using UnityEngine;

public class PlayerJump : MonoBehaviour
{
    [SerializeField] private float jumpSpeed;
    [SerializeField] private float jumpSlowMultiplier;
    [SerializeField] private float jumpFallMultiplier;

    private PlayerController _playerController;
    private Rigidbody _rigidbody;
    private Animator _animator;

    private void Start()
    {
        _playerController = GetComponent<PlayerController>();
        _rigidbody = GetComponent<Rigidbody>();
        _animator = GetComponent<Animator>();
    }
    
    private void Update()
    {
        if (_playerController.isGrounded && _playerController.canMove)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                Jump();
            }
        }

        if (!Input.GetKey(KeyCode.Space) && _rigidbody.velocity.y > 0)
        {
            var velocity = _rigidbody.velocity;
            // The extra pull is scaled from the 2D physics gravity setting, not Physics.gravity.
            velocity.y += Physics2D.gravity.y * jumpSlowMultiplier * Time.deltaTime;
            _rigidbody.velocity = velocity;
        }

        // The 0.1 threshold also catches the top of the arc and standing still, where vertical
        // velocity is near zero.
        if (_rigidbody.velocity.y < 0.1)
        {
            var velocity = _rigidbody.velocity;
            velocity.y += Physics2D.gravity.y * jumpFallMultiplier * Time.deltaTime;
            _rigidbody.velocity = velocity;
        }
    }

    private void Jump()
    {
        Vector3 velocity = _rigidbody.velocity;
        velocity.y = jumpSpeed;
        _rigidbody.velocity = velocity;
        _animator.SetTrigger("jump");
    }
}
