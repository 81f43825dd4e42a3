using System;
using UnityEngine;

namespace UnityStandardAssets.Utility
{
    /// <summary>
    /// Camera follow that damps yaw and height separately but keeps a fixed horizontal distance
    /// behind the target.
    /// </summary>
    public class SmoothFollow : MonoBehaviour
    {
        // The target we are following
        [SerializeField]
        public Transform target;

        [SerializeField]
        private float rotationDamping;

        [SerializeField]
        private float heightDamping;
        [SerializeField]
        private float distance = 10.0f;

        // the height we want the camera to be above the target
        [SerializeField]
        private float height = 5.0f;


        private void Start()
        {
        }


        private void LateUpdate()
        {
            // Early out if we don't have a target
            if (!target)
                return;

            var wantedRotationAngle = target.eulerAngles.y;
            // Target height plus offset, e.g. target y 2 and height 5 gives a wanted height of 7.
            var wantedHeight = target.position.y + height;

            var currentRotationAngle = transform.eulerAngles.y;
            var currentHeight = transform.position.y;

            // Damp the rotation around the y-axis
            currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping*Time.deltaTime);

            // Damp the height
            currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping*Time.deltaTime);

            // Convert the angle into a rotation
            var currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);

            // Set the position of the camera on the x-z plane to:
            // distance meters behind the target
            transform.position = target.position;
            // Only yaw is used, so target pitch and roll never tilt the follow offset.
            transform.position -= currentRotation*Vector3.forward*distance;

            // Set the height of the camera
            transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);

            // Always look at the target
            transform.LookAt (target);
        }
    }
}
