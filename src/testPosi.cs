/*
 * On start, shifts the first child by the negative of the combined bounds center of this object
 * and everything under it, then logs that center computed again. GetCenterPosition returns the
 * midpoint of one axis-aligned box around all colliders and renderers, inactive ones included.
 */
using UnityEngine;

public class testPosi : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Bounds are in world space, so the child's world position is what gets shifted.
        gameObject.transform.GetChild(0).transform.position -= GetCenterPosition(gameObject.transform);
        // Computed again here, after the move, rather than reusing the first value.
        Debug.Log(GetCenterPosition(gameObject.transform)); 

    }

    /// <summary>
    /// The true argument includes inactive children, so hidden parts still count toward the box.
    /// </summary>
    public static Vector3 GetCenterPosition(Transform target)
    {
        var colliders = target.GetComponentsInChildren<Collider>(true);
        var renderers = target.GetComponentsInChildren<Renderer>(true);

        // With no colliders or renderers there is no box, so the transform's own position is
        // returned.
        if (colliders.Length == 0 && renderers.Length == 0)
        {
            return target.position;
        }

        // isFirst lets the first bounds seed both corners; without it, the zero starting vectors
        // would stretch the box to the origin.
        bool isFirst = false;

        var max = Vector3.zero;
        var min = Vector3.zero;

        for (int i = 0; i < colliders.Length; i++)
        {
            var bounds = colliders[i].bounds;

            var center = bounds.center;
            // Half the size, so center ± offset gives each bounds' min and max corners.
            var offset = bounds.size / 2;

            if (!isFirst)
            {
                min.x = center.x - offset.x;
                min.y = center.y - offset.y;
                min.z = center.z - offset.z;

                max.x = center.x + offset.x;
                max.y = center.y + offset.y;
                max.z = center.z + offset.z;

                isFirst = true;
            }
            else
            {
                // Each later bounds can only widen the box, one axis at a time.
                if (min.x > center.x - offset.x)
                {
                    min.x = center.x - offset.x;
                }
                if (min.y > center.y - offset.y)
                {
                    min.y = center.y - offset.y;
                }
                if (min.z > center.z - offset.z)
                {
                    min.z = center.z - offset.z;
                }

                if (max.x < center.x + offset.x)
                {
                    max.x = center.x + offset.x;
                }
                if (max.y < center.y + offset.y)
                {
                    max.y = center.y + offset.y;
                }
                if (max.z < center.z + offset.z)
                {
                    max.z = center.z + offset.z;
                }
            }
        }

        // Renderer bounds extend the same box; isFirst carries over, so renderers seed it when
        // there are no colliders.
        for (int i = 0; i < renderers.Length; i++)
        {
            var bounds = renderers[i].bounds;

            var center = bounds.center;
            var offset = bounds.size / 2;

            if (!isFirst)
            {
                min.x = center.x - offset.x;
                min.y = center.y - offset.y;
                min.z = center.z - offset.z;

                max.x = center.x + offset.x;
                max.y = center.y + offset.y;
                max.z = center.z + offset.z;

                isFirst = true;
            }
            else
            {
                if (min.x > center.x - offset.x)
                {
                    min.x = center.x - offset.x;
                }
                if (min.y > center.y - offset.y)
                {
                    min.y = center.y - offset.y;
                }
                if (min.z > center.z - offset.z)
                {
                    min.z = center.z - offset.z;
                }

                if (max.x < center.x + offset.x)
                {
                    max.x = center.x + offset.x;
                }
                if (max.y < center.y + offset.y)
                {
                    max.y = center.y + offset.y;
                }
                if (max.z < center.z + offset.z)
                {
                    max.z = center.z + offset.z;
                }
            }
        }

        // Midpoint of the enclosing box; for example, x spanning 2..8 gives 5.
        return (max + min) / 2;
    }
}
