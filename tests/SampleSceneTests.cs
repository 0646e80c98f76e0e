/*
 * Each test replays text commands through Play.Run, starting with Play.Sample's login click, which
 * loads the atlas without a site, and then inspects the objects left in the scene. Every Run is a
 * separate sequence, so a test that calls it several times checks independent runs. The tests rely
 * on the regions 1_Precentral_L, 2_Precentral_R and 3_Frontal_Sup_2_L and on their toggles,
 * addressed as genb(Clone)#n. Vector3 == in Unity allows a tiny tolerance, which is why exact
 * positions can be compared.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SampleSceneTests
{
    /// <summary>
    /// Opens the panels of regions #1 and #2, drags them to (300,300) and (700,300), presses
    /// anker#1, moves the mouse to (500,500), presses anker#2 and runs two frames; Take(6) stops
    /// before anker#2 is pressed, and Skip(4) repeats only the connecting steps.
    /// </summary>
    static readonly string[] Connect =
    {
        "click genb(Clone)#1", "click genb(Clone)#2", "drag Contents(Clone)#1 300 300", "drag Contents(Clone)#2 700 300",
        "down anker#1", "move 500 500", "down anker#2", "frame 2"
    };

    static Vector3 Centre(GameObject g) => Viewer.GetCenterPosition(g.transform);
    /// <summary>
    /// Panels that have not been opened sit under Sub, so only the copy parented to Canvas is
    /// measured.
    /// </summary>
    static Vector3 Position(string name) => Play.Named(name).Single(g => g.transform.parent.name == "Canvas").transform.position;

    [Fact]
    public void TheSliderSpreadsTheRegionsFromTheCentre()
    {
        // With the slider at 0.5, the middle region stays at the origin while the Precentral
        // regions land at x = -0.6 and x = 0.6.
        Play.Run(Play.Sample("set Slider Slider value 0.5", "frame"));
        Assert.True(Play.Region("3_Frontal_Sup_2_L").transform.position == Vector3.zero);
        Assert.True(Play.Region("1_Precentral_L").transform.position == new Vector3(-0.6f, 0, 0));
        Assert.True(Play.Region("2_Precentral_R").transform.position == new Vector3(0.6f, 0, 0));
    }

    [Fact]
    public void AnAxisTurnsEachRegionBackToItsSavedOrientation()
    {
        Play.Run(Play.Sample("click y", "click x", "click x"));
        // The product applies the turn about back first, then the turn about left; rotations are
        // compared as strings so float noise below the printed precision is ignored.
        var saved = Quaternion.AngleAxis(90, Vector3.left) * Quaternion.AngleAxis(90, Vector3.back);
        Assert.All(GameObject.Find("AtlasBRAIN").GetComponentsInChildren<BoxCollider>(true), c => Assert.Equal(saved.ToString(), c.transform.parent.rotation.ToString()));
        Assert.True(GameObject.Find("x").GetComponent<Toggle>().isOn);
        Assert.False(GameObject.Find("y").GetComponent<Toggle>().isOn);
    }

    [Fact]
    public void ARegionsToggleShowsItAndMovesItsPanelOntoTheCanvas()
    {
        // Toggle #1 is the second label, Precentral_L, since the labels drop the numeric prefix of
        // the region names.
        Play.Run(Play.Sample("click genb(Clone)#1"));
        Assert.Equal(new[] { "Frontal_Sup_2_L", "Precentral_L", "Precentral_R" }, Play.Named("genb(Clone)").Select(t => t.GetComponentInChildren<Text>().text));
        Assert.True(Play.Region("1_Precentral_L").activeSelf);
        Assert.False(Play.Region("2_Precentral_R").activeSelf);
        var panel = Play.Named("Contents(Clone)").Single(p => p.transform.parent.name == "Canvas");
        Assert.Equal("Precentral_L", panel.GetComponentInChildren<Text>().text);
        Assert.Equal(Color.red, Play.Mesh("1_Precentral_L").GetComponent<MeshRenderer>().material.GetColor("_EmissionColor"));

        // A second click hides the region again and returns every panel to Sub.
        Play.Run(Play.Sample("click genb(Clone)#1", "click genb(Clone)#1"));
        Assert.False(Play.Region("1_Precentral_L").activeSelf);
        Assert.All(Play.Named("Contents(Clone)"), p => Assert.Equal("Sub", p.transform.parent.name));

        Play.Run(Play.Sample("click ChengeView"));
        Assert.All(GameObject.Find("AtlasBRAIN").GetComponentsInChildren<ObjectClick>(true), o => Assert.True(o.transform.parent.gameObject.activeSelf));
    }

    [Fact]
    public void SelectGraphAddsANamedGraphToggle()
    {
        Play.Run(Play.Sample("set GraphName InputField text g2", "click SelectGraph"));
        var graph = Play.Named("GraphsToggle(Clone)").Single();
        Assert.Equal("g2", graph.GetComponentInChildren<Text>().text);
        Assert.Same(GameObject.Find("SelectGraphs").GetComponent<ToggleGroup>(), graph.GetComponent<Toggle>().group);
        Assert.Equal(1, graph.GetComponentInChildren<LineColor>().color.a);
        Assert.Equal(2, GameObject.Find("SelectGraph").GetComponent<SelectGraph>().GraphsGuideLines.Count);
    }

    [Fact]
    public void TwoAnkersConnectTheirRegionsInTheSelectedGraph()
    {
        // The guide starts at the first panel's anker (300,300) and stretches to the mouse, so its
        // height is √(200²+200²) − 1 ≈ 281.84.
        Play.Run(Play.Sample(Connect.Take(6).ToArray()));
        var guide = Play.Named("GuideLine(Clone)").Single().GetComponent<RectTransform>();
        Assert.True(guide.position == new Vector3(300, 300, 0));
        Assert.Equal(Vector2.Distance(new Vector2(300, 300), new Vector2(500, 500)) - 1, guide.sizeDelta.y, 3);

        // After the first connection, graph g2 is created and selected, and the same two ankers
        // are connected again in it.
        Play.Run(Play.Sample(Connect.Concat(new[] { "set GraphName InputField text g2", "click SelectGraph", "click GraphsToggle(Clone)#0" }).Concat(Connect.Skip(4)).ToArray()));
        guide = Play.Named("GuideLine(Clone)")[0].GetComponent<RectTransform>();
        Assert.True(guide.position == new Vector3(300, 300, 0));
        // The second guide spans (300,300) to (700,300): 400 − 1 = 399.
        Assert.Equal(399, guide.sizeDelta.y, 3);
        var lines = Play.Named("Line(Clone)").Select(l => l.GetComponent<LineRenderer>()).ToList();
        // The first graph's line is red, while the g2 line takes the colour of its toggle and
        // starts at a different point.
        Assert.Equal(Color.red, lines[0].material.color);
        Assert.Equal(Play.Named("GraphsToggle(Clone)")[0].GetComponentInChildren<LineColor>().color, lines[1].material.color);
        Assert.True(lines[0].GetPosition(0) == Centre(Play.Region("1_Precentral_L")));
        Assert.True(lines[0].GetPosition(1) == Centre(Play.Region("2_Precentral_R")));
        Assert.True(lines[1].GetPosition(0) != lines[0].GetPosition(0));
        Assert.Equal(Color.blue, Play.Mesh("1_Precentral_L").GetComponent<MeshRenderer>().material.color);
        Assert.Equal(Color.blue, Play.Mesh("2_Precentral_R").GetComponent<MeshRenderer>().material.color);
    }

    [Fact]
    public void ClickingAGuideLineRemovesItsConnection()
    {
        Play.Run(Play.Sample(Connect.Append("click GuideLine(Clone)").Append("frame 2").ToArray()));
        Assert.Empty(Play.Named("GuideLine(Clone)"));
        Assert.Empty(Play.Named("Line(Clone)"));
        Assert.Equal(Color.white, Play.Mesh("1_Precentral_L").GetComponent<MeshRenderer>().material.color);
        Assert.Equal(Color.white, Play.Mesh("2_Precentral_R").GetComponent<MeshRenderer>().material.color);
    }

    [Fact]
    public void TheCameraZoomsOrbitsAndTurnsBackToTheBrain()
    {
        // Each case pairs commands with the expected camera offset from BRAINPos. Q adds 1 to the
        // distance of 5 and W takes 1 away, yet five W presses stop at 1. A scroll over ScrollView
        // leaves the zoom alone, and a 200-pixel drag with button 1 orbits 0.4 rad.
        foreach (var (commands, offset) in new[]
        {
            (new string[0], new Vector3(5, 0, 0)), (new[] { "key Q" }, new Vector3(6, 0, 0)), (new[] { "key Q", "key W" }, new Vector3(5, 0, 0)),
            (new[] { "scroll 1" }, new Vector3(4, 0, 0)), (Enumerable.Repeat("key W", 5).ToArray(), new Vector3(1, 0, 0)), (new[] { "enter ScrollView", "scroll 1" }, new Vector3(5, 0, 0)),
            (new[] { "mouse 1 100 100", "move 300 100" }, new Vector3(5 * Mathf.Cos(0.4f), 0, -5 * Mathf.Sin(0.4f))),
            (new[] { "click ChengeView", "click 1_Precentral_L/Precentral_L", "mouse 2 0 0" }, new Vector3(5, 0, 0))
        })
        {
            Play.Run(Play.Sample(commands));
            var camera = GameObject.Find("Camera").transform;
            var centre = Centre(GameObject.Find("BRAINPos"));
            // The offset must match to three decimals, and the camera must face the centre.
            Assert.Equal(0, Vector3.Distance(camera.position - centre, offset), 3);
            Assert.True(camera.forward == (centre - camera.position).normalized);
        }
        // Only the last case's run is checked here: button 2 brings the target back to BRAINPos
        // and the region back to white.
        Assert.Equal("BRAINPos", GameObject.Find("ThisTarget").GetComponent<Text>().text);
        Assert.Equal(Color.white, Play.Mesh("1_Precentral_L").GetComponent<MeshRenderer>().material.color);
    }

    [Fact]
    public void ClickingARegionLooksAtIt()
    {
        // Picking a second region turns the first white again, marks the new one yellow, names it
        // and aims the camera at it.
        Play.Run(Play.Sample("click ChengeView", "click 1_Precentral_L/Precentral_L", "click 2_Precentral_R/Precentral_R"));
        Assert.Equal(Color.white, Play.Mesh("1_Precentral_L").GetComponent<MeshRenderer>().material.color);
        Assert.Equal(Color.yellow, Play.Mesh("2_Precentral_R").GetComponent<MeshRenderer>().material.color);
        Assert.Equal("Precentral_R", GameObject.Find("ThisTarget").GetComponent<Text>().text);
        var camera = GameObject.Find("Camera").transform;
        Assert.True(camera.forward == (Centre(Play.Mesh("2_Precentral_R")) - camera.position).normalized);
    }

    [Fact]
    public void PanelsMoveWithTheMouseButNotWhileConnecting()
    {
        Play.Run(Play.Sample("click genb(Clone)#1", "drag Contents(Clone)#1 300 300"));
        Assert.True(Position("Contents(Clone)") == new Vector3(300, 300, 0));

        // Dragging Button#1 carries the panel to (700,100); once anker#1 is held, the panel drag
        // is ignored.
        Play.Run(Play.Sample("click genb(Clone)#1", "drag Button#1 700 100", "down anker#1", "drag Contents(Clone)#1 100 100"));
        Assert.True(Position("Contents(Clone)") == new Vector3(700, 100, 0));
    }

    [Fact]
    public void EscapeEndsThePlayer()
    {
        // After Escape, the Login click has no effect, so the scene stays Login.
        Play.Run("key Escape", "click Login", "frame 5");
        Assert.Equal("Login", Engine.SceneName);
    }
}
