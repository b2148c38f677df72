// Stand-in for the FirstPersonController of UnityStandardAssets: a small working replacement, driven by
// the keys and mouse movement that the host feeds for a frame.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    public class FirstPersonController : MonoBehaviour
    {
        static readonly (KeyCode key, Vector3 way)[] Walks =
        {
            (KeyCode.W, new Vector3(0f, 0f, 1f)), (KeyCode.S, new Vector3(0f, 0f, -1f)),
            (KeyCode.A, new Vector3(-1f, 0f, 0f)), (KeyCode.D, new Vector3(1f, 0f, 0f)),
        };

        /// <summary>
        /// Turns by the horizontal mouse movement, tilts the camera child by the vertical one, then walks
        /// one unit along the facing for each key pressed unless a collider stands within that unit.
        /// </summary>
        void Update()
        {
            transform.rotation = transform.rotation * Quaternion.Euler(new Vector3(0f, Input.GetAxis("Mouse X"), 0f));
            var eye = transform.Find("FirstPersonCharacter");
            if (eye) eye.localRotation = eye.localRotation * Quaternion.Euler(new Vector3(-Input.GetAxis("Mouse Y"), 0f, 0f));

            foreach (var (key, way) in Walks)
            {
                var direction = transform.TransformDirection(way);
                if (Input.GetKeyDown(key) && !Physics.Raycast(transform.position, direction, out RaycastHit _, 1f))
                    transform.position = transform.position + direction;
            }
        }
    }
}
