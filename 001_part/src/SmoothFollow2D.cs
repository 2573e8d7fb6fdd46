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
    }
    // Caches the transform and computes the depth offset for the screen's aspect ratio.
    public virtual void Start()
    {
        thisTransform = transform;

        // Returns correct offset for certain screens resolutions
        if (offset)
        {
            // Width over height, in float division; wider screens push the camera further back: at
            // 16:9 (about 1.78) the offset is about 17.87, giving z of about 3.52.
            offsetNum = (float)Screen.width / Screen.height * 15.12f - 9.01f;
        }
    }

    // Update is called once per frame
    public virtual void Update()
    {
        // Only executes if following is enabled
        if (following)
        {
            // Smoothly moves the y position toward the target's y position plus 3
            Vector3 position = thisTransform.position;
            position.y = Mathf.SmoothDamp(position.y, target.position.y + 3, ref velocity.y, smoothTime);

            // Sets the z position from the offset; offsetNum stays 0 when offset is false, so z is
            // then -14.35.
            position.z = -14.35f + offsetNum;

            // Applies the new position
            thisTransform.position = position;
        }
    }
    /// <summary>
    /// Resumes following on the next Update; velocity is not reset.
    /// </summary>
    public virtual void enable()
    {
        following = true;
    }
    public virtual void disable()
    {
        following = false;
    }
    public virtual void Main()
    {
    }
}
