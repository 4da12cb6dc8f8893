/*
 * Zooms the Camera on the same GameObject every frame. With exactly two touches, the change in
 * finger spacing sets the zoom amount; otherwise, the sign of the scroll wheel moves the zoom by a
 * fixed step. Orthographic cameras change orthographicSize within the ortho limits, and
 * perspective cameras change fieldOfView within the FOV limits. Each path first asks
 * IsInputCollisionOnMap and skips the frame when it returns false.
 */
using UnityEngine;

public class PinchZoomMap : MonoBehaviour
{
    public float perspectiveZoomSpeed_touch = 0.5f;
    public float perspectiveZoomSpeed_scrollwheel = 5.0f;
    public float minPerspectiveFOV = 10f;
    public float maxPerspectiveFOV = 66f;

    public float orthoZoomSpeed_touch = .01f;
    public float orthoZoomSpeed_scrollwheel = .1f;
    public float minOrthoSize = 1f;
    public float maxOrthoSize = 4.279998f;

    void Start()
    {

    }

    void Update()
    {
        // Touch wins: the scroll wheel is only read when touchCount is not exactly two.
        if (Input.touchCount == 2)
        {
            if( !IsInputCollisionOnMap() )
                return;
            else
            {
                Touch touchZero = Input.GetTouch(0);
                Touch touchOne = Input.GetTouch(1);

                // deltaPosition is the movement since last frame, so subtracting it gives where
                // each finger was one frame ago.
                Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition; 
                Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

                float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
                float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

                // This is positive when the fingers move together, which zooms out. Fingers 200 px
                // apart last frame and 160 now give 40, which adds 0.4 to orthographicSize or 20
                // degrees to fieldOfView.
                float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

                // The camera is looked up on every access, so a Camera must sit on this
                // GameObject.
                if (GetComponent<Camera>().orthographic)
                {
                    GetComponent<Camera>().orthographicSize += deltaMagnitudeDiff * orthoZoomSpeed_touch;
                    // Max then Min keeps the size within minOrthoSize..maxOrthoSize, so 4.5
                    // becomes 4.279998.
                    GetComponent<Camera>().orthographicSize = Mathf.Max(GetComponent<Camera>().orthographicSize, minOrthoSize);
                    GetComponent<Camera>().orthographicSize = Mathf.Min(GetComponent<Camera>().orthographicSize, maxOrthoSize);
                }
                else
                {
                    GetComponent<Camera>().fieldOfView += deltaMagnitudeDiff * perspectiveZoomSpeed_touch;
                    GetComponent<Camera>().fieldOfView = Mathf.Clamp(GetComponent<Camera>().fieldOfView, minPerspectiveFOV, maxPerspectiveFOV);
                }
            }
        }
        else if (Input.GetAxis("Mouse ScrollWheel") < 0)
        {
            if( !IsInputCollisionOnMap() )
                return;
            else
            {
                // Scrolling down widens the view by one fixed step per frame, whatever the axis
                // magnitude.
                if (GetComponent<Camera>().orthographic)
                {
                    GetComponent<Camera>().orthographicSize += orthoZoomSpeed_scrollwheel;
                    GetComponent<Camera>().orthographicSize = Mathf.Max(GetComponent<Camera>().orthographicSize, minOrthoSize);
                    GetComponent<Camera>().orthographicSize = Mathf.Min(GetComponent<Camera>().orthographicSize, maxOrthoSize);
                }
                else
                {
                    GetComponent<Camera>().fieldOfView += perspectiveZoomSpeed_scrollwheel;
                    GetComponent<Camera>().fieldOfView = Mathf.Clamp(GetComponent<Camera>().fieldOfView, minPerspectiveFOV, maxPerspectiveFOV);
                }
            }            
        }
        else if (Input.GetAxis("Mouse ScrollWheel") > 0)
        {
            if( !IsInputCollisionOnMap() )
                return;
            else
            {
                // Scrolling up narrows the view by the same step, so a FOV of 12 drops to 7 and is
                // clamped back to 10.
                if (GetComponent<Camera>().orthographic)
                {
                    GetComponent<Camera>().orthographicSize -= orthoZoomSpeed_scrollwheel;
                    GetComponent<Camera>().orthographicSize = Mathf.Max(GetComponent<Camera>().orthographicSize, minOrthoSize);
                    GetComponent<Camera>().orthographicSize = Mathf.Min(GetComponent<Camera>().orthographicSize, maxOrthoSize);
                }
                else
                {
                    GetComponent<Camera>().fieldOfView -= perspectiveZoomSpeed_scrollwheel;
                    GetComponent<Camera>().fieldOfView = Mathf.Clamp(GetComponent<Camera>().fieldOfView, minPerspectiveFOV, maxPerspectiveFOV);
                }
            }            
        }
    }

    private bool IsInputCollisionOnMap()
    {
        return true;
    }
}
