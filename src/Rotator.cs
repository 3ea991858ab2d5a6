/*
 * Swings an object around its starting rotation: each frame the angles are set to the start plus
 * axis times a sine of time, within plus or minus range.
 */
using UnityEngine;

namespace Game
{
    public class Rotator : MonoBehaviour
    {
        [SerializeField] private float range;
        [SerializeField] private float speed;
        [SerializeField] private Vector3 axis;
        [SerializeField] private Vector3 startAxis;
        
        void Start()
        {
           // Overwrites any startAxis set in the inspector with the rotation at start.
           startAxis = transform.eulerAngles;
        }

        void Update()
        {
            transform.eulerAngles = startAxis + (axis * (Mathf.Sin(Time.time * speed) * range));
        }
    }
}
