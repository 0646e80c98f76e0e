/*
 * Orbits the camera around the loaded model with the mouse and keyboard, and recolors parts the
 * user clicks. Nothing happens until the startkey of the ObjGen object's loader is set. The first
 * such frame finds BRAINPos, and the next frame resets the camera. Right-drag changes the angles
 * theta and phai, Q and W change the radius r, and E resets the view. Every change goes through
 * UpdatePosition, which places Camerapos on a sphere and aims it at the bounds center of BRAINPos.
 * Pointviewer holds the same controls as a plain class with its own state.
 */
using UnityEngine;

public class Viewer1 : MonoBehaviour
{
    /// <summary>
    /// Radians of phai per pixel of horizontal drag; Start overwrites both speeds, so inspector
    /// values are replaced.
    /// </summary>
    public float swipeMoveSpeedX = 0.002f;
    public float swipeMoveSpeedY = 0.001f;
    /// <summary>
    /// Polar angle from the world up axis, kept within 0..π by UpdatePosition; π/2 puts the camera
    /// level with the origin.
    /// </summary>
    public float theta = 90f*Mathf.PI/180;
    public float phai;
    /// <summary>
    /// Orbit radius in world units; W lowers it only while the result stays above 0.001.
    /// </summary>
    public float r = 5f;
    public float diffR = 1f;
    private Vector3 baseMousePos;
    public GameObject Camerapos;
    /// <summary>
    /// Frames counted since startkey became true; counts 0 and 1 run the one-time setup.
    /// </summary>
    int loopcount;
    Transform target;
    private bool onoff;

    void Start()
    {
        swipeMoveSpeedX = 0.002f;
        swipeMoveSpeedY = 0.0015f;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey)
        {
            if (loopcount == 0)
            {
                target = GameObject.Find("BRAINPos").transform;
                // initialize position
            }
            // The reset runs one frame after target is assigned.
            if (loopcount == 1)
            {
                ResetPosition(target);
            }
            loopcount++;
            // The press frame records the start point, so the first drag frame measures from it
            // rather than from an old position.
            if (Input.GetMouseButtonDown(1))
            {
                baseMousePos = Input.mousePosition;
            }
            // Roll 
            if (Input.GetMouseButton(1))
            {
                // The base point moves to the current mouse position each frame, so the change is
                // measured per frame. For example, 100 pixels to the right gives phai −0.2 rad at
                // the speed 0.002.
                Vector3 mousePos = Input.mousePosition;
                Vector3 diffMousePosValue = mousePos - baseMousePos;
                float phaiDiff = (-diffMousePosValue.x) * swipeMoveSpeedX;
                float thetaDiff = diffMousePosValue.y * swipeMoveSpeedY;
                theta = theta + thetaDiff;
                phai = phai + phaiDiff;
                UpdatePosition(target);
                baseMousePos = mousePos;
            }
            // Zoom
            if (Input.GetKeyDown(KeyCode.Q))
            {
                r = r + diffR;
                UpdatePosition(target);
            }
            else if (Input.GetKeyDown(KeyCode.W))
            {
                // With r = 1 and diffR = 1, the result 0 fails the check and r stays 1; the camera
                // is still repositioned.
                if (r - diffR > 0.001)
                {
                    r = r - diffR;
                }

                UpdatePosition(target);
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                ResetPosition(target);
            }
            // Runs every frame but acts only on a left-click press.
            Pointeredobj();
        }

    }
    /// <summary>
    /// Casts a ray from the main camera through the mouse on a left press. A hit on a collider
    /// tagged Player, as the loader sets on its part children, logs the part's name, gives its
    /// renderer a random color and returns the hit transform. Any other case returns BRAINPos.
    /// Reading .material gives that renderer its own material instance, so other parts keep their
    /// color.
    /// </summary>
    public Transform Pointeredobj()
    {
        RaycastHit hit;

        if (Input.GetMouseButtonDown(0))
        {
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
            {
                if (hit.collider.CompareTag ("Player"))
                {
                    Debug.Log(hit.collider.transform.parent.name);
                    hit.collider.GetComponent<MeshRenderer>().material.color = new Color(Random.value, Random.value, Random.value);
                    return hit.collider.transform;

                }
            }
        }
        return GameObject.Find("BRAINPos").transform;
    }
    /// <summary>
    /// Same orbit controls as the outer class, with separate state. Its constructor finds the
    /// camera by the MainCamera tag and BRAINPos by name, so both must exist when it is created.
    /// ButtonOperation must be called each frame for input to register.
    /// </summary>
    private class Pointviewer
    {
        public float swipeMoveSpeedX = 0.002f;
        public float swipeMoveSpeedY = 0.001f;
        public float theta = 90f * Mathf.PI / 180;
        public float phai;
        public float r = 5f;
        public float diffR = 1f;
        private Vector3 baseMousePos;
        Transform target;
        public GameObject Camerapos;
        public Pointviewer()
        {
            Camerapos = GameObject.FindGameObjectWithTag("MainCamera");
            target = GameObject.Find("BRAINPos").transform;
        }
        public void ButtonOperation()
        {
            if (Input.GetMouseButtonDown(1))
            {
                iniMousePos();
            }
            // Roll 
            if (Input.GetMouseButton(1))
            {
                UpdateRollPosition(target);
            }
            // Zoom
            if (Input.GetKeyDown(KeyCode.Q))
            {
                UpdateZoomPosition(target, "zmout");
            }
            else if (Input.GetKeyDown(KeyCode.W))
            {
                UpdateZoomPosition(target, "zmin");
            }
            if (Input.GetKeyDown(KeyCode.E))
            {
                ResetPosition(target);
            }
        }
        public void iniMousePos()
        {
            baseMousePos = Input.mousePosition;
        }
        /// <summary>
        /// The zoom string selects the direction: "zmout" grows r, "zmin" shrinks it, and any other
        /// value does nothing. The camera is placed relative to the target found in the
        /// constructor.
        /// </summary>
        public void UpdateZoomPosition(Transform target, string zoom)
        {
            if (zoom == "zmout")
            {
                r = r + diffR;
                UpdatePosition(this.target);
            }
            if (zoom == "zmin")
            {
                if (r - diffR > 0.001)
                {
                    r = r - diffR;
                }

                UpdatePosition(this.target);
            }
        }
        public void UpdateRollPosition(Transform target)
        {
            Vector3 mousePos = Input.mousePosition;
            Vector3 diffMousePosValue = mousePos - baseMousePos;
            float phaiDiff = (-diffMousePosValue.x) * swipeMoveSpeedX;
            float thetaDiff = diffMousePosValue.y * swipeMoveSpeedY;
            theta = theta + thetaDiff;
            phai = phai + phaiDiff;
            UpdatePosition(target);
            baseMousePos = mousePos;
        }
        /// <summary>
        /// Same placement as the outer UpdatePosition, aiming through Viewer1.GetCenterPosition.
        /// </summary>
        public void UpdatePosition(Transform target)
        {
            if (theta < 0f)
            {
                theta = 0f;
            }
            if (theta > Mathf.PI)
            {
                theta = Mathf.PI;
            }
            float x = r * Mathf.Sin(theta) * Mathf.Cos(phai);
            float z = r * Mathf.Cos(theta);
            float y = r * Mathf.Sin(theta) * Mathf.Sin(phai);
            Camerapos.transform.position = new Vector3(x, z, y);
            Camerapos.transform.LookAt(Viewer1.GetCenterPosition(target));
        }
        public void ResetPosition(Transform target)
        {
            theta = 90f * Mathf.PI / 180;
            phai = 0f;
            r = 5f;
            UpdatePosition(target);
        }
    }
    /// <summary>
    /// Clamps theta into 0..π, then converts (r, theta, phai) to a point whose Unity y is
    /// r·cos(theta), so theta is measured from the up axis. For example, r 5, theta π/2 and phai 0
    /// give (5, 0, 0). The orbit is around the world origin, while LookAt aims at the bounds center
    /// of target.
    /// </summary>
    public void UpdatePosition(Transform target)
    {
        if (theta < 0f)
        {
            theta = 0f;
        }
        if (theta > Mathf.PI)
        {
            theta = Mathf.PI;
        }
        float x = r * Mathf.Sin(theta) * Mathf.Cos(phai);
        float z = r * Mathf.Cos(theta);
        float y = r * Mathf.Sin(theta) * Mathf.Sin(phai);
        Camerapos.transform.position = new Vector3(x, z, y);
        Camerapos.transform.LookAt(GetCenterPosition(target));
    }
    /// <summary>
    /// Restores the starting view: radius 5, level with the origin, on the +x side.
    /// </summary>
    public void ResetPosition(Transform target)
    {
        theta = 90f * Mathf.PI / 180;
        phai = 0f;
        r = 5f;
        UpdatePosition(target);
    }
    /// <summary>
    /// Gives the bounds center of everything under target: min and max are seeded by the first
    /// bounds, widened by the rest, and their midpoint is returned. If nothing has bounds,
    /// target.position is returned.
    /// </summary>
    public static Vector3 GetCenterPosition(Transform target)
    {
        var colliders = target.GetComponentsInChildren<Collider>(true);
        var renderers = target.GetComponentsInChildren<Renderer>(true);

        if (colliders.Length == 0 && renderers.Length == 0)
        {
            return target.position;
        }

        bool isFirst = false;

        var max = Vector3.zero;
        var min = Vector3.zero;

        for (int i = 0; i < colliders.Length; i++)
        {
            var bounds = colliders[i].bounds;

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

        // Midpoint on each axis; for example, x spanning −1..3 gives 1.
        return (max + min) / 2;
    }
}
