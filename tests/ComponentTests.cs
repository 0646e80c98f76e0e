/*
 * Tests single script components, each in a scene built from commands and run by Play.Run. A test
 * then checks the objects found afterwards or the output it returns. Most scenes start from Empty,
 * which puts "scene Empty" ahead of the test's own commands; the viewer test starts from
 * Play.Sample instead. Tests that fetch files wrap the run in Play.Site or Server.Start, so the
 * HTTP server exists only for that block.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    /// <summary>
    /// Every command list built here starts by loading the Empty scene, so objects left by an
    /// earlier run do not carry over into the commands that follow.
    /// </summary>
    static string[] Empty(params string[] then) => new[] { "scene Empty" }.Concat(then).ToArray();
    /// <summary>
    /// GameObject.Find only matches active objects and gives null when none matches, so this throws
    /// if the parent is missing or inactive. A child path that does not match gives null instead.
    /// </summary>
    static Transform Child(string parent, string name) => GameObject.Find(parent).transform.Find(name);

    [Fact]
    public void TestObjGen1LoadsTheHarvardOxfordRegionsAndTheUsersModels()
    {
        using var site = Play.Site();
        // The same loader list is used for both users. Only the user_1 run adds the slider step,
        // moving the slider to 1 and running one more frame.
        var loader = Empty("new BRAINPos", "new BRAIN BRAINPos", "new AtlasBRAIN BRAINPos", "new Slider", "add Slider Slider",
            "new Loader", "add Loader Text", "add Loader TESTOBJGEN1", "set Loader TESTOBJGEN1 text Loader", "frame 4");
        Play.Run(Play.Login("user_1", loader.Concat(new[] { "set Slider Slider value 1", "frame" }).ToArray()));
        // The region names are sorted before comparing, so this check does not depend on the order
        // in which the regions were created. The user models must appear in file order.
        Assert.Equal(new[] { "1_Frontal_Pole", "2_Insular_Cortex" }, GameObject.Find("AtlasBRAIN").GetComponentsInChildren<BoxCollider>().Select(c => c.transform.parent.name).OrderBy(n => n));
        Assert.Equal(new[] { "1_a.obj", "2_b.obj" }, GameObject.Find("BRAIN").GetComponentsInChildren<BoxCollider>().Select(c => c.transform.parent.name));
        Assert.Equal("This is a 1", GameObject.Find("Loader").GetComponent<Text>().text);
        Assert.True(GameObject.Find("1_Frontal_Pole").transform.position == new Vector3(0, 4.4f, 0));

        // A second run as user_2 must load only 1_a.obj, while the atlas still gets its two
        // regions.
        Play.Run(Play.Login("user_2", loader));
        Assert.Equal(new[] { "1_a.obj" }, GameObject.Find("BRAIN").GetComponentsInChildren<BoxCollider>().Select(c => c.transform.parent.name));
        Assert.Equal(2, GameObject.Find("AtlasBRAIN").GetComponentsInChildren<BoxCollider>().Length);
    }

    [Fact]
    public void Viewer1MovesItsCameraAndColoursTheRegionClicked()
    {
        // The four commands after the new object's set-up put the camera at (6,0,0). Six W presses
        // then bring it to (1,0,0).
        var viewer = Play.Sample("new Eye", "add Eye Viewer1", "set Eye Viewer1 Camerapos Eye", "frame 2", "key Q");
        Play.Run(viewer);
        Assert.True(GameObject.Find("Eye").transform.position == new Vector3(6, 0, 0));
        Play.Run(viewer.Concat(Enumerable.Repeat("key W", 6)).ToArray());
        Assert.True(GameObject.Find("Eye").transform.position == new Vector3(1, 0, 0));

        // After E and a right-button drag from x 100 to 300, the camera must sit 5 units from the
        // origin in the xz plane, 0.4 radians around the y axis from +x. The last argument of the
        // check is the number of decimal places compared.
        var output = Play.Run(viewer.Concat(new[] { "key E", "mouse 1 100 100", "move 300 100", "release 1", "click ChengeView", "mouse 0 960 540" }).ToArray());
        Assert.Equal(0, Vector3.Distance(GameObject.Find("Eye").transform.position, new Vector3(5 * Mathf.Cos(0.4f), 0, -5 * Mathf.Sin(0.4f))), 3);
        // A left click at (960,540) is the exact middle of the stub's 1920 by 1080 screen.
        // ScreenPointToRay gives x = (960/1920·2−1) = 0 and y = 0 there, so the ray runs straight
        // along the camera's forward axis. The region it hits must be logged last and lose its
        // white colour.
        Assert.EndsWith("3_Frontal_Sup_2_L\n", output);
        Assert.NotEqual(Color.white, Play.Mesh("3_Frontal_Sup_2_L").GetComponent<MeshRenderer>().material.color);
    }

    [Fact]
    public void TestTrilibLoadsTheModelFromItsUrl()
    {
        using var site = Play.Site();
        Play.Run(Empty("new T", "add T testtrilib", "gui Load Model from URL"));
        var model = Play.Named("image_10426_1.obj").Single();
        Assert.True(model.activeSelf);
        Assert.Equal("image_10426_1", model.transform.GetChild(0).name);
    }

    [Fact]
    public void HttpGetLogsTheFileOrTheError()
    {
        var get = Empty("new H", "add H HttpGet", "frame 2");
        // Three runs of the same list cover three cases. With the site up, the log holds the
        // fetched file's text, built here by Play.Cube. With no server, the stub's connection
        // error message appears. With a server over an empty temporary folder, the stub writes
        // "HTTP/1.1 404 Not Found". In the last two cases the text after "finished: " is empty.
        using (Play.Site()) Assert.Equal("finished: " + Play.Cube("HarvardOxford-cortl-maxprob-thr25-1mm2", 0) + "\n", Play.Run(get));
        Assert.Equal("Cannot connect to destination host\nfinished: \n", Play.Run(get));
        using (Server.Start(Directory.CreateTempSubdirectory().FullName)) Assert.Equal("HTTP/1.1 404 Not Found\nfinished: \n", Play.Run(get));
    }

    [Fact]
    public void ColliderVisualizerShowsEachEnabledCollider()
    {
        // Box's size is set to 2,3,4 only after the visualizer is added, so the cube's scale must
        // follow the later size. A radius of 2 gives the sphere a scale of 4. Direction 0 lays the
        // capsule along x, a 90 degree turn about z. The disabled collider and the MeshCollider
        // must get no child at all.
        Play.Run(Empty("new Box", "add Box BoxCollider", "new Mesh Box", "add Mesh MeshCollider", "new Ball Box", "add Ball SphereCollider", "set Ball SphereCollider radius 2",
            "new Pill Box", "add Pill CapsuleCollider", "set Pill CapsuleCollider direction 0", "new Off Box", "add Off BoxCollider", "set Off BoxCollider enabled false",
            "add Box ColliderVisualizer", "set Box BoxCollider size 2,3,4", "frame"));
        var cube = Child("Box", "Cube");
        Assert.True(cube.localScale == new Vector3(2, 3, 4));
        Assert.Null(cube.GetComponent<Collider>());
        Assert.Equal(new Color(0.3f, 0.8f, 0.3f, 0.3f), cube.GetComponent<MeshRenderer>().material.color);
        Assert.Equal("Sprites/Default", cube.GetComponent<MeshRenderer>().material.shader.name);
        Assert.True(Child("Ball", "Sphere").localScale == new Vector3(4, 4, 4));
        Assert.Equal(Quaternion.Euler(0, 0, 90).ToString(), Child("Pill", "Capsule").localRotation.ToString());
        Assert.Equal(0, GameObject.Find("Off").transform.childCount);
        Assert.Equal(0, GameObject.Find("Mesh").transform.childCount);
    }

    [Fact]
    public void TestColPutsASphereAtCornerFive()
    {
        // The box collider keeps its default unit size at the origin, so the expected point is the
        // corner lying half a unit below on every axis.
        Play.Run(Empty("new Box", "add Box BoxCollider", "add Box testCol", "frame"));
        Assert.True(GameObject.Find("Sphere(Clone)").transform.position == new Vector3(-0.5f, -0.5f, -0.5f));
    }

    [Fact]
    public void TestPosiMovesTheCentreToTheOrigin()
    {
        // C starts at (3,1,0) under P, and it must end at the origin with that position logged to
        // two decimals.
        var output = Play.Run(Empty("new P", "new C P", "add C BoxCollider", "set C Transform position 3,1,0", "add P testPosi", "frame"));
        Assert.True(GameObject.Find("C").transform.position == Vector3.zero);
        Assert.Equal("(0.00, 0.00, 0.00)\n", output);
    }

    [Fact]
    public void TestPositionKeepsTheCentre()
    {
        Play.Run(Empty("new P", "new C P", "add C BoxCollider", "set C Transform position 3,1,0", "add P testPosition", "frame"));
        Assert.True(GameObject.Find("P").GetComponent<testPosition>().position == new Vector3(3, 1, 0));
    }

    [Fact]
    public void TestPositionFollowKeepsARedSphereAtTheCentre()
    {
        // C is moved to (4,5,6) only after two frames. The sphere must have followed it by the
        // last frame, with scale 2 and red colour.
        Play.Run(Empty("new F", "new C F", "add C BoxCollider", "set C Transform position 1,2,3", "add F testPositionFollow", "frame 2", "set C Transform position 4,5,6", "frame"));
        var sphere = Play.Named("Sphere(Clone)").Single().transform;
        Assert.True(sphere.position == new Vector3(4, 5, 6));
        Assert.True(sphere.localScale == new Vector3(2, 2, 2));
        Assert.Equal(Color.red, sphere.GetComponent<MeshRenderer>().material.color);
    }

    [Fact]
    public void TestRollTurnsItsTargetAboutItsCentreWhenToggleIsOn()
    {
        // Cube0 at (2,0,0) and Cube1 at the origin have unit boxes whose joint centre is (1,0,0).
        // Cube0's offset (1,0,0), turned a quarter turn about y, becomes (0,0,−1), so Cube0 ends
        // at (1,0,−1). X is logged first, then the position before the turn and after it.
        var output = Play.Run(Empty("new Toggle", "add Toggle Toggle", "new Group", "new Cube0 Group", "add Cube0 BoxCollider", "set Cube0 Transform position 2,0,0",
            "new Cube1 Group", "add Cube1 BoxCollider", "new Pivot", "add Pivot testRoll", "set Pivot testRoll TargetObject Group", "set Pivot testRoll Cube0 Cube0",
            "frame", "click Toggle", "frame"));
        Assert.Equal("X\n(2.00, 0.00, 0.00)\n(1.00, 0.00, -1.00)\n", output);
        Assert.True(GameObject.Find("Cube0").transform.position == new Vector3(1, 0, -1));
    }

    [Fact]
    public void MouseScrollLogsTheWheel()
    {
        // The wheel value 0.5 is logged in the frame it is sent, and 0 in the next frame.
        Assert.Equal("0.5\n0\n", Play.Run(Empty("new M", "add M MouseScroll", "scroll 0.5", "frame")));
    }

    [Fact]
    public void TestVal2LogsTestValsFrameCount()
    {
        // Over three frames TestVal2 logs 1, 2 and 3 in turn.
        Assert.Equal("1\n2\n3\n", Play.Run(Empty("new V", "add V TestVal", "add V TestVal2", "frame 3")));
    }

    [Fact]
    public void SortLogsEachChildsLabel()
    {
        // Three children T0 to T2 go under List, each holding a B child and an L child with a Text
        // label. The menu command runs the sort component's "Sort game object" item, which must
        // log the labels in child order.
        var commands = new[] { "first", "second", "third" }.SelectMany((text, i) => new[] { $"new T{i} List", $"new B{i} T{i}", $"new L{i} T{i}", $"add L{i} Text", $"set L{i} Text text {text}" });
        Assert.Equal("first\nsecond\nthird\n", Play.Run(Empty(new[] { "new List" }.Concat(commands).Concat(new[] { "add List sort", "menu List sort Sort game object" }).ToArray())));
    }
}
