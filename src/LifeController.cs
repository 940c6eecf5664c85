/*
 * Shows lives as children of this object. AddLife adds one instance of the life prefab under it,
 * and RemoveLife destroys the first child.
 */
using UnityEngine;

public class LifeController : MonoBehaviour
{
    [SerializeField] private GameObject life;

    public void AddLife()
    {
        Instantiate(life, transform);
    }

    public void RemoveLife()
    {
        Destroy(transform.GetChild(0).gameObject);
    }
}
