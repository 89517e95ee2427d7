// Stand-in for the Unity engine: only the members that the plugin and its host call.
namespace UnityEngine
{
    public struct Vector3(float x, float y, float z)
    {
        public float x = x, y = y, z = z;
    }

    public class Transform
    {
        public Vector3 position;
    }

    public class MonoBehaviour
    {
        public Transform transform = new Transform();
    }

    public class GameObject
    {
        public bool activeSelf = true;
        public Transform transform = new Transform();
    }

    public class Camera
    {
    }

    public static class Screen
    {
        public static int height = 1080;
    }
}
