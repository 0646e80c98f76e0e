/*
 * Gives every enabled sphere, box or capsule collider under this object a translucent green mesh
 * overlay, so collider shapes can be seen at runtime. Awake collects the colliders once and
 * creates a matching built-in primitive for each. It strips the primitive's own collider, parents
 * the primitive to the collider's transform and records the pair in dict. Update then walks dict
 * every frame and calls the matching UpdatePrimitive overload, so later changes to center, radius,
 * size, height or direction show in the overlay.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColliderVisualizer : MonoBehaviour
{
    /// <summary>
    /// Maps each visualized collider to its overlay object; it is filled only in Awake, so
    /// colliders added later get no overlay.
    /// </summary>
    Dictionary<Collider, GameObject> dict = new Dictionary<Collider, GameObject>();

    GameObject CreatePrimitive(PrimitiveType type)
    {
        var obj = GameObject.CreatePrimitive(type);
        // Removes the primitive's own collider so the overlay adds no physics shape of its own.
        Destroy(obj.GetComponent<Collider>());
        return obj;
    }

    void UpdatePrimitive(GameObject primitive, SphereCollider collider)
    {
        primitive.transform.localPosition = collider.center;
        // The built-in sphere mesh has diameter 1, so a radius of 0.5 gives a scale of 1.
        primitive.transform.localScale = Vector3.one * collider.radius * 2;
    }

    void UpdatePrimitive(GameObject primitive, BoxCollider collider)
    {
        primitive.transform.localPosition = collider.center;
        primitive.transform.localScale = collider.size;
    }

    void UpdatePrimitive(GameObject primitive, CapsuleCollider capsuleCollider)
    {
        primitive.transform.localPosition = capsuleCollider.center;
        // Direction 0 is the X axis: a 90-degree turn about Z lays the capsule mesh, which is
        // built along Y, onto X. Direction 2 (Z) turns 90 degrees about X instead, and direction 1
        // keeps the mesh's own axis.
        if (capsuleCollider.direction == 0)
        {
            primitive.transform.localRotation = Quaternion.Euler(0, 0, 90);
        }

        if (capsuleCollider.direction == 2)
        {
            primitive.transform.localRotation = Quaternion.Euler(90, 0, 0);
        }

        var scale = Vector3.one;
        var xz = capsuleCollider.radius;
        var scaleX = scale.x * xz * 2;
        // The built-in capsule is 2 units tall and 1 wide, so height 4 gives a Y scale of 2 and
        // radius 0.5 gives X and Z scales of 1.
        var scaleY = scale.y * capsuleCollider.height * 0.5f;
        var scaleZ = scale.z * xz * 2;
        primitive.transform.localScale = new Vector3(scaleX, scaleY, scaleZ);
    }

    void Awake()
    {
        // Collected before any primitive is created, so the new overlay children are never visited
        // by this loop.
        var cols = GetComponentsInChildren<Collider>();
        foreach (var col in cols)
        {
            if (col.enabled == false || col is not (SphereCollider or BoxCollider or CapsuleCollider))
            {
                continue;
            }

            GameObject obj = null;
            if (col is SphereCollider)
            {
                obj = CreatePrimitive(PrimitiveType.Sphere);
                obj.transform.SetParent(col.transform, false);
                UpdatePrimitive(obj, col as SphereCollider);
            }
            else if (col is BoxCollider)
            {
                obj = CreatePrimitive(PrimitiveType.Cube);
                obj.transform.SetParent(col.transform, false);
                UpdatePrimitive(obj, col as BoxCollider);
            }
            else
            {
                obj = CreatePrimitive(PrimitiveType.Capsule);
                obj.transform.SetParent(col.transform, false);
                UpdatePrimitive(obj, col as CapsuleCollider);
            }

            // Sprites/Default blends by alpha, so the 0.3 alpha set below renders see-through.
            obj.GetComponent<Renderer>().material.shader = Shader.Find("Sprites/Default");
            obj.GetComponent<MeshRenderer>().material.color = new Color(0.3f, 0.8f, 0.3f, 0.3f);
            dict.Add(col, obj);
        }
    }

    void Update()
    {
        foreach (var kv in dict)
        {
            var col = kv.Key;
            var obj = kv.Value;
            if (col is SphereCollider)
            {
                UpdatePrimitive(obj, col as SphereCollider);
            }
            else if (col is BoxCollider)
            {
                UpdatePrimitive(obj, col as BoxCollider);
            }
            else
            {
                UpdatePrimitive(obj, col as CapsuleCollider);
            }
        }
    }
}
