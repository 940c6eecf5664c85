using UnityEngine;

public class FollowCursor : MonoBehaviour
{
    /// <summary>
    /// Moved every frame; must be assigned.
    /// </summary>
    public GameObject Cursor;
    public float depth = 10f;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = Input.mousePosition;
        // The z component is the distance in world units in front of the camera, not a world z
        // coordinate.
        Vector3 target = Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, depth));
        Cursor.transform.position = target;
    }
}
