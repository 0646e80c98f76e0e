/*
 * Tests the login flow and the brain atlas loading, each by running Play command lists against the
 * server that Play.Site starts and then checking the scene name, the received URL list, the
 * objects found and the output. Play.Login gives the commands for one user's login. The first test
 * checks that a later login keeps the scene and that a login without the server loads no model.
 * The second checks the progress text, the order, placement and set-up of the three atlas regions,
 * and which region each user model ends up under.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AppTests
{
    [Fact]
    public void LoginKeepsTheUsersModelListAndLoadsTheSampleScene()
    {
        // The server lives only inside this using block, so the login at the end runs against no
        // server: the scene still loads, but no 1_a.obj model appears.
        using (Play.Site())
        {
            Play.Run(Play.Login("user_1"));
            Assert.Equal("Scenes/SampleScene", Engine.SceneName);
            Assert.Equal("http://127.0.0.1:8000/media/user_1/1_a.obj\nhttp://127.0.0.1:8000/media/user_1/2_b.obj\n", inputI.urls);

            // Two further logins run while the server is still up: one as user_9 and one that only
            // clicks Login and waits five frames. Both must end in the sample scene with an empty
            // URL list and still exactly three atlas regions.
            foreach (var commands in new[] { Play.Login("user_9"), new[] { "click Login", "frame 5" } })
            {
                Play.Run(commands);
                Assert.Equal("Scenes/SampleScene", Engine.SceneName);
                Assert.Equal("", inputI.urls);
                Assert.Equal(3, GameObject.Find("AtlasBRAIN").transform.childCount);
            }
        }
        Play.Run(Play.Login("user_1"));
        Assert.Equal("Scenes/SampleScene", Engine.SceneName);
        Assert.Empty(Play.Named("1_a.obj"));
    }

    [Fact]
    public void TheAtlasAndTheUsersModelsLoadUnderAtlasBrain()
    {
        using var site = Play.Site();
        // Only the first three login commands run, then two frames, so the loader is checked
        // partway through and must show 1/2 before the full run reaches 2/2.
        Play.Run(Play.Login("user_1").Take(3).Append("frame 2").ToArray());
        Assert.Equal("1/2", GameObject.Find("ObjGen").GetComponent<Text>().text);

        Play.Run(Play.Login("user_1"));
        Assert.Equal("2/2", GameObject.Find("ObjGen").GetComponent<Text>().text);
        var atlas = GameObject.Find("AtlasBRAIN").transform;
        // Region 3 comes first. Regions 1 and 2 must lie 0.3 from it in opposite directions, which
        // the next assertion checks by requiring the offsets on both sides to be equal.
        Assert.Equal(new[] { "3_Frontal_Sup_2_L", "1_Precentral_L", "2_Precentral_R" }, Enumerable.Range(0, 3).Select(i => atlas.GetChild(i).name));
        var centre = atlas.GetChild(0).position;
        Assert.Equal(0.3f, Vector3.Distance(atlas.GetChild(1).position, centre), 3);
        Assert.Equal(centre - atlas.GetChild(1).position, atlas.GetChild(2).position - centre);
        for (int i = 0; i < 3; i++)
        {
            var region = atlas.GetChild(i);
            Assert.False(region.gameObject.activeSelf);
            Assert.Equal(Vector3.one * 0.01f, region.localScale);
            var mesh = region.GetChild(0).gameObject;
            Assert.True(mesh.CompareTag("Player"));
            Assert.NotNull(mesh.GetComponent<BoxCollider>());
            Assert.NotNull(mesh.GetComponent<ObjectClick>());
            Assert.Equal(Color.white, mesh.GetComponent<MeshRenderer>().material.color);
        }
        foreach (var (model, region) in new[] { ("1_a.obj", "1_Precentral_L"), ("2_b.obj", "2_Precentral_R") })
        {
            var loaded = Play.Named(model).Single();
            Assert.Equal(region, loaded.transform.parent.name);
            Assert.Equal(Color.green, loaded.GetComponentsInChildren<MeshRenderer>(true).Single().material.color);
        }

        // The login as user_2 must put the message for the unparsable 'x' in the output.
        // Afterwards 1_a.obj is still under 1_Precentral_L and the atlas still holds three
        // regions.
        var output = Play.Run(Play.Login("user_2"));
        Assert.Contains("The input string 'x' was not in a correct format.", output);
        Assert.Equal("1_Precentral_L", Play.Named("1_a.obj").Single().transform.parent.name);
        Assert.Equal(3, GameObject.Find("AtlasBRAIN").transform.childCount);
    }
}
