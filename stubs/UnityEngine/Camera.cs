// Stand-in for UnityEngine.Camera
using System;

namespace UnityEngine
{
    /// <summary>Holds its view values and does the projection math; renders nothing.</summary>
    public sealed class Camera : UnityEngine.Behaviour
    {
        [SerializeField] float m_Aspect;

        /// <summary>The first enabled camera whose GameObject is tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.gameObject.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }

        /// <summary>Width over height; the screen's until set.</summary>
        public float aspect { get => m_Aspect > 0f ? m_Aspect : (float)Screen.width / Screen.height; set => m_Aspect = value; }
        [field: SerializeField] public Color backgroundColor { get; set; }
        [field: SerializeField] public float depth { get; set; }
        [field: SerializeField] public float fieldOfView { get; set; } = 60f;
        [field: SerializeField] public float nearClipPlane { get; set; } = 0.3f;
        [field: SerializeField] public bool orthographic { get; set; }
        [field: SerializeField] public float orthographicSize { get; set; } = 5f;

        /// <summary>World point to viewport space: (0,0) bottom left, (1,1) top right, z the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float x = Dot(d, Axis(Vector3.right)), y = Dot(d, Axis(Vector3.up)), z = Dot(d, Axis(Vector3.forward));
            float halfHeight = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2f) * z;
            return new Vector3(x / (2f * halfHeight * aspect) + 0.5f, y / (2f * halfHeight) + 0.5f, z);
        }

        // A local direction of the camera in world space, turned by each rotation up the hierarchy.
        Vector3 Axis(Vector3 local)
        {
            for (Transform t = transform; t != null; t = t.parent)
                local = t.localRotation * local;
            return local;
        }

        static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
    }
}
