// Stand-in for the Unity engine's meshes, renderers, materials, colliders, raycasts and cameras.
// Nothing is drawn: the state is kept for the scripts and for the Player's dump.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Bounds bounds => Bounds.Around(vertices);
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public Material material = new Material();

        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.mesh;
                return mesh == null ? new Bounds(transform.position, Vector3.zero) : Bounds.World(transform, mesh.bounds.center, mesh.bounds.size);
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] positions = new Vector3[0];
        public int positionCount => positions.Length;
        public Vector3 GetPosition(int index) => positions[index];
        public void SetPositions(Vector3[] positions) => this.positions = (Vector3[])positions.Clone();
    }

    public class Shader : Object
    {
        /// <summary>
        /// Any name gives a new shader here, unlike Unity, which returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        HashSet<string> keywords = new HashSet<string>();
        Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out var c) ? c : new Color(0, 0, 0, 0);

        internal Material Clone() => new Material
        {
            name = name, color = color, shader = shader,
            keywords = new HashSet<string>(keywords), colors = new Dictionary<string, Color>(colors)
        };
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public override Bounds bounds => Bounds.World(transform, center, size);

        // Added to an object with a mesh, it fits the mesh's local bounds.
        internal override void Added()
        {
            var mesh = GetComponent<MeshFilter>()?.mesh;
            if (mesh != null) (center, size) = (mesh.bounds.center, mesh.bounds.size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public override Bounds bounds => Bounds.World(transform, center, Vector3.one * radius * 2);
    }

    /// <summary>
    /// Its bounds are a zero-size box at the object's position, unlike Unity, where a mesh
    /// collider's bounds enclose its mesh.
    /// </summary>
    public class MeshCollider : Collider { }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2;
        public int direction = 1;

        public override Bounds bounds
        {
            get
            {
                var size = Vector3.one * radius * 2;
                if (direction == 0) size.x = height;
                else if (direction == 1) size.y = height;
                else size.z = height;
                return Bounds.World(transform, center, size);
            }
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
    }

    public static class Physics
    {
        // Against the bounds of each enabled collider of the active objects, the nearest hit first.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (var c in Engine.Scene().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Collider>()))
                if (c.enabled && Hit(ray, c.bounds, out var d) && d < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
            return hitInfo.collider != null;
        }

        /// <summary>
        /// Each collider is tested as its axis-aligned world box, so spheres and capsules can be
        /// hit at their box corners. Because near starts at 0, an origin inside a box hits at
        /// distance 0. Unity instead tests the real shape and skips colliders that contain the
        /// origin.
        /// </summary>
        static bool Hit(Ray ray, Bounds b, out float near)
        {
            near = 0;
            var far = float.MaxValue;
            for (int k = 0; k < 3; k++)
            {
                float o = ray.origin[k], d = ray.direction[k], min = b.center[k] - b.size[k] / 2, max = b.center[k] + b.size[k] / 2;
                if (System.Math.Abs(d) < 1e-9f)
                {
                    if (o < min || o > max) return false;
                    continue;
                }
                float t1 = (min - o) / d, t2 = (max - o) / d;
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
                if (near > far) return false;
            }
            return true;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The screen size is fixed here, unlike Unity, which takes it from the actual display.
        /// </summary>
        public const int ScreenWidth = 1920, ScreenHeight = 1080;
        public float fieldOfView = 60;

        public static Camera main => Engine.Scene().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            var tan = Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
            var x = (pos.x / ScreenWidth * 2 - 1) * tan * ScreenWidth / ScreenHeight;
            var y = (pos.y / ScreenHeight * 2 - 1) * tan;
            return new Ray(transform.position, transform.rotation * new Vector3(x, y, 1));
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The camera and the rect's rotation, scale and pivot are ignored, and the result is
            // always true, unlike Unity, which projects the point onto the rect's plane.
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }
}
