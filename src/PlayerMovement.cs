/*
 * Moves the player along the z axis from A and D input while canMove is set. It turns the player
 * to face its direction and drives the isMoving animation.
 */
using UnityEngine;
using UnityEngine.Animations;

public class PlayerMovement : MonoBehaviour
{
    [SerializeField] private float movementSpeed;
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
        var direction = Vector3.zero;

        if (_playerController.canMove && Input.GetKey(KeyCode.D))
        {
            direction += Vector3.forward;
        }

        // Holding both keys sums to zero, which stops the player and leaves the rotation
        // unchanged.
        if (_playerController.canMove && Input.GetKey(KeyCode.A))
        {
            direction += Vector3.back;
        }
        
        Move(direction);
    }

    private void Move(Vector3 movementDirection)
    {
        if (movementDirection == Vector3.forward)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else if (movementDirection == Vector3.back)
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }
        
        var movement = movementDirection * movementSpeed;
        // Keeping the current vertical velocity leaves jumping and gravity to PlayerJump. The x
        // and z velocity are overwritten every frame, so releasing the keys stops the player at
        // once.
        movement.y = _rigidbody.velocity.y;
        _rigidbody.velocity = movement;

        _animator.SetBool("isMoving", movementDirection.magnitude > 0);
    }
}
