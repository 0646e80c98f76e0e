/*
 * When the scene object named "Toggle" turns on, rotates TargetObject 90 degrees once about
 * RotateAxis through its bounds center. It logs Cube0's center before and after the turn. state
 * remembers that the current on period has already been handled, so the rotation happens only on
 * an off-to-on change.
 */
using UnityEngine;
using UnityEngine.UI;

public class testRoll : MonoBehaviour
{
    [SerializeField]
    [Tooltip("ターゲットオブジェクト")]
    private GameObject TargetObject;
    [SerializeField]
    [Tooltip("回転軸")]
    private Vector3 RotateAxis = Vector3.up;
    [SerializeField]
    [Tooltip("速度係数")]
    private float SpeedFactor = 0.1f;
    /// <summary>
    /// -1 means the toggle was last seen off; 0 means this on period has already been rotated.
    /// </summary>
    private int state =-1;

    public GameObject Cube0;
    public GameObject Cube1;

    void Update()
    {
        // Without a target, the toggle is not read and state does not change.
        if (TargetObject == null) { return; }

        if (GameObject.Find("Toggle").GetComponent<Toggle>().isOn)
        {

            // Trace: toggle on in frames 1–3 rotates once, in frame 1; off in frame 4 resets state
            // to -1; on again in frame 5 rotates another 90, for 180 in total.
            if (state != 0)
            {
                Debug.Log("X");
                Debug.Log(GetCenterPosition(Cube0.transform));
                // RotateAround uses the world-space axis, with the target's merged bounds center
                // as the pivot.
                TargetObject.transform.RotateAround(GetCenterPosition(TargetObject.transform), RotateAxis, 90);
                Debug.Log(GetCenterPosition(Cube0.transform));
            }
            state = 0;
            return;
        }
        else
        {
            state = -1;
        }

        
    }

    /// <summary>
    /// Returns the center of one box merging all collider and renderer bounds under target,
    /// including inactive children, or target.position if there are none.
    /// </summary>
    public static Vector3 GetCenterPosition(Transform target)
    {
        //ターゲット以下の全オブジェクトのコライダーを取得
        Collider[] cols = target.GetComponentsInChildren<Collider>(true);
        //ターゲット以下の全オブジェクトのレンダラーを取得
        Renderer[] rens = target.GetComponentsInChildren<Renderer>(true);
        //ターゲット以下にコライダー、レンダラーが一つもなかった場合
        if (cols.Length == 0 && rens.Length == 0)
        {
            //中心座標はターゲットの座標
            return target.position;
        }

        //一番小さい値やオブジェクトが見つからなかった場合
        bool isFind = false;
        //一番小さな値
        Vector3 min = Vector3.zero;
        //一番大きな値
        Vector3 max = Vector3.zero;

        //コライダーを持つオブジェクトの最大値と最小値を走査
        for (int i = 0; i < cols.Length; i++)
        {
            //AABBを取得
            Bounds bounds = cols[i].bounds;
            //AABBの中央の位置
            Vector3 center = bounds.center;
            //AABBのサイズの半分の値
            Vector3 half = bounds.size / 2;

            //最小値や最大値が見つかってない場合
            if (isFind == false)
            {
                //AABBの中央から半分大きさを引けば最小値
                min.x = center.x - half.x;
                // The first box found seeds min and max directly.
                min.y = center.y - half.y;
                min.z = center.z - half.z;

                //AABBの中央から半分大きさを足せば最大値
                max.x = center.x + half.x;
                max.y = center.y + half.y;
                max.z = center.z + half.z;

                //最小値や最大値が見つかった
                isFind = true;
            }
            else
            {
                //小さいほうを選べば最小値
                if (min.x > center.x - half.x) { min.x = center.x - half.x; }
                // Later boxes only push min down and max up, e.g. y spans [-1,1] and [0,3] merge
                // to [-1,3].
                if (min.y > center.y - half.y) { min.y = center.y - half.y; }
                if (min.z > center.z - half.z) { min.z = center.z - half.z; }

                //大きいほうを選べば最大値
                if (max.x < center.x + half.x) { max.x = center.x + half.x; }
                if (max.y < center.y + half.y) { max.y = center.y + half.y; }
                if (max.z < center.z + half.z) { max.z = center.z + half.z; }
            }
        }

        //レンダラーを持つオブジェクトの最大値と最小値を走査
        for (int i = 0; i < rens.Length; i++)
        {
            //AABBを取得
            Bounds bounds = rens[i].bounds;
            //AABBの中央の位置
            Vector3 center = bounds.center;
            //AABBのサイズの半分の値
            Vector3 half = bounds.size / 2;

            //最小値や最大値が見つかってない場合
            if (isFind == false)
            {
                //AABBの中央から半分大きさを引けば最小値
                min.x = center.x - half.x;
                // isFind carries over from the collider loop, so renderer boxes widen the same
                // box.
                min.y = center.y - half.y;
                min.z = center.z - half.z;

                //AABBの中央から半分大きさを足せば最大値
                max.x = center.x + half.x;
                max.y = center.y + half.y;
                max.z = center.z + half.z;

                //最小値や最大値が見つかった
                isFind = true;
            }
            else
            {
                //小さいほうを選べば最小値
                if (min.x > center.x - half.x) { min.x = center.x - half.x; }
                if (min.y > center.y - half.y) { min.y = center.y - half.y; }
                if (min.z > center.z - half.z) { min.z = center.z - half.z; }

                //大きいほうを選べば最大値
                if (max.x < center.x + half.x) { max.x = center.x + half.x; }
                if (max.y < center.y + half.y) { max.y = center.y + half.y; }
                if (max.z < center.z + half.z) { max.z = center.z + half.z; }
            }
        }

        //中心点のベクトルは（最大値＋最小値）/2
        return (min + max) / 2;
    }


}
