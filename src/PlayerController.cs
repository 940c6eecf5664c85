/*
 * Tracks the player's grounded state, lives and whether input may move it. Each frame, a line cast
 * against the Ground layer sets isGrounded, and landing farther than fallDeathDistance from the
 * last grounded spot counts as a death. Die takes a life and loads the game over scene at zero;
 * otherwise it respawns the player and resets the cat. Traps and voids call Die, and cheese adds a
 * life.
 */
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.SceneManagement;

public class PlayerController : MonoBehaviour
{
    [SerializeField] private GameObject playerSpawn;
    [SerializeField] private float fallDeathDistance;
    
    public bool isGrounded;
    public int life;
    public bool canMove;

    [SerializeField] private CatController catController;

    private LifeController _lifeController;

    private float lineCastLength = 0.25f;
    private Vector3 _lastPosition;
    private Animator _animator;

    private void Start()
    {
        _animator = GetComponent<Animator>();
        life = 1;
        canMove = true;
        _lifeController = FindObjectOfType<LifeController>();
        _lastPosition = transform.position;
    }

    private void Update()
    {
        // The line runs from one unit above the pivot to lineCastLength below it.
        isGrounded = Physics.Linecast(transform.position + Vector3.up, transform.position + Vector3.down * lineCastLength, LayerMask.GetMask("Ground"));
        _animator.SetBool("isGrounded", isGrounded);

        // ValidateFallDeath only runs while grounded, so _lastPosition holds the last grounded
        // position.
        if (isGrounded && ValidateFallDeath())
        {
            Die();
        }
    }

    public void DieByCat()
    {
        canMove = false;
        catController.EatPlayer();
    }

    public void Die()
    {
        life--;

        if(_lifeController != null)
            _lifeController.RemoveLife();
        
        if (life == 0)
        {
            SceneManager.LoadScene("Scenes/GameOver");
        }
        else
        {
            ResetPlayer();
            catController.ResetCat();
        }
    }

    private bool ValidateFallDeath()
    {
        var actualPosition = transform.position;
        // Copying z makes the distance ignore walking along z, so only height and x changes count
        // as a fall.
        _lastPosition.z = actualPosition.z;

        // For example, with fallDeathDistance 1.5, landing 2 units below the last grounded point
        // kills the player.
        if (Vector3.Distance(actualPosition, _lastPosition) > fallDeathDistance)
        {
            return true;
        }
        else
        {
            _lastPosition = actualPosition;
        }

        return false;
    }

    private void ResetPlayer()
    {
        transform.position = playerSpawn.transform.position;
        // Resetting _lastPosition stops the teleport to spawn from being measured as a fall.
        _lastPosition = transform.position;
        canMove = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("MouseTrap") || other.CompareTag("Void"))
        {
            Die();
            return;
        }

        if (other.CompareTag("Cheese"))
        {
            life++;
            if(_lifeController != null)
                _lifeController.AddLife();
            Destroy(other.gameObject);
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position + Vector3.up, transform.position + Vector3.down * lineCastLength);
    }
}
