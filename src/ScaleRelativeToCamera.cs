/*
 * Each frame rescales the object by its distance from the camera's plane times objectScale. At 10
 * units away with objectScale 1, it becomes ten times its initial scale.
 */
using UnityEngine;

public class ScaleRelativeToCamera : MonoBehaviour
{
    public Camera cam;
    private Vector3 initialScale;
    public float objectScale = 1f;
    void Start()
    {
        initialScale = transform.localScale;
        if (cam == null)
        {
            cam = Camera.main;
        }
    }

    void Update()
    {
        Plane screen = new Plane(cam.transform.forward, cam.transform.position);
        float distanceFromCamera = screen.GetDistanceToPoint(transform.position);
        transform.localScale = initialScale * distanceFromCamera * objectScale;
    }
}
