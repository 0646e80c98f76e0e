/*
 * Loads brain region models through TriLib from the newline-separated URLs that inputI.getA()
 * returns, together with atlas prefabs loaded from Resources. startD instantiates and sorts the
 * atlas, then downloads each URL in turn, while OnLoad, OnMaterialsLoad and OnError keep Objs, the
 * progress text and count_objects in step. Update sets the public startkey, which SelectGraph also
 * waits on, once the loaded count reaches the expected count. It then builds one AtlasObjconfig
 * and calls its update_position every frame. AtlasObjconfig shrinks and centres the atlas, records
 * three rotated views, attaches loaded models to atlas regions by name prefix, and applies the
 * slider spread and x/y/z views.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using TriLibCore;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TESTOBJGEN : MonoBehaviour
{
    /// <summary>
    /// Root objects of the downloaded models, added by OnLoad; Update compares their count with
    /// count_objects.
    /// </summary>
    public List<GameObject> Objs = new List<GameObject>();
    public List<GameObject> AtlasObjs = new List<GameObject>();
    /// <summary>
    /// Expected number of downloads, lowered by one for each failed load.
    /// </summary>
    public int count_objects;
    public bool startkey = false;
    /// <summary>
    /// Next number shown in the progress text; it starts at 1, so the first finished model shows as
    /// 1 of N.
    /// </summary>
    private int i = 1;
    public Text text;

    IEnumerator Start()
    {
        yield return startD();
        // With no URLs there is nothing to wait for, so start is signalled at once.
        if (inputI.getA() == "")
        {
            startkey = true;
        }
    }

    public IEnumerator startD()
    {
        string URLS = inputI.getA();
        Debug.Log(Application.dataPath);

        // Counts one fewer than the pieces: "a\nb\n" splits into three pieces, the last one empty,
        // which gives 2.
        count_objects = URLS.Split('\n').Length-1;

        ReadFiles();

        for (int k = 0; k < URLS.Split('\n').Length; k++)
        {
            // Empty pieces, such as the one after a trailing newline, are skipped.
            if (URLS.Split('\n')[k] != "")
            {
                var assetLoaderOptions = AssetLoader.CreateDefaultLoaderOptions(false);

                var webRequest = AssetDownloader.CreateWebRequest(URLS.Split('\n')[k]);
                // Yielding waits for each download before the next one starts; the extension is
                // forced to obj for TriLib.
                yield return AssetDownloader.LoadModelFromUri(webRequest, OnLoad, OnMaterialsLoad, OnProgress, OnError, assetLoaderOptions: assetLoaderOptions, fileExtension: "obj");
            }
        }
    }

    AtlasObjconfig Atlasobjset;

    void ReadFiles()
    {
        // Instantiates every GameObject prefab under BrainAtlas/AAL3v at the origin and keeps the
        // prefab name, so name prefixes can be matched later.
        UnityEngine.Object[] atlas = Resources.LoadAll("BrainAtlas/AAL3v", typeof(GameObject));

        foreach (GameObject file in atlas)
        {
            GameObject instFile = Instantiate(file, new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
            instFile.name = file.name;
            AtlasObjs.Add(instFile);
        }

        // Sorts by the text after the first underscore, e.g. "12_Frontal" sorts as "Frontal"; with
        // no underscore IndexOf gives -1 and the whole name is used.
        AtlasObjs.Sort(delegate (GameObject obj1, GameObject obj2) {
            return string.Compare(obj1.name.Substring(obj1.name.IndexOf("_") + 1)
            , obj2.name.Substring(obj2.name.IndexOf("_") + 1));
        });




    }

    private int loopcount = 0;

    void Update()
    {

        // count_objects drops on errors, so failed URLs still let this condition become true.
        if (count_objects == Objs.Count)
        {
                startkey = true;
        }

        if (startkey)
        {
            // The config is built only on the first started frame; later frames reuse it.
            if (loopcount == 0)
            {
                Debug.Log("suc");
                Atlasobjset = new AtlasObjconfig(AtlasObjs, Objs, "AtlasBRAIN");
            }
            Atlasobjset.update_position();
            loopcount++;
        }
    }


    private class AtlasObjconfig
    {
        /// <summary>
        /// Pairs an object with a position; being a struct, copies made in foreach still reach the
        /// same GameObject through obj.
        /// </summary>
        public struct ObjInfo
        {
            public GameObject obj;
            public Vector3 pos;
        }

        /// <summary>
        /// One saved transform; saveInfos holds one for each atlas object in each of the three
        /// views.
        /// </summary>
        public struct Saveinfo
        {
            public Vector3 position, scale;
            public Quaternion rotation;
        }

        Color color;
        float distance;

        public string parent;
        GameObject TargetObject;

        public ObjInfo[] Objs;
        public List<GameObject> LoadObjs;
        public ObjInfo[] testsPher;

        Vector3 Center;
        Vector3 LoadCenter;

        /// <summary>
        /// Uniform scale applied to both the atlas and the loaded models.
        /// </summary>
        private float ini_scale = 0.01f;
        /// <summary>
        /// Last applied view, -1 before any, so the first toggle found on always applies its view.
        /// </summary>
        private int state = -1;

        private float sliderstate;
        Saveinfo[,] saveInfos;



        public AtlasObjconfig(List<GameObject> Objs, List<GameObject> LoadObjs, string parent)
        {
            this.LoadObjs = LoadObjs;
            TargetObject = GameObject.Find("BRAINPos");
            // Must follow the LoadObjs assignment, since SetLoadPosition reads that field.
            SetLoadPosition();


            sliderstate = GameObject.Find("Slider").GetComponent<Slider>().value;


            distance = 1.0f;
            this.parent = parent;
            this.Objs = new ObjInfo[Objs.Count];
            saveInfos = new Saveinfo[Objs.Count, 3];
            testsPher = new ObjInfo[Objs.Count];
            for (int i = 0; i < Objs.Count; i++)
            {
                this.Objs[i].obj = Objs[i];
                this.Objs[i].obj.transform.parent = GameObject.Find(parent).transform;
            }

            // Bounds centre of all atlas regions before scaling; each region's offset from it goes
            // into pos.
            Center = GetCenterPosition(GameObject.Find(parent).transform);
            Debug.Log(Center);

            for (int i = 0; i < Objs.Count; i++)
            {
                
                this.Objs[i].obj.SetActive(true);
                this.Objs[i].pos = GetCenterPosition(this.Objs[i].obj.transform) - Center;

                // Shifts the mesh child by the region's own centre so the mesh sits around its
                // root before scaling.
                this.Objs[i].obj.transform.GetChild(0).transform.position -= GetCenterPosition(this.Objs[i].obj.transform);

                this.Objs[i].obj.transform.localScale = new Vector3(ini_scale, ini_scale, ini_scale);

                // Scaling the offset by the same 0.01 keeps the layout: an offset of (200, 0, 0)
                // becomes a position of (2, 0, 0).
                this.Objs[i].obj.transform.position = ini_scale * this.Objs[i].pos;

                // pos now holds the scaled region's world centre, the base for the slider spread.
                this.Objs[i].pos = GetCenterPosition(this.Objs[i].obj.transform);

            }

            Center = GetCenterPosition(GameObject.Find(parent).transform);

            Debug.Log(saveInfos[0,0].position);

            // The rotations build on each other: view 0 follows turns about back and left, view 1
            // adds a turn about down, and view 2 adds another turn about down and one about back.
            TargetObject.transform.RotateAround(GetCenterPosition(TargetObject.transform), Vector3.back, 90);
            TargetObject.transform.RotateAround(GetCenterPosition(TargetObject.transform), Vector3.left, 90);


            SavePosition(0);


            Debug.Log(saveInfos[0, 0].position);

            TargetObject.transform.RotateAround(GetCenterPosition(TargetObject.transform), Vector3.down, 90);


            SavePosition(1);


            TargetObject.transform.RotateAround(GetCenterPosition(TargetObject.transform), Vector3.down, 90);              
            TargetObject.transform.RotateAround(GetCenterPosition(TargetObject.transform), Vector3.back, 90);

            SavePosition(2);


            // Colliders are added after the views are saved; then each loaded model is parented to
            // its atlas region so it follows that region.
            setcomponent();

            SetLoadObjsParent(Objs);
        }

        /// <summary>
        /// Copies each atlas object's world position, rotation and local scale into column num,
        /// which must be 0, 1 or 2.
        /// </summary>
        public void SavePosition(int num)
        {
            for (int i = 0; i < Objs.Length; i++)
            {
                saveInfos[i, num].position = Objs[i].obj.transform.position;
                saveInfos[i, num].rotation = Objs[i].obj.transform.rotation;
                saveInfos[i, num].scale = Objs[i].obj.transform.localScale;
            }
        }

        public void ResetPosition(int num)
        {
            for (int i = 0; i < Objs.Length; i++)
            {
                Objs[i].obj.transform.position = saveInfos[i, num].position;
                Objs[i].obj.transform.rotation = saveInfos[i, num].rotation;
                Objs[i].obj.transform.localScale = saveInfos[i, num].scale;

                // pos becomes the saved root position rather than a bounds centre.
                Objs[i].pos = saveInfos[i, num].position;
            }

            Center = GetCenterPosition(GameObject.Find(parent).transform);
            sliderstate = GameObject.Find("Slider").GetComponent<Slider>().value;

            foreach (ObjInfo g in Objs)
            {
                // The factor is slider*2+1: at 0.5 it is 2, so pos (1, 0, 0) with Center (0, 0, 0)
                // lands at (2, 0, 0).
                g.obj.transform.position = (sliderstate * 2 + 1) * g.pos + Center;
            }
        }


        void SetLoadPosition()
        {
            SetLoadCenter(LoadObjs);

            // Local array that shadows the field and lives only in this method.
            ObjInfo[] Objs = new ObjInfo[LoadObjs.Count];

            for (int i = 0; i < LoadObjs.Count; i++)
            {
                LoadObjs[i].transform.GetChild(0).GetComponent<MeshRenderer>().material.color = Color.green;
                Objs[i].obj = LoadObjs[i];
                Objs[i].pos = GetCenterPosition(LoadObjs[i].transform) - LoadCenter;
            }

            foreach (ObjInfo g in Objs)
            {
                // Moves the mesh child to the negated model centre, e.g. a centre of (5, 0, 0)
                // puts it at (-5, 0, 0), then places the root at its scaled offset from
                // LoadCenter.
                g.obj.transform.GetChild(0).transform.position = -(g.pos + LoadCenter);
                g.obj.transform.localScale = new Vector3(ini_scale, ini_scale, ini_scale);
                g.obj.transform.position = ini_scale * g.pos;
            }
        }

        void SetLoadCenter(List<GameObject> LoadObjs)
        {
            foreach (GameObject o in LoadObjs)
            {
                // Gathering every loaded model under BRAIN lets one bounds pass give their joint
                // centre.
                o.transform.parent = GameObject.Find("BRAIN").transform;
            }

            LoadCenter = GetCenterPosition(GameObject.Find("BRAIN").transform);
        }

        void SetLoadObjsParent(List<GameObject> Objs)
        {
            for(int i = 0; i < LoadObjs.Count; i++)
            {
                // Takes the prefix before the first underscore, e.g. "12_Frontal.obj" gives "12";
                // every prefix needs an atlas object with the same prefix, or Obj is null.
                string num = LoadObjs[i].name.Split('_')[0];

                GameObject Obj = Objs.Find(n => n.name.Split('_')[0] == num);

                LoadObjs[i].transform.parent = Obj.transform;

            }
        }

        public void setcomponent()
        {
            for (int i = 0; i < Objs.Length; i++)
            {
                // Added to the mesh child only, so clicks and the collider bounds that
                // GetCenterPosition reads come from that child.
                Objs[i].obj.transform.GetChild(0).gameObject.AddComponent<BoxCollider>();
                Objs[i].obj.transform.GetChild(0).gameObject.AddComponent<ObjectClick>();
                Objs[i].obj.transform.GetChild(0).gameObject.tag = "Player";
                // .material gives each renderer its own copy, so the white base and red emission
                // affect only this region.
                Objs[i].obj.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().material.color = Color.white;

                Material material = Objs[i].obj.transform.GetChild(0).gameObject.GetComponent<MeshRenderer>().material;
                material.EnableKeyword("_EMISSION");
                material.SetColor("_EmissionColor", new Color(1f, 0.0f, 0.0f));

            }
        }

        public void update_position()
        {
            // Reapplies the spread only when the slider has moved since the value last applied.
            if (sliderstate != GameObject.Find("Slider").GetComponent<Slider>().value)
            {
                sliderstate = GameObject.Find("Slider").GetComponent<Slider>().value;

                foreach (ObjInfo g in Objs)
                {
                    g.obj.transform.position = (sliderstate*2+1) * g.pos + Center;
                }
            }

            // A view is reloaded only when state changes; if several toggles are on, each applies
            // in x, y, z order and z's view is what remains.
            if (GameObject.Find("x").GetComponent<Toggle>().isOn)
            {
                if (state != 0)
                {
                    Debug.Log("x");
                    ResetPosition(0);
                }
                state = 0;
            }
            if (GameObject.Find("y").GetComponent<Toggle>().isOn)
            {
                if (state != 1)
                {
                    Debug.Log("y");
                    ResetPosition(1);
                }
                state = 1;
            }
            if (GameObject.Find("z").GetComponent<Toggle>().isOn)
            {
                if (state != 2)
                {
                    Debug.Log("z");
                    ResetPosition(2);
                }
                state = 2;
            }
        }


        public static Vector3 GetCenterPosition(Transform target)
        {
            // The true argument includes inactive children.
            Collider[] colliders = target.GetComponentsInChildren<Collider>(true);
            Renderer[] renderers = target.GetComponentsInChildren<Renderer>(true);

            // An object with no collider and no renderer falls back to its own position.
            if (colliders.Length == 0 && renderers.Length == 0)
            {
                return target.position;
            }

            // isActive stays false until the first box seeds min and max, so the starting zero
            // vectors never count as a box.
            bool isActive = false;
            var minPosition = Vector3.zero;
            var maxPosition = Vector3.zero;

            foreach (var boxCollider in colliders)
            {
                Bounds bounds = boxCollider.bounds;
                var center = bounds.center;
                var min = center - bounds.size / 2;
                var max = center + bounds.size / 2;

                if (!isActive)
                {
                    minPosition.x = min.x;
                    minPosition.y = min.y;
                    minPosition.z = min.z;

                    maxPosition.x = max.x;
                    maxPosition.y = max.y;
                    maxPosition.z = max.z;

                    isActive = true;
                }
                else
                {
                    if (minPosition.x > min.x)
                    {
                        minPosition.x = min.x;
                    }

                    if (minPosition.y > min.y)
                    {
                        minPosition.y = min.y;
                    }

                    if (minPosition.z > min.z)
                    {
                        minPosition.z = min.z;
                    }

                    if (maxPosition.x < max.x)
                    {
                        maxPosition.x = max.x;
                    }

                    if (maxPosition.y < max.y)
                    {
                        maxPosition.y = max.y;
                    }

                    if (maxPosition.z < max.z)
                    {
                        maxPosition.z = max.z;
                    }
                }
            }

            foreach (var rendererCollider in renderers)
            {
                Bounds bounds = rendererCollider.bounds;
                var center = bounds.center;
                var min = center - bounds.size / 2;
                var max = center + bounds.size / 2;

                if (!isActive)
                {
                    minPosition.x = min.x;
                    minPosition.y = min.y;
                    minPosition.z = min.z;

                    maxPosition.x = max.x;
                    maxPosition.y = max.y;
                    maxPosition.z = max.z;

                    isActive = true;
                }
                else
                {
                    if (minPosition.x > min.x)
                    {
                        minPosition.x = min.x;
                    }

                    if (minPosition.y > min.y)
                    {
                        minPosition.y = min.y;
                    }

                    if (minPosition.z > min.z)
                    {
                        minPosition.z = min.z;
                    }

                    if (maxPosition.x < max.x)
                    {
                        maxPosition.x = max.x;
                    }

                    if (maxPosition.y < max.y)
                    {
                        maxPosition.y = max.y;
                    }

                    if (maxPosition.z < max.z)
                    {
                        maxPosition.z = max.z;
                    }
                }
            }

            // Midpoint of the combined box: boxes (0,0,0)-(2,2,2) and (1,1,1)-(4,3,2) give min
            // (0,0,0), max (4,3,2) and centre (2, 1.5, 1).
            return (minPosition + maxPosition) / 2;
        }
    }

    void OnProgress(AssetLoaderContext assetLoaderContext, float progress)
    {

    }


    void OnError(IContextualizedError contextualizedError)
    {
        Debug.Log(contextualizedError);
        // Lowers the expected count so Update can still set startkey after a failed download.
        count_objects--;
    }


    void OnLoad(AssetLoaderContext assetLoaderContext)
    {
        GameObject obj = assetLoaderContext.RootGameObject;
        // Kept hidden until its materials finish loading.
        obj.SetActive(false);
        // Keeps the part after the last slash, e.g. "a/b/12_x.obj" becomes "12_x.obj", so its
        // prefix can match an atlas name.
        obj.name = assetLoaderContext.Filename.Split('/')[assetLoaderContext.Filename.Split('/').Length - 1];
        Objs.Add(obj);
    }

    void OnMaterialsLoad(AssetLoaderContext assetLoaderContext)
    {
        assetLoaderContext.RootGameObject.SetActive(true);

        // Shows finished models over the expected count; i advances with each call.
        text.text = $"{i++}/{count_objects}";
    }
}
