/*
 * On start, spawns the "Sphere" resource at one world-space corner of this object's BoxCollider.
 */
using UnityEngine;

public class testCol : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        Vector3[] A=GetBoxCollideVertices(GetComponent<BoxCollider>());
        Instantiate((GameObject)Resources.Load("Sphere"), A[5], Quaternion.identity);

    }

    // Update is called once per frame
    void Update()
    {

    }
    /// <summary>
    /// Half extents are lossyScale times size, halved, and laid along the transform's right, up and
    /// forward axes around the world center. The first four corners lie on the +forward side; the
    /// last four mirror them through the center. So index 5, Center − PPN, is the −x −y −z corner.
    /// For example, size 1 and scale 2 give a half extent of 1.
    /// </summary>
    public static Vector3[] GetBoxCollideVertices(BoxCollider Col)
    {
        Transform TCol = Col.transform;
        Vector3 LSizeHalf = TCol.lossyScale;
        LSizeHalf.x *= Col.size.x;
        LSizeHalf.y *= Col.size.y;
        LSizeHalf.z *= Col.size.z;
        LSizeHalf *= 0.5f;
        Vector3 Center = TCol.TransformPoint(Col.center);
        Vector3 XVect = TCol.right * LSizeHalf.x;
        Vector3 YVect = TCol.up * LSizeHalf.y;
        Vector3 ZVect = TCol.forward * LSizeHalf.z;
        Vector3 PPP = -XVect + YVect + ZVect;
        Vector3 PPN = XVect + YVect + ZVect;
        Vector3 PNN = XVect + -YVect + ZVect;
        Vector3 PNP = -XVect + -YVect + ZVect;
        Vector3[] Vertices = new Vector3[]
        {
    Center + PPP,Center + PPN,Center + PNN,Center + PNP,
    Center - PPP,Center - PPN,Center - PNN,Center - PNP,
        };
        return Vertices;

    }
}
