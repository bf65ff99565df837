/*
 * Turns dominoObject every frame toward the point where the pointer ray hits, raised to domino
 * height.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class TestScript : MonoBehaviour
{
    public GameObject dominoObject;

    void Start()
    {
        Vector3 mousePosDomino = DominoManager.CastRay(Pointer.current.position.ReadValue()) + new Vector3(0f, DominoManager.GetDominoY(), 0f);
    }

    void Update()
    {
        Vector3 mousePosDomino = DominoManager.CastRay(Pointer.current.position.ReadValue()) + new Vector3(0f, DominoManager.GetDominoY(), 0f) - dominoObject.transform.position;

        // Flattening the offset leaves only the horizontal direction for the yaw.
        mousePosDomino.y = 0f;

        // Atan2(x, z) measures yaw from the +Z axis, so a pointer one unit along +X gives 90
        // degrees.
        float angle = Mathf.Atan2(mousePosDomino.x, mousePosDomino.z) * Mathf.Rad2Deg;
        dominoObject.transform.rotation = Quaternion.Euler(90, angle, 0);
    }
}
