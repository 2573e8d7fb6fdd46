using System;
using UnityEngine;

[Serializable]
public partial class SmoothFollow2D : MonoBehaviour
{
    public Transform target;
    public float smoothTime;
    public bool offset;
    private bool following;
    private Transform thisTransform;
    private float offsetNum;
    private Vector2 velocity;

    // Sets the default smoothing time and enables following.
    public SmoothFollow2D()
    {
        smoothTime = 0.3f;
        following = true;
        return;
    }
    // Caches the transform and computes the depth offset for the screen's aspect ratio.
    public virtual void Start()
    {
        thisTransform = transform;

        // Returns correct offset for certain screens resolutions
        if (offset)
        {
            // Adding 0f forces float division; integer width/height would truncate, e.g. 1920/1080
            // would give 1 instead of about 1.78.
            float _widthHeight = (Screen.width + 0f)/ (Screen.height + 0f);
            // Wider screens push the camera further back: at 16:9 (about 1.78) the offset is about
            // 17.87, giving z of about 3.52.
            offsetNum = _widthHeight * 15.12f - 9.01f;
        }
        return;
    }

    // Update is called once per frame
    public virtual void Update()
    {
        bool _bool1 =  true;

        // Only executes if following is enabled
        if (following == _bool1)
        {
            // Stores the y position of target
            float _y = target.position.y;

            // Smoothly moves the y position toward the target's y position plus 3
            float _y1 =  Mathf.SmoothDamp(thisTransform.position.y, _y + 3, ref velocity.y, smoothTime);

            // Sets current transform.
            Vector3 _currentTransform = thisTransform.position;

            float _y2;
            Vector3 _transformPosition1;

            // Assigns the z-Position
            float zPostion;

            // Assigns the target transform
            Vector3 targetPosition;

            // Only y changes here; x and z keep the camera's current values until z is overwritten
            // below.
            _y2 = _currentTransform.y = _y1;

            // Applies the new y position
            _transformPosition1 = thisTransform.position = _currentTransform;
            // offsetNum stays 0 when offset is false, so z is then -14.35.
            zPostion = -14.35f + offsetNum;

            // Sets the z position from the offset
            targetPosition = thisTransform.position;
            targetPosition.z = zPostion;

            // Applies the new z position
            thisTransform.position = targetPosition;
        }
        return;
    }
    /// <summary>
    /// Resumes following on the next Update; velocity is not reset.
    /// </summary>
    public virtual void enable()
    {
        following = true;
        return;
    }
    public virtual void disable()
    {
        following = false;
        return;
    }
    public virtual void Main()
    {
        return;
    }
}
