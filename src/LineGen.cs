/*
 * Draws 3D LineRenderer lines between generated objects for every edge of each graph, keeping one
 * GraphLines group per toggle of the SelectGraphs group. After ObjGen's startkey is set, Update
 * finds the active toggle, refreshes or creates its group, and redraws every group. It then counts
 * the groups that share each object pair. Each group's Linedistance keeps its order among those
 * sharers and their total. LinesUpdate turns that order into a sideways offset, and moveImage
 * reads the same values for its 2D lines.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.BoxCollider;


public class LineGen : MonoBehaviour
{
    /// <summary>
    /// Captures ObjGen's startkey flag and AtlasObjs list at construction; list indices match the
    /// graph matrix rows and columns.
    /// </summary>
    public class ObjGen_Val
    {
        public bool startkey;
        public List<GameObject> Objs;

        public ObjGen_Val(){
            startkey = GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey;
            Objs = GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().AtlasObjs;
        }
    }

    /// <summary>
    /// Line state for one toggle. Graph[i,j] true means objects i and j are joined; Visited marks
    /// pairs that already own a line object, kept in Lines. Linedistance[i,j] holds the offset
    /// order (slot 0) and sharer count (slot 1).
    /// </summary>
    public class GraphLines{
        private bool[,] Graph;
        private ObjGen_Val objGen_val;
        private bool[,] Visited;
        private GameObject[,] Lines;
        private int[,,] Linedistance ;
        private Toggle selectedTo;
        private Color color;
        public float distanceEffect = 0.2f;

        public GraphLines(bool[,] Graph,Toggle selectedTo){
         this.Graph = Graph;
         this.selectedTo = selectedTo;
         color = selectedTo.transform.GetComponentInChildren<LineColor>().color;
         objGen_val = new ObjGen_Val();
         Visited = new bool[objGen_val.Objs.Count, objGen_val.Objs.Count];
         Lines = new GameObject[objGen_val.Objs.Count, objGen_val.Objs.Count];
         Linedistance = new int[objGen_val.Objs.Count, objGen_val.Objs.Count, 2];
         // Every pair defaults to order 0 of 1 sharer, which keeps a lone line centred.
         for(int i=0; i<Linedistance.GetLength(0);i++){
            for(int j=0;j<Linedistance.GetLength(1);j++){
                for(int k =0; k<2; k++){
                    Linedistance[i,j,k] = k;
                }
            }
         }
        }

        public ObjGen_Val GetObjGen_Val{
            get{return objGen_val;}
        }
         public bool[,] GetVisited{
            get{return Visited;}
        }
        public GameObject[,] GetLines{
            get{return Lines;}
        }
         public bool[,] GetGraph{
            get{return Graph;}
        }
         public Toggle GetselectedTo{
            get{return selectedTo;}
        }
        /// <summary>
        /// Replaces Graph with the matrix of the guide entry whose selected object is this toggle's
        /// game object; List.Find returns null if none matches.
        /// </summary>
        public void GraphUpdate(){
            Graph = GameObject.FindGameObjectWithTag("SelectGraph").GetComponent<SelectGraph>().GraphsGuideLines.Find(g => g.GetselectedTo == selectedTo.gameObject).GetGraph;
        }

        /// <summary>
        /// For each true edge, the first visit creates a line and later visits reposition it with
        /// the pair's current Linedistance values; edges that turn false are left untouched here.
        /// </summary>
        public void LineController(){
            for (int i = 0; i < Graph.GetLength(0); i++)
            {
                for (int j = 0; j < Graph.GetLength(1); j++)
                {
                    if (Graph[i,j])
                    {
                        GameObject obj1 = objGen_val.Objs[i];
                        GameObject obj2 = objGen_val.Objs[j];
                        Transform trans1 = obj1.transform;
                        Transform trans2 = obj2.transform;

                          // The blue tint on each object's first child marks it as connected.
                          if (!Visited[i, j])
                        {
                            Lines[i,j] = LineGenerator(trans1,trans2);
                            Visited[i,j] = true;
                            obj1.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = Color.blue;
                            obj2.transform.GetChild(0).GetComponent<MeshRenderer>().material.color = Color.blue;
                        }
                        else
                        { 
                                LinesUpdate(Lines[i,j],trans1,trans2,Linedistance[i,j,0],GetLinedistance[i,j,1]);
                        }
                    }
                }
            }

        }
        public int[,,] GetLinedistance{
            get{return Linedistance;}
        }

        /// <summary>
        /// Re-joins both objects' bound centres, shifted sideways. The shift direction is the
        /// normal of the plane through object 1's centre and two opposite corners of object 2's box
        /// collider, scaled to 0.1 units.
        /// </summary>
        void LinesUpdate(GameObject Line, Transform trans1, Transform trans2,int distance = 0,int num = 1)
        {
            Vector3 center1 = GetCenterPosition(trans1);
            Vector3 center2 = GetCenterPosition(trans2);
            Vector3[] ColVec1 = GetBoxCollideVertices(trans1.GetComponentInChildren<BoxCollider>());
            Vector3[] ColVec2 = GetBoxCollideVertices(trans2.GetComponentInChildren<BoxCollider>());

            Vector3 a = center1;//オブジェクト１の中心座標をaに定義
            // Corners 3 and 7 are diagonal opposites; if a lies on line bc the cross product is
            // zero and no shift results.
            Vector3 b = ColVec2[3];//オブジェクト２の座標をbに定義
            Vector3 c = ColVec2[7];//オブジェクト２の座標をcに定義
            float l_bc = Vector3.Distance(b, c);//オブジェクト２の座標に定義したb,cの距離を求めlに定義


            Vector3 ab = b - a;//aからbのベクトル
            Vector3 ac = c - a;//aからcのベクトル
            Vector3 ad = Vector3.Cross(ab, ac).normalized*0.1f;//法線ベクトルを求めていく

            // Integer division maps order 0,1,2,3,4 to w 0,1,-1,2,-2, so the first line stays
            // centred and later ones alternate sides; order 3 shifts 0.2 units.
            float w;
           if(distance%2==0){
                w = (-distance/2);
           }else{
                w = (distance+1)/2;
           }

           // Both ends move by the same vector, so the line stays parallel to the centre-to-centre
           // segment.
           Vector3 A = center1+ad*w;
           Vector3 B = center2+ad*w;

            Line.GetComponent<LineRenderer>().SetPositions( new Vector3[] { A,B });
        }

        /// <summary>
        /// New lines take this graph's colour and join the bound centres unshifted; LinesUpdate
        /// adds the shift on later frames.
        /// </summary>
        GameObject LineGenerator(Transform trans1, Transform trans2){
            GameObject Line = Instantiate((GameObject)Resources.Load("Line"), new Vector3(0, 0, 0), Quaternion.identity);
            var LR = Line.GetComponent<LineRenderer>();
            LR.material.color = color; //ラインの色に変更
            LR.SetPositions(new Vector3[2] {
            GetCenterPosition(trans1),
            GetCenterPosition(trans2), 
            });
            return Line;
        }



        /// <summary>
        /// Returns the centre of the world axis-aligned box enclosing every collider and renderer
        /// under target, inactive ones included. Example: bounds centred at (0,0,0) and (4,0,0),
        /// each of size 2, give min (-1,-1,-1), max (5,1,1) and centre (2,0,0).
        /// </summary>
        public static Vector3 GetCenterPosition(Transform target)
        {
            
            Collider[] cols = target.GetComponentsInChildren<Collider>(true);
            Renderer[] renderers = target.GetComponentsInChildren<Renderer>(true);

            if (cols.Length == 0 && renderers.Length == 0)
            {
                return target.position;
            }
            
            // The first bounds seed min and max; seeding from zero would pull the box toward the
            // origin.
            bool init = false;
            Vector3 min = Vector3.zero;
            Vector3 max = Vector3.zero;
            
            
            

            for (int i = 0; i < cols.Length; ++i)
            {
                Bounds bounds = cols[i].bounds;
                Vector3 center = bounds.center;
                Vector3 extents = bounds.size/2;
                
                if (!init)
                {
                    min.x = center.x - extents.x;
                    min.y = center.y - extents.y;
                    min.z = center.z - extents.z;

                    max.x = center.x + extents.x;
                    max.y = center.y + extents.y;
                    max.z = center.z + extents.z;

                    init = true;
                }

                else
                {
                    if (min.x > center.x - extents.x)
                    {
                        min.x = center.x - extents.x;
                    }

                    if (min.y > center.y - extents.y)
                    {
                        min.y = center.y - extents.y;
                    }
                    
                    if (min.z > center.z - extents.z)
                    {
                        min.z = center.z - extents.z;
                    }

                    if (max.x < center.x + extents.x)
                    {
                        max.x = center.x + extents.x;
                    }

                    if (max.y < center.y + extents.y)
                    {
                        max.y = center.y + extents.y;
                    }

                    if (max.z < center.z + extents.z)
                    {
                        max.z = center.z + extents.z;
                    }
                }
            }
            
            
            

            for (int i = 0; i < renderers.Length; ++i)
            {
                Bounds bounds = renderers[i].bounds;
                Vector3 center = bounds.center;
                Vector3 extents = bounds.size/2;
                
                if (!init)
                {
                    min.x = center.x - extents.x;
                    min.y = center.y - extents.y;
                    min.z = center.z - extents.z;

                    max.x = center.x + extents.x;
                    max.y = center.y + extents.y;
                    max.z = center.z + extents.z;

                    init = true;
                }

                else
                {
                    if (min.x > center.x - extents.x)
                    {
                        min.x = center.x - extents.x;
                    }

                    if (min.y > center.y - extents.y)
                    {
                        min.y = center.y - extents.y;
                    }
                    
                    if (min.z > center.z - extents.z)
                    {
                        min.z = center.z - extents.z;
                    }

                    if (max.x < center.x + extents.x)
                    {
                        max.x = center.x + extents.x;
                    }

                    if (max.y < center.y + extents.y)
                    {
                        max.y = center.y + extents.y;
                    }

                    if (max.z < center.z + extents.z)
                    {
                        max.z = center.z + extents.z;
                    }
                }
            }

            return (min + max) / 2;
           
        }

        /// <summary>
        /// Returns the eight world corners of a box collider, following rotation and lossy scale.
        /// Entries 0-3 are the +forward face (left-up, right-up, right-down, left-down), and
        /// entries 4-7 mirror them through the centre, so entries i and i+4 are diagonal opposites.
        /// A size (2,2,2) collider at the origin gives entry 0 (-1,1,1) and entry 4 (1,-1,-1).
        /// </summary>
        public static Vector3[] GetBoxCollideVertices(BoxCollider Col)
        {
            // 回転と拡大率を取得
            Transform trans = Col.transform;
            Vector3 scale = trans.lossyScale;
    
            // コライダーのサイズをオブジェクトの拡大率で調整
            scale.x *= Col.size.x;
            scale.y *= Col.size.y;
            scale.z *= Col.size.z;
            scale *= 0.5f;
    
            // 中心点をワールド座標に変換
            Vector3 center = trans.TransformPoint(Col.center);
    
            //X,Y,Z軸をワールド座標に変換しコライダーサイズに適応
            Vector3 right = trans.right * scale.x;
            Vector3 up = trans.up * scale.y;
            Vector3 foward = trans.forward * scale.z;
    
            // オブジェクトの各座標を返す
            Vector3 p0 = (-right + up + foward);//左上前
            Vector3 p1 = (right + up + foward);//右上前
            Vector3 p2 = (right + -up + foward);//右下前
            Vector3 p3 = (-right + -up + foward);//左下前
            
            return new Vector3[8] {
                center + p0,
                center + p1,
                center + p2,
                center + p3,
                center - p0,
                center - p1,
                center - p2,
                center - p3
            };
        }
    }

  public List<GraphLines> graphLinesgroup = new List<GraphLines>();
  /// <summary>
  /// Zero only on the first started frame, so the initial group is created once.
  /// </summary>
  int loopcount = 0;
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
     if (GameObject.Find("ObjGen").GetComponent<TESTOBJGEN>().startkey == true) {
            if(loopcount == 0){
            objval = new ObjGen_Val();
            // First frame: objval is filled and a group pairs the first guide graph with the
            // active toggle.
            graphLinesgroup.Add(new GraphLines(GameObject.FindGameObjectWithTag("SelectGraph").GetComponent<SelectGraph>().GraphsGuideLines.FirstOrDefault().GetGraph,GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault()));
            
        }
            loopcount++;
            Toggle selectedTo = GameObject.FindGameObjectWithTag("SelectGraphs").GetComponent<ToggleGroup>().ActiveToggles().FirstOrDefault();

            // Stays true if no group belongs to the active toggle; then groups are built from each
            // guide entry whose selected object is that toggle's game object.
            bool newT = true;
            foreach(GraphLines line in graphLinesgroup ){
                if(line.GetselectedTo == selectedTo){
                    newT = false;
                    line.GraphUpdate();
                    line.LineController();
                }
            }
               if(newT){
             Debug.Log("newT");
            foreach(SelectGraph.GraphGuideLines line in GameObject.FindGameObjectWithTag("SelectGraph").GetComponent<SelectGraph>().GraphsGuideLines){
            if(line.GetselectedTo== selectedTo.gameObject){
                GraphLines graphL = new GraphLines(line.GetGraph,selectedTo);
               graphL.GraphUpdate();
               graphL.LineController();
               graphLinesgroup.Add(graphL);
            }
            }
            }
          
            // Every group is redrawn, not just the active one, so all lines follow their objects.
            foreach(GraphLines lines in graphLinesgroup ){
            lines.LineController();
            }

            // place[i,j] lists the groups having edge i,j and is rebuilt every frame.
            List<GraphLines>[,] place = new List<GraphLines>[objval.Objs.Count,objval.Objs.Count];
            for(int _i=0; _i<place.GetLength(0);_i++){
                for(int _j=0;_j<place.GetLength(1);_j++){
                    place[_i,_j] = new List<GraphLines>();
                }
            }

            for(int _i=0; _i<place.GetLength(0);_i++){
                for(int _j=0;_j<place.GetLength(1);_j++){
                    foreach(GraphLines line in graphLinesgroup){
                    if(line.GetGraph[_i,_j]){
                        place[_i,_j].Add(line);
                    }
                    }
                }
            }

            // Example: if groups G1 and G2 both have edge 2,5, G1 gets (0,2) and G2 gets (1,2).
            // LineController already ran this frame, so these values take effect on the next one.
            for(int _i=0; _i<place.GetLength(0);_i++){
                for(int _j=0;_j<place.GetLength(1);_j++){
                    int n = 0;
                    foreach(var line in place[_i,_j]){
                    line.GetLinedistance[_i,_j,0] = n;
                    line.GetLinedistance[_i,_j,1] = place[_i,_j].Count;
                    n++;
                    }
                }
            }
    }
    }

   public ObjGen_Val objval;
}
