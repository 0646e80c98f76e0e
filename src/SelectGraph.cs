/*
 * Keeps a list of named graphs, each a directed adjacency matrix over the rows of the ToggleGen
 * toggle grid. Nothing happens until TESTOBJGEN.startkey on the ObjGen object is true. The first
 * Update after that registers the object tagged DefaultGraph as the first graph. Each later click
 * creates a toggle in the SelectGraphs group, labelled with the input field's text, and adds a
 * graph for it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;


public class SelectGraph : MonoBehaviour, IPointerClickHandler
{
    public InputField GraphnameField;

    /// <summary>
    /// Counts Update frames since startkey became true; zero means the default graph has not been
    /// added yet.
    /// </summary>
    private int loopcount;

    public List<GraphGuideLines> GraphsGuideLines = new List<GraphGuideLines>();

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey)
        {
            if(loopcount == 0)
            {
                GraphnameField = GraphnameField.GetComponent<InputField>();
                GraphsGuideLines.Add(new GraphGuideLines(GameObject.FindGameObjectWithTag("DefaultGraph"), GameObject.Find("ToggleGen").GetComponent<ToggleGen>().toggles));
            }

            loopcount++;
            GraphnameField = GraphnameField.GetComponent<InputField>();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey)
        {
            // Requires at least one started Update, so the default graph is always at index 0
            // before any user graph.
            if(loopcount > 0)
            {
                Debug.Log(GraphnameField.text);
                GameObject graphToggle = Instantiate((GameObject)Resources.Load("GraphsToggle"), new Vector3(5.0f, 5.0f, 0.0f), Quaternion.identity);
                graphToggle.transform.SetParent(GameObject.FindGameObjectWithTag("SelectGraphs").transform, false);
                graphToggle.GetComponentInChildren<Text>().text = GraphnameField.text;
                // Joining the ToggleGroup lets only one graph toggle be on at a time.
                graphToggle.GetComponent<Toggle>().group = GameObject.FindGameObjectWithTag("SelectGraphs").transform.GetComponent<ToggleGroup>();
                graphToggle.GetComponentInChildren<LineColor>().color = new Color(Random.value, Random.value, Random.value);

                GraphsGuideLines.Add(new GraphGuideLines(graphToggle, GameObject.Find("ToggleGen").GetComponent<ToggleGen>().toggles));
            }
        }


    }

    public class GraphGuideLines
    {
        GameObject selectedTo;

        /// <summary>
        /// Two pending button picks; -1 marks an empty slot.
        /// </summary>
        int[] Ons = new int[2];
        /// <summary>
        /// Graph[a, b] becomes true when an edge from row a to row b is made; only that direction
        /// is set.
        /// </summary>
        bool[,] Graph;

        public GameObject[,] toggles;

        public GraphGuideLines(GameObject selectedTo, GameObject[,] toggles)
        {
            this.selectedTo = selectedTo;
            this.toggles = toggles;

            // Square matrix sized by the number of toggle rows; the column count does not affect
            // it.
            Graph = new bool[this.toggles.GetLength(0), this.toggles.GetLength(0)];

            for(int i = 0; i < 2; i++)
            {
                Ons[i] = -1;
            }

            for(int i = 0; i < this.toggles.GetLength(0); i++)
            {
                for (int j = 0; j < this.toggles.GetLength(0); j++)
                {
                    Graph[i,j] = false;
                }
            }
        }
        
        public GameObject GetselectedTo
        {
            get { return selectedTo; }
        }

        public void makeGraph()
        {
            int o;

            o = getButton();

            // Three calls make one edge: the first two store the pressed rows, e.g. 3 then 5, and
            // the third sets Graph[3, 5] and clears both slots, ignoring the row it read. A -1
            // from getButton leaves its slot empty.
            if(Ons[0] == -1)
            {
                
                Ons[0] = o;
            }
            else if(Ons[1] == -1)
            {
                
                Ons[1] = o;
            }
            else if(Ons[0] != -1 && Ons[1] != -1)
            {
                
                Graph[Ons[0], Ons[1]] = true;
                Ons[0] = -1;
                Ons[1] = -1;
            }

        }
        
        public bool[,] GetGraph
        {
            get { return Graph; }
        }


        private int getButton()
        {
            for(int i = 0; i < toggles.GetLength(0); i++)
            {
                // Checks only column 1 of each row, through the buttonOn component on the child
                // named anker; the lowest matching row wins.
                if (toggles[i, 1].transform.Find("anker").GetComponent<buttonOn>().state)
                {
                    return i;
                }
            }
            
            return -1;
        }


    }
}
