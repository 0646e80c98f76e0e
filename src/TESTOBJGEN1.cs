/*
 * Downloads OBJ models from a newline-separated list of URLs, loads a second set of prefabs from a
 * Resources folder, and lays out both sets as exploded views. startD counts the expected URLs,
 * instantiates the Resources prefabs through ReadFiles, and then loads each URL in turn. OnLoad
 * collects each model into Objs, and OnError lowers the expected count. Update waits until Objs
 * holds the expected number and builds one Objconfig per set on that frame. From then on it
 * spreads every part away from its group center by the value of the scene's Slider.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TriLibCore;
using UnityEngine.Networking;
using System.Linq;

public class TESTOBJGEN1 : MonoBehaviour
{
    /// <summary>
    /// Number of models still expected; Update compares it with Objs.Count to decide when every
    /// download has either finished or failed.
    /// </summary>
    public int count_objects;
    /// <summary>
    /// Set to true once the expected and loaded counts match; nothing here sets it back, so layout
    /// runs on every later frame.
    /// </summary>
    public bool startkey;
    public List <GameObject> Objs = new List<GameObject>();
    public List<GameObject> AtlasObjs = new List<GameObject>();
    public Text text;
    /// <summary>
    /// Frames since startkey became true; the value 0 marks the single frame that builds the
    /// Objconfig layouts.
    /// </summary>
    private int loopcount;
    Objconfig objctset;
    Objconfig atlasobjset;
    /// <summary>
    /// Counter shown in text after each model's materials load; the loop in startD declares its own
    /// i and leaves this one alone.
    /// </summary>
    private int i;
    IEnumerator Start()
    {
        yield return startD();
    }
    /// <summary>
    /// Each download is awaited before the next starts, so models arrive in list order. For
    /// "u1\nu2\n", Split yields three pieces with an empty last one, so count_objects becomes 2 and
    /// the loop loads two models, skipping the empty piece.
    /// </summary>
    public IEnumerator startD()
    {
        string URLS = inputI.getA();
        count_objects = URLS.Split('\n').Length-1;
        // Runs synchronously before the first yield, so AtlasObjs is filled before Update can
        // build its layout.
        ReadFiles();
        for(int i=0;i<URLS.Split('\n').Length;i++)
        {
            if(URLS.Split('\n')[i]!="")
            {
                var options = AssetLoader.CreateDefaultLoaderOptions(); 
                var webRequest = AssetDownloader.CreateWebRequest(URLS.Split('\n')[i]);
                // OnLoad adds the model to Objs, OnMaterialsLoad shows it, and OnError shrinks
                // count_objects.
                yield return AssetDownloader.LoadModelFromUri(webRequest, OnLoad, OnMaterialsLoad, OnProgress, OnError, null, options, null, "obj"); 
            }
        }  
    }
    /// <summary>
    /// Instantiates every prefab found under the atlas Resources folder at the origin and records
    /// it in AtlasObjs. Each name is cut after its last '/' and '\\' and at its first '.', so a
    /// name "part.obj" loads target + "/part" and the instance is named "part".
    /// </summary>
    void ReadFiles()
    {
        string target = "BrainAtlas/HarvardOxford-cortl-maxprob-thr0-1mm";
        string[] files = Resources.LoadAll(target, typeof(GameObject)).Select(o => o.name).ToArray();
        foreach (var i in files)
        {
            string obj_load = "";
            obj_load += target;
            string[] NAMES = i.Split('/');
            string NAME = NAMES[NAMES.Length - 1].Split('\\')[NAMES[NAMES.Length - 1].Split('\\').Length - 1];
            obj_load= obj_load+ "/"+NAME;
            obj_load = obj_load.Split('.')[0];
            Debug.Log(obj_load);
            // Resources.Load takes the path without an extension, which is why the suffix was
            // stripped above.
            GameObject Obj = Instantiate((GameObject)Resources.Load(obj_load), new Vector3(0, 0, 0), Quaternion.identity);
            Obj.name= NAME.Split('.')[0];
            AtlasObjs.Add(Obj);
        }
    }
    // Update is called once per frame
    void Update()
    {
        // OnError decrements count_objects, so a failed download still lets this equality be
        // reached.
        if(count_objects==Objs.Count)
        {
            startkey = true;
        }
        if (startkey)
        {
            // Layouts are built only on the first layout frame; they look up the parents named
            // "BRAIN" and "AtlasBRAIN", which must exist in the scene.
            if (loopcount  == 0)
            {
                Debug.Log("suc");
                objctset = new Objconfig(Objs, "BRAIN");
                atlasobjset = new Objconfig(AtlasObjs, "AtlasBRAIN");

            }
            // Position configration
            atlasobjset.update_position();
            // Called on every frame afterward, so slider changes take effect at once.
            objctset.update_position();
            loopcount++;
        }
   
    }
    /// <summary>
    /// Holds one group of parts together with each part's offset from the group's bounds center,
    /// and moves the parts along those offsets.
    /// </summary>
    private class Objconfig
    {
        /// <summary>
        /// Pairs a part with its bounds center minus the group center, the direction along which it
        /// is spread.
        /// </summary>
        public struct ObjInfo
        {
            public GameObject obj;
            public Vector3 pos;
        };
        /// <summary>
        /// Spread factor applied to each offset; it starts equal to ini_scale.
        /// </summary>
        float distance;
        float ini_scale = 0.01f;
        public string parent;
        public ObjInfo[] Objs;
        Vector3 Center;
        /// <summary>
        /// Requires a scene object named parent and a first child under each part. The group center
        /// is computed only after every part is reparented, so it covers the whole group, and
        /// offsets are then taken relative to it. The BoxCollider on each first child, tagged
        /// Player, is what Viewer1's click raycast hits.
        /// </summary>
        public Objconfig(List<GameObject> Objs, string parent)
        {
            distance = ini_scale;
            this.parent = parent;
            this.Objs = new ObjInfo[Objs.Count];
            for (int i = 0; i < Objs.Count; i++)
            {
                this.Objs[i].obj = Objs[i];
                this.Objs[i].obj.transform.parent = GameObject.Find(parent).transform;
                this.Objs[i].obj.transform.GetChild(0).gameObject.tag = "Player";
                this.Objs[i].pos = GetCenterPosition(Objs[i].transform) - Center;
            }
            Center = GetCenterPosition(GameObject.Find(parent).transform);
            for (int i = 0; i < Objs.Count; i++)
            {
                this.Objs[i].pos = GetCenterPosition(Objs[i].transform) - Center;
                this.Objs[i].obj.transform.GetChild(0).gameObject.AddComponent<BoxCollider>();
            }
            setPosition();
        }
        /// <summary>
        /// Moves each part's first child to minus the part's world bounds center, scales the part
        /// to ini_scale, and places it at ini_scale times its offset. For example, an offset of
        /// (10,0,0) puts the part at (0.1,0,0). The whole group is then moved under BRAINPos.
        /// </summary>
        public void setPosition()
        {
            foreach (ObjInfo t in Objs)
            {
                t.obj.SetActive(true);
                t.obj.transform.GetChild(0).transform.position = -(t.pos + Center);
                t.obj.transform.localScale = new Vector3(ini_scale, ini_scale, ini_scale);
                t.obj.transform.position = ini_scale * t.pos;
            }
            GameObject.Find(parent).transform.parent = GameObject.Find("BRAINPos").transform;
        }
        /// <summary>
        /// distance = slider·0.1 + 0.01. A slider value of 0 reproduces the setPosition layout; a
        /// value of 1 gives 0.11, so parts sit 11 times farther from the center while keeping their
        /// 0.01 scale.
        /// </summary>
        public void update_position()
        {
            distance = GameObject.Find("Slider").GetComponent<Slider>().value*0.1f+ini_scale;
            foreach (ObjInfo t in Objs)
            {
                t.obj.transform.position = distance * (t.pos);
            }
        }
    }
    /// <summary>
    /// Returns the center of one axis-aligned box enclosing the world bounds of every collider and
    /// renderer under target, inactive ones included, or target.position when there are none. For
    /// example, bounds spanning x 0..2 and x 4..6 give x = 3.
    /// </summary>
    public static Vector3 GetCenterPosition(Transform target)
    {
        var colliders = target.GetComponentsInChildren<Collider>(true);
        var renderers = target.GetComponentsInChildren<Renderer>(true);

        if(colliders.Length == 0 && renderers.Length == 0)
        {
            return target.position;
        }

        // The first bounds seeds both min and max; starting from the zero vectors alone would pull
        // the origin into the box.
        bool isFirst = false;

        var max = Vector3.zero;
        var min = Vector3.zero;

        for(int i=0; i<colliders.Length; i++)
        {
            var bounds = colliders[i].bounds;

            var center = bounds.center;
            var offset = bounds.size /2;

            if( ! isFirst )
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
                if(min.x > center.x - offset.x)
                {
                    min.x = center.x - offset.x;
                }
                if(min.y > center.y - offset.y)
                {
                    min.y = center.y - offset.y;
                }
                if(min.z > center.z - offset.z)
                {
                    min.z = center.z - offset.z;
                }

                if(max.x < center.x + offset.x)
                {
                    max.x = center.x + offset.x;
                }
                if(max.y < center.y + offset.y)
                {
                    max.y = center.y + offset.y;
                }
                if(max.z < center.z + offset.z)
                {
                    max.z = center.z + offset.z;
                }
            }
        }

        // Renderers widen the same box, continuing from where the colliders left it.
        for(int i=0; i<renderers.Length; i++)
        {
            var bounds = renderers[i].bounds;

            var center = bounds.center;
            var offset = bounds.size /2;

            if( ! isFirst )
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
                if(min.x > center.x - offset.x)
                {
                    min.x = center.x - offset.x;
                }
                if(min.y > center.y - offset.y)
                {
                    min.y = center.y - offset.y;
                }
                if(min.z > center.z - offset.z)
                {
                    min.z = center.z - offset.z;
                }

                if(max.x < center.x + offset.x)
                {
                    max.x = center.x + offset.x;
                }
                if(max.y < center.y + offset.y)
                {
                    max.y = center.y + offset.y;
                }
                if(max.z < center.z + offset.z)
                {
                    max.z = center.z + offset.z;
                }
            }
        }

        return ( max + min ) / 2;
    }
    private void OnProgress(AssetLoaderContext assetLoaderContext, float progress)
    {
    }

    private void OnError(IContextualizedError contextualizedError)
    {
        Debug.Log(contextualizedError);
        // Lowering the expected count lets Update's equality check still succeed when a download
        // fails.
        count_objects--;
    }

    /// <summary>
    /// Keeps the model hidden until its materials arrive; adding it here is what advances
    /// Objs.Count toward count_objects.
    /// </summary>
    private void OnLoad(AssetLoaderContext assetLoaderContext)
    {
        var loadedGameObject = assetLoaderContext.RootGameObject;
        loadedGameObject.SetActive(false);
        Objs.Add(loadedGameObject);
    }

    /// <summary>
    /// Shows the model and reports how many models have finished loading materials, counting from
    /// 0.
    /// </summary>
    private void OnMaterialsLoad(AssetLoaderContext assetLoaderContext)
    {
        assetLoaderContext.RootGameObject.SetActive(true);
        text.text = string.Format("This is a {0}", i++);
    }
}
