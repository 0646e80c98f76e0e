/*
 * Orbits the main camera around the center of a target object. Once startkey is true, Viewer
 * builds a ViewerPoint on the first frame and resets the view on frames 0 and 1. After that it
 * feeds input to the ViewerPoint and re-places the camera every frame. The camera position comes
 * from the spherical values theta, phai and r, measured around the center that GetCenterPosition
 * derives from the target's bounds. When the public target field changes, the view is retargeted
 * and reset, and the ThisTarget label is updated.
 */
using UnityEngine;
using UnityEngine.UI;

public class Viewer : MonoBehaviour
{
    /// <summary>
    /// Camera state in spherical form: theta is the angle from the +y axis, kept within 0..π; phai
    /// is the angle around y; r is the distance from the target center.
    /// </summary>
    private class ViewerPoint
    {
        /// <summary>
        /// Converts pixels of drag into radians, e.g. a 100 px horizontal drag changes phai by 0.2.
        /// </summary>
        public float swipeMoveSpeedX = 0.002f;  // X軸方向のスワイプ移動のスピード
        public float swipeMoveSpeedY = 0.001f;  // Y軸方向のスワイプ移動のスピード
        public float theta = Mathf.PI / 2;                            //z平面からの角度 初期?
        public float phai;                              //x-y平面?;
        public float r = 5;                                       //原点からの距離
        public float diffR = 1.0f;                           //拡大縮小時?R変化量?

        /// <summary>
        /// Last mouse position. It is set when the right button goes down and moved forward each
        /// drag frame, so each step uses only the movement since the previous frame.
        /// </summary>
        private Vector3 baseMousePos;

        //対象オブジェクト(脳?体)
        Transform target;

        //カメラ??置
        public GameObject Camerapos;


        /// <summary>
        /// Needs the MainCamera-tagged object, BRAINPos and the ThisTarget label to exist when
        /// constructed.
        /// </summary>
        public ViewerPoint()
        {

            Camerapos = GameObject.FindGameObjectWithTag("MainCamera");
            target = GameObject.Find("BRAINPos").transform;
            GameObject.Find("ThisTarget").GetComponent<Text>().text = target.name;
        }



        /// <summary>
        /// Called once per frame: right-drag rotates, Q/W and the wheel zoom, and a middle click
        /// returns to BRAINPos.
        /// </summary>
        public void ButtonOperation()
        {
            //マウス右?を押した時
            if (Input.GetMouseButtonDown(1))
            {
                // Re-seeding on press keeps the first drag frame from jumping by movement made
                // while the button was up.
                iniMousePos();
            }

            ////カメラの回転(マウスのドラッグ操作)
            if (Input.GetMouseButton(1))
            {
                UpdateRollPosition();
            }

            //カメラのズーム
            if (Input.GetKeyDown(KeyCode.Q))
            {
                UpdateZoomPosition("zmout");
            }
            else if (Input.GetKeyDown(KeyCode.W))
            {
                UpdateZoomPosition("zmin");
            }
            // The wheel is ignored while the ScrollView's mouseOver reports hover, so scrolling
            // that list does not zoom.
            if (!GameObject.FindGameObjectWithTag("ScrollView").GetComponent<mouseOver>().hover)
            {
                var wheelScroll = Input.GetAxis("Mouse ScrollWheel");
                if (wheelScroll > 0)
                {
                    UpdateZoomPosition("zmin");
                }
                if (wheelScroll < 0)
                {
                    UpdateZoomPosition("zmout");
                }
            }

            //??計??の?整
            if (Input.GetMouseButtonDown(2))
            {
                // A previous target other than BRAINPos gets its material color set back to white
                // before the switch.
                if(target != GameObject.Find("BRAINPos").transform)
                {
                    target.GetComponent<MeshRenderer>().material.color = Color.white;

                }
                target = GameObject.Find("BRAINPos").transform;
                GameObject.Find("ThisTarget").GetComponent<Text>().text = target.name;
                ResetPosition();
            }
        }



        // マウスの位置を取得
        public void iniMousePos()
        {
            baseMousePos = Input.mousePosition;
        }


        /// <summary>
        /// カメラ??置アップデート?
        /// カメラだけズーム
        /// </summary>
        public void UpdateZoomPosition(string zoom)
        {
            // Strings other than "zmout" and "zmin" change nothing.
            if (zoom == "zmout")
            {
                //ズームアウト
                r += diffR;
                UpdatePosition();
            }
            if (zoom == "zmin")
            {
                //ズー?イン
                if (r - diffR > 0.001)
                {
                    r -= diffR;
                }
                UpdatePosition();
            }
        }

        /// <summary>
        /// カメラ??置アップデート
        /// カメラの回転
        /// </summary>
        public void UpdateRollPosition()
        {
            // 1フレーム前から移動したマウスの位置?を算出
            Vector3 nowMousePos = Input.mousePosition;
            // Movement since the last recorded position, in screen pixels.
            Vector3 diffPos = nowMousePos - baseMousePos;

            // マウスの矢印キ?による回?
            float inputH = -diffPos.x * swipeMoveSpeedX;
            // Dragging right lowers phai because of the minus sign; dragging up raises theta, e.g.
            // 50 px up adds 0.05.
            float inputV = diffPos.y * swipeMoveSpeedY;

            theta += inputV;
            phai += inputH;
            UpdatePosition();

            // 1フレーム前のマウス位置記録
            baseMousePos = nowMousePos;
        }

        /// <summary>
        /// カメラ??置初期?
        /// </summary>
        public void ResetPosition()
        {
            theta = Mathf.PI / 2;
            phai = 0;
            r = 5;
            UpdatePosition();
        }

        /// <summary>
        /// カメラ?置?新
        /// </summary>
        public void UpdatePosition()
        {
            // The clamp keeps the camera from passing over the poles; at theta = 0 it sits
            // straight above the center along +y.
            if (theta < 0) { theta = 0; }
            if (theta > Mathf.PI) { theta = Mathf.PI; }

            // Example: theta = π/2, phai = 0, r = 5 gives offset (5,0,0), so after a reset the
            // camera sits 5 units along +x, level with the center.
            float x2 = r * Mathf.Sin(theta) * Mathf.Cos(phai);
            float y2 = r * Mathf.Cos(theta);
            float z2 = r * Mathf.Sin(theta) * Mathf.Sin(phai);
            Vector3 oo = new Vector3(x2, y2, z2);//球体座標から直交座標系?変換?
            // The center is recomputed on every call, so a moving or resized target stays framed.
            oo = oo + GetCenterPosition(target);
            Camerapos.transform.position = oo;
            Camerapos.transform.LookAt(GetCenterPosition(target));
        }



        /// <summary>
        /// Write-only; the camera does not move until UpdatePosition runs.
        /// </summary>
        public GameObject GetSetTarget
        {
            set
            {
                /// 注視点を設定
                this.target = value.transform;
            }
        }
    }

    /// <summary>
    /// Frames since startkey turned true.
    /// </summary>
    int loopcount = 0;

    ViewerPoint pointviewer;
    /// <summary>
    /// Other code may assign this; Update detects a change by comparing it with reftarget.
    /// </summary>
    public GameObject target = default(GameObject); // 注視点のオブジェクト

    //一個前に押されていたオブジェクト情報
    public GameObject reftarget = default(GameObject);

    //初めの対象
    public GameObject initarget = default(GameObject);

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        if (GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey)
        {
            // The reset runs on both frame 0 and frame 1.
            if (loopcount == 0)
            {
                pointviewer = new ViewerPoint();

                target = GameObject.Find("BRAINPos");
                reftarget = target;
                initarget = target;

                //?在主要脳?体に向く
                pointviewer.ResetPosition();
            }
            else if (loopcount == 1)
            {
                //?在主要脳?体に向く
                pointviewer.ResetPosition();
            }


            loopcount += 1;

            // Input is applied first; UpdatePosition then runs every frame, even without input.
            pointviewer.ButtonOperation();

            //?新
            pointviewer.UpdatePosition();


            //注視点が頻繁に?わるので為変数に格納
            if (reftarget != target)
            {

                //選択対象を主画面の注視点に
                pointviewer.GetSetTarget = target;
                pointviewer.ResetPosition();
                // The initial target is exempt from the white color reset.
                if (reftarget != initarget)
                {
                    reftarget.GetComponent<MeshRenderer>().material.color = Color.white;
                }
                // Shows the target's parent name after its first underscore, so a new target must
                // have a parent.
                GameObject.Find("ThisTarget").GetComponent<Text>().text = target.transform.parent.name.Substring(target.transform.parent.name.IndexOf("_") + 1);
            }
            // Updating reftarget after the check means each change is handled in only one frame.
            reftarget = target;

        }



    }


    // 中心位置算出
    // ターゲットに含まれているColliderやRendererを参照して中心を算出。
    public static Vector3 GetCenterPosition(Transform target)
    {
        // ターゲット以下の全オブジェクトのコライダーを取得
        var cols = target.GetComponentsInChildren<Collider>(true);
        // ターゲット以下の全オブジェクトのレンダラーを取得
        var rens = target.GetComponentsInChildren<Renderer>(true);
        // ターゲット以下にコライダー、レンダラーが一つもなかった場合
        if (cols.Length == 0 && rens.Length == 0)
        {
            // 中心座標はターゲットの座標
            return target.position;
        }

        // 一番小さい値やオブジェクトが見つからなかった場合
        bool isFind = false;
        // 一番小さな値
        Vector3 min = Vector3.zero;
        // 一番大きな値
        Vector3 max = Vector3.zero;

        // コライダーを持つオブジェクトの最大値と最小値を走査
        for (int i = 0; i < cols.Length; i++)
        {
            // AABBを取得
            Bounds bounds = cols[i].bounds;
            // AABBの中央の位置
            Vector3 center = bounds.center;
            // AABBのサイズの半分の値
            Vector3 half = bounds.size / 2;

            // 最小値や最大値が見つかってない場合
            if (isFind == false)
            {
                // AABBの中央から半分大きさを引けば最小値
                min.x = center.x - half.x;
                // Colliders and renderers, including inactive children, are merged into one box:
                // the first box seeds min and max, and later boxes only widen them.
                min.y = center.y - half.y;
                min.z = center.z - half.z;

                // AABBの中央から半分大きさを足せば最大値
                max.x = center.x + half.x;
                max.y = center.y + half.y;
                max.z = center.z + half.z;

                // 最小値や最大値が見つかった
                isFind = true;
            }
            else
            {
                // 小さいほうを選べば最小値
                if (min.x > center.x - half.x) { min.x = center.x - half.x; }
                // Example: x spans [0,2] and [1,4] merge to [0,4], giving center x 2.
                if (min.y > center.y - half.y) { min.y = center.y - half.y; }
                if (min.z > center.z - half.z) { min.z = center.z - half.z; }

                // 大きいほうを選べば最大値
                if (max.x < center.x + half.x) { max.x = center.x + half.x; }
                if (max.y < center.y + half.y) { max.y = center.y + half.y; }
                if (max.z < center.z + half.z) { max.z = center.z + half.z; }
            }
        }

        // レンダラーを持つオブジェクトの最大値と最小値を走査
        for (int i = 0; i < rens.Length; i++)
        {
            // AABBを取得
            Bounds bounds = rens[i].bounds;
            // AABBの中央の位置
            Vector3 center = bounds.center;
            // AABBのサイズの半分の値
            Vector3 half = bounds.size / 2;

            // 最小値や最大値が見つかってない場合
            if (isFind == false)
            {
                // AABBの中央から半分大きさを引けば最小値
                min.x = center.x - half.x;
                // isFind carries over from the collider loop, so renderer boxes extend the
                // collider box rather than replacing it.
                min.y = center.y - half.y;
                min.z = center.z - half.z;

                // AABBの中央から半分大きさを足せば最大値
                max.x = center.x + half.x;
                max.y = center.y + half.y;
                max.z = center.z + half.z;

                // 最小値や最大値が見つかった
                isFind = true;
            }
            else
            {
                // 小さいほうを選べば最小値
                if (min.x > center.x - half.x) { min.x = center.x - half.x; }
                if (min.y > center.y - half.y) { min.y = center.y - half.y; }
                if (min.z > center.z - half.z) { min.z = center.z - half.z; }

                // 大きいほうを選べば最大値
                if (max.x < center.x + half.x) { max.x = center.x + half.x; }
                if (max.y < center.y + half.y) { max.y = center.y + half.y; }
                if (max.z < center.z + half.z) { max.z = center.z + half.z; }
            }
        }

        // 中心点のベクトルは（最大値＋最小値）/２
        return (min + max) / 2;
    }
}
