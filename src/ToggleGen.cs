/*
 * Once the ObjGen object's TESTOBJGEN reports startkey, the first Update builds a toggle and a
 * contents panel for each object in its AtlasObjs list. Each row is stored with its object in
 * toggles. Toggles go under the ScrollContent-tagged object and panels under the Sub-tagged
 * object. Every later frame rebuilds the graphs for the selected toggle and shows or hides each
 * object and its panel to match its toggle. It then records which panel button is pressed into
 * Ons.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ToggleGen : MonoBehaviour
{

    /// <summary>
    /// Holds up to two pressed panel rows, with -1 meaning empty; SetOns fills slot 0, then slot 1,
    /// and clears both on the next call once both are set.
    /// </summary>
    public int[] Ons = new int[2];
    public float intensity = 10f; // 光?の強さ
    /// <summary>
    /// Copies startkey and the AtlasObjs list reference from the ObjGen object's TESTOBJGEN when it
    /// is constructed.
    /// </summary>
    private class ObjGen_Val
    {

        public bool startkey;
        public List<GameObject> Objs;
        public ObjGen_Val()
        {
            startkey = GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey;
            Objs = GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().AtlasObjs;
        }
    }
    /// <summary>
    /// One row per object: column 0 is the toggle from Gentoggles, column 1 the panel from
    /// GenContents, column 2 the object itself.
    /// </summary>
    public GameObject[,] toggles;
    private int togglenum;
    /// <summary>
    /// Counts frames since startkey turned true, so the setup block runs only on the first of them.
    /// </summary>
    private int loopcount;
    private string objname;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

        // Nothing runs until startkey is true, so toggles and togglenum stay unset until then.
        if (GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey)
        {
            Toggle toggle;
            if (loopcount == 0)
            {
                ObjGen_Val objgenval = new ObjGen_Val();



                //Toggleの生?
                togglenum = objgenval.Objs.Count;
                toggles = new GameObject[objgenval.Objs.Count, 3];
                for (int i = 0; i < togglenum; i++)
                {
                    // Keeps the text after the first underscore, e.g. "12_Cortex" gives "Cortex";
                    // with no underscore IndexOf gives -1, so the whole name is kept.
                    objname = (objgenval.Objs[i].name).Substring((objgenval.Objs[i].name).IndexOf("_") + 1);
                    toggles[i, 0] = Gentoggles();
                    //Toggleの配置位置?

                    toggles[i, 0].transform.SetParent(GameObject.FindGameObjectWithTag("ScrollContent").transform, false);
                    toggles[i, 0].GetComponentInChildren<Text>().text = objname;
                    //Contentsの生?
                    toggles[i, 1] = GenContents();
                    //ContentsのIDを固有?
                    toggles[i, 1].GetComponent<contentdata>().num = i;

                    //Contentsの配置位置?
                    toggles[i, 1].transform.SetParent(GameObject.FindGameObjectWithTag("Sub").transform, false);

                    // The panel's label is the Text under its child named "Button".
                    toggles[i, 1].transform.Find("Button").GetComponentInChildren<Text>().text = objname;

                    //?体へのリ??のコピー
                    toggles[i, 2] = objgenval.Objs[i];

                }

                //?在の選択デ??セットを取得
                GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();

                // Both Ons slots start empty at setup.
                for (int i = 0; i < 2; i++)
                {
                    Ons[i] = -1;
                }


            }

            loopcount += 1;

            // Takes the first active toggle in the SelectGraphs group; only guide lines bound to
            // it are rebuilt below.
            toggle = GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();

            // makeGraph runs every frame for each matching entry, not only when the selection
            // changes.
            foreach (var selectedobj in GameObject.FindGameObjectWithTag("SelectGraph").GetComponent<SelectGraph>().GraphsGuideLines)
            {
                if (selectedobj.GetselectedTo == toggle.gameObject)
                {
                    selectedobj.makeGraph();
                }
            }

            // Visibility and panel placement are updated before SetOns reads the panel buttons.
            toggleOnoff();
            SetOns();

        }

    }

    /// <summary>
    /// For each row, an on toggle moves the panel under Canvas, shows the object and sets its first
    /// child's emission to red; an off toggle hides the object, moves the panel back under Sub and
    /// sets the emission to black.
    /// </summary>
    private void toggleOnoff()
    {
        for (int i = 0; i < togglenum; i++)
        {


            if (toggles[i, 0].GetComponent<state>().ISON)
            {
                toggles[i, 1].transform.SetParent(GameObject.Find("Canvas").transform, false);

                toggles[i, 2].SetActive(true);

                var material = toggles[i, 2].transform.GetChild(0).GetComponent<MeshRenderer>().material;
                material.EnableKeyword("_EMISSION");
                material.SetColor("_EmissionColor", new Color(1, 0, 0));

            }
            else
            {
                //選択解除?
                toggles[i, 2].SetActive(false);
                toggles[i, 1].transform.SetParent(GameObject.FindGameObjectWithTag("Sub").transform, false);
                var material = toggles[i, 2].transform.GetChild(0).GetComponent<MeshRenderer>().material;
                material.EnableKeyword("_EMISSION");
                material.SetColor("_EmissionColor", new Color(0, 0, 0));
            }


            // While the ChengeView toggle is on, every object is shown even if its toggle is off,
            // though panel placement and emission still follow the toggle.
            if (GameObject.Find("ChengeView").GetComponent<Toggle>().isOn)
            {
                toggles[i, 2].SetActive(true);
            }
        }
    }


    /// <summary>
    /// Trace: [-1,-1] with pressed row 3 gives [3,-1]; a frame with no press writes -1 into slot 1,
    /// leaving [3,-1]; row 5 then gives [3,5]; the next call resets to [-1,-1].
    /// </summary>
    private void SetOns()
    {
        int on;

        on = getButton();

        if (Ons[0] == -1)
        {
            Ons[0] = on;
        }
        else if (Ons[1] == -1)
        {
            Ons[1] = on;
        }
        else if (Ons[0] != -1 && Ons[1] != -1)
        {
            Ons[0] = -1;
            Ons[1] = -1;
        }

    }

    /// <summary>
    /// Returns the lowest row whose panel child "anker" has a buttonOn with state true, or -1 if
    /// none does.
    /// </summary>
    private int getButton()
    {
        for (int i = 0; i < togglenum; i++)
        {
            if (toggles[i, 1].transform.Find("anker").GetComponent<buttonOn>().state)
            {
                return i;
            }
        }
        return -1;
    }

    // ??成したアイコンオブジェクトを返す?い
    private GameObject Gentoggles()
    {
        // Instantiates the "genb" prefab from Resources at (5,5,0); the caller reparents it with
        // worldPositionStays false.
        return Instantiate((GameObject)Resources.Load("genb"), new Vector3(5f, 5f, 0), Quaternion.identity);
    }
    // ??成したキャ??バスオブジェクトを返す?い
    private GameObject GenContents()
    {
        return Instantiate((GameObject)Resources.Load("Contents"), new Vector3(5f, 5f, 0), Quaternion.identity);
    }
}
