// Stand-in for RigidbodyFirstPersonController from Unity's Standard Assets: only the look
// sensitivity that the scripts set; it moves nothing.
using UnityEngine;

public class RigidbodyFirstPersonController : MonoBehaviour
{
    public MouseLook mouseLook = new MouseLook();

    public class MouseLook
    {
        public float XSensitivity = 2f;
        public float YSensitivity = 2f;
    }
}
