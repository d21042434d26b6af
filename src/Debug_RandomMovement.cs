/*
 * Moves this object back and forth along direction with the same leg logic as Cube.Upd, and logs
 * its mesh's vertex colour count at start.
 */
using UnityEngine;

public class Debug_RandomMovement : MonoBehaviour
{
    private float desiredPos;
    private float lastPos;

    private float time;
    private Vector3 lastMovement;

    [SerializeField]
    private Vector3 direction = Vector3.zero;

    [SerializeField]
    private float minOffset = 5f;

    [SerializeField]
    private float maxOffset = 5f;

    [SerializeField]
    private float speed = 2;

    private int dir = 1;

    /// <summary>
    /// Starting above 1 makes the first frame begin a leg.
    /// </summary>
    private float percent = 2;

    void Start()
    {
        var colors = GetComponent<MeshFilter>().mesh.colors32;
        Debug.Log(colors.Length);
    }

    // Update is called once per frame
    void Update()
    {
        if (percent > 1)
        {
            dir = -dir;
            lastPos = desiredPos;
            desiredPos = UnityEngine.Random.Range(minOffset, maxOffset) * dir;
            float distance = Mathf.Abs(desiredPos - lastPos);
            // Example: offsets of 5 and speed 2 give a 2.5 s first leg to -5, then 5 s legs of 10
            // units; with direction left at zero, nothing moves.
            time = distance / speed;
            percent = 0;
        }


        percent += 1 / time * Time.deltaTime;

        Vector3 movement = direction * Mathf.SmoothStep(lastPos, desiredPos, percent);

        Vector3 translation = movement - lastMovement;
        lastMovement = movement;

        transform.position += translation;
    }

}
