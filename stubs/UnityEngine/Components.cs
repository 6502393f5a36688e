// Stand-in for the Unity engine, which no registry serves: the components that src/ and host/ use.
// Nothing is drawn: a renderer only holds what would be drawn, for host/ to print.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion rotation = Quaternion.identity;

        // A child follows its parent's position.
        public Vector3 position
        {
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    // Orthographic, on a 1280 by 720 screen with (0, 0) bottom left.
    public class Camera : Component
    {
        const float width = 1280, height = 720;
        public float orthographicSize = 5;

        public static Camera main
        {
            get { return Engine.objects.Find(o => o.tag == "MainCamera")?.GetComponent<Camera>(); }
        }

        // A screen point's z is its distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            float unit = 2 * orthographicSize / height;
            return transform.position + transform.rotation * new Vector3((point.x - width / 2) * unit, (point.y - height / 2) * unit, point.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
            return new Vector3(local.x / (2 * orthographicSize * width / height) + 0.5f, local.y / (2 * orthographicSize) + 0.5f, local.z);
        }
    }

    // A 1 by 1 box centred on its object, in x and y.
    public class Collider2D : Component
    {
        public bool enabled = true;
    }

    public static class Physics2D
    {
        // Of the enabled colliders whose box holds the point, the one created last.
        public static Collider2D OverlapPoint(Vector3 point)
        {
            for (int i = Engine.objects.Count - 1; i >= 0; i--)
            {
                Collider2D collider = Engine.objects[i].GetComponent<Collider2D>();
                if (collider != null && collider.enabled && Mathf.Abs(collider.transform.position.x - point.x) < 0.5f && Mathf.Abs(collider.transform.position.y - point.y) < 0.5f) return collider;
            }
            return null;
        }
    }

    public class Material
    {
        public Vector4 color = new Vector4(1, 1, 1, 1);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName;
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Vector4 color = new Vector4(1, 1, 1, 1);
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public float startWidth, endWidth;

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
    }

    public class Animator : Component
    {
        public readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public readonly List<string> triggers = new List<string>();

        public void SetInteger(string name, int value) { integers[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class RectTransform : Component
    {
        public Vector3 anchoredPosition;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        float fill = 1;

        // Kept within 0 to 1, as the engine keeps it.
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }
}
