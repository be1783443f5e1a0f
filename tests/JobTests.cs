/*
 * xUnit tests drive a Play instance through the same text commands the example reads and check
 * both scene objects and printed text. The constructor sends Console output into a StringWriter,
 * empties the in-memory session flags, assets and selection, and then Start clears the scene and
 * builds a new Play with one frame run. Printed empties that buffer first, so it returns only what
 * one command wrote. Because the stubs keep all of this in static state, parallel test runs are
 * switched off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEditor;
using UnityEditor.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    readonly StringWriter output = new StringWriter();
    Play play;

    public JobTests()
    {
        Console.SetOut(output);
        SessionState.bools.Clear();
        AssetDatabase.assets.Clear();
        Selection.objects = new Object[0];
        Start(false);
    }

    void Start(bool serverBuild)
    {
        // NewScene destroys every object left by an earlier test from the stub's static object
        // list.
        EditorSceneManager.NewScene();
        play = new Play(serverBuild);
        // One frame has Start run on the menu, audio and network objects before a test acts.
        play.Do("frames 1");
    }

    /// <summary>
    /// Inactive objects are skipped, so the player template is never counted.
    /// </summary>
    static Movements[] Players => Object.FindObjectsOfType<Movements>();

    string Printed(string command)
    {
        output.GetStringBuilder().Clear();
        play.Do(command);
        return output.ToString();
    }

    [Fact]
    public void MenuPicksTheColourKeepsTheNameAndPlaysSounds()
    {
        // Swatch 2 is the blue one, and picking it plays the ChangeColor clip and moves the marker
        // onto it.
        Assert.Contains("Play ChangeColor", Printed("color 2"));
        Assert.Equal(play.Swatches[2].color, (Color)ColorHolder.Instance._Color);
        Assert.Equal(play.Swatches[2].transform.position, play.Marker.transform.position);
        play.Do("name Ann");
        Assert.Equal("Ann", ColorHolder.Instance.name);
        Assert.Contains("Play HoverOverColors", Printed("hover"));
    }

    [Fact]
    public void PreviewTakesTheChosenColourInEachType()
    {
        play.Do("color 1");
        // Swatch 1 is green, and each of the three preview targets must take it.
        Assert.Equal(Color.green, play.Preview.color);
        Assert.Equal(Color.green, play.Preview.GetComponent<Button>().colors.highlightedColor);
        Assert.Equal(Color.green, play.Preview.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void LaterColorHolderDestroysItself()
    {
        var first = ColorHolder.Instance;
        var copy = new GameObject("Copy").AddComponent<ColorHolder>();
        // After one frame the second holder must be destroyed, which makes its bool conversion
        // false, while Instance still refers to the first holder.
        PlayerLoop.Run(1);
        Assert.False(copy);
        Assert.Same(first, ColorHolder.Instance);
    }

    [Fact]
    public void PlayAudioPlaysTheEntrysClipWithItsVolumeAndPitch()
    {
        AudioManager.Instance.PlayAudio(AudioManager.AudioName.HoverOverButtons);
        // Play gives enum value 0 volume (0+1)/4 = 0.25 and pitch 1 + 0/2 = 1, the numbers this
        // test expects for HoverOverButtons.
        Assert.Contains("Play HoverOverButtons volume 0.25 pitch 1", output.ToString());
    }

    [Fact]
    public void SessionButtonsStartJoinAndLeave()
    {
        // Joining with no server only logs. A server alone spawns no player, joining adds one, and
        // disconnecting destroys it along with its name tag.
        Assert.Contains("No server to join", Printed("join"));
        play.Do("server");
        Assert.Empty(Players);
        play.Do("join");
        var nameTag = Assert.Single(Players).GetNameUIGameObject();
        play.Do("disconnect");
        Assert.Empty(Players);
        Assert.False(nameTag);
        // A rebuilt server build is expected to be able to take a join after its first frame
        // without a server command.
        Start(true);
        play.Do("join");
        Assert.NotNull(play.Local);
    }

    [Fact]
    public void PlayersCarryTheirTagColourAndName()
    {
        play.Do("color 0");
        play.Do("name Ann");
        // Host spawns the owned player and friend spawns an unowned copy, so the two must end up
        // with different tags.
        play.Do("host");
        play.Do("friend");
        var nameTag = play.Local.GetNameUIGameObject();
        Assert.Equal("Player", play.Local.tag);
        Assert.Equal(Color.red, play.Local.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
        Assert.Equal(Color.red, nameTag.GetComponent<Image>().color);
        Assert.Equal("Ann", nameTag.GetComponent<TMP_Text>().text);
        // The name tag must have left the player's hierarchy by now.
        Assert.Null(nameTag.transform.parent);
        Assert.Equal("FriendPlayer", Players.Single(p => !p.hasAuthority).tag);
    }

    [Fact]
    public void PlayerWalksTheWayOfTheMoveValue()
    {
        play.Do("host");
        play.Do("move -1");
        // The move command itself runs a frame, so eleven frames pass in all.
        play.Do("frames 10");
        Assert.Equal(-1.1, play.Local.transform.position.x, 3);
    }

    [Fact]
    public void JumpsOnceFromTheGroundAndOnceInTheAirUntilLanding()
    {
        play.Do("host");
        // Sixty frames let the player fall from y 3 onto the ground before it jumps.
        play.Do("frames 60");
        var body = play.Local.GetComponent<Rigidbody2D>();
        for (var landing = 0; landing < 2; landing++)
        {
            // From the ground and once in the air the jump must set vertical speed to 8, the
            // JumpPower given in Play. A third jump must not, and 200 frames of landing must reset
            // this for the next round.
            play.Do("jump");
            Assert.Equal(8, body.velocity.y);
            play.Do("frames 10");
            play.Do("jump");
            Assert.Equal(8, body.velocity.y);
            play.Do("frames 10");
            play.Do("jump");
            Assert.True(body.velocity.y < 8);
            play.Do("frames 200");
        }
    }

    [Fact]
    public void NameTagAndCameraFollowThePlayer()
    {
        play.Do("host");
        play.Do("move 1");
        play.Do("frames 30");
        var player = play.Local.transform;
        var camera = Object.FindObjectsOfType<FollowThePlayer>().Single();
        Assert.Null(camera.transform.parent);
        // Both followers are compared after 30 frames of moving right, once the player has had
        // time to move.
        Assert.Equal(player.position + new Vector3(0, 1), play.Local.GetNameUIGameObject().transform.position);
        Assert.Equal(player.position - new Vector3(0, 0, 10), camera.transform.position);
    }

    [Fact]
    public void GroundGizmoIsGreenOnTheGroundAndRedInTheAir()
    {
        play.Do("host");
        play.Do("frames 60");
        Assert.Contains(Color.green.ToString(), Printed("gizmos"));
        play.Do("jump");
        play.Do("frames 5");
        // Five frames after a jump the player is airborne, so the gizmo colour must change from
        // green to red.
        Assert.Contains(Color.red.ToString(), Printed("gizmos"));
    }

    [Fact]
    public void EditorLoadSelectsTheReadmeAndLoadsTheLayoutOncePerSession()
    {
        // Without a readme nothing is selected. A first load selects the readme, loads its layout
        // and marks it dirty.
        Assert.Contains("Couldn't find a readme", Printed("editor"));
        Assert.Empty(Selection.objects);
        SessionState.bools.Clear();
        play.Do("readme Mirror");
        Assert.Contains("Layout loaded: Assets/Mirror/Editor/Layout.wlt\nReadme marked dirty", Printed("editor"));
        Assert.True(((Readme)Assert.Single(Selection.objects)).loadedLayout);
        Selection.objects = new Object[0];
        // A second load in the same session selects nothing. After the session flags are cleared
        // the readme is selected again, but the layout is not reloaded because loadedLayout is
        // already true.
        play.Do("editor");
        Assert.Empty(Selection.objects);
        SessionState.bools.Clear();
        Assert.DoesNotContain("Layout loaded", Printed("editor"));
        Assert.Single(Selection.objects);
    }

    [Fact]
    public void HelpMirrorSelectsTheReadme()
    {
        play.Do("readme Mirror");
        play.Do("menu");
        // CreateAsset named the readme after its file, so it is called Readme.
        Assert.Equal("Readme", Assert.Single(Selection.objects).name);
    }

    [Fact]
    public void InspectorDrawsTheSectionsAndOpensAClickedLink()
    {
        play.Do("readme Mirror");
        play.Do("section Start|Read the docs|Docs|https://mirror.example");
        play.Do("menu");
        var drawn = Printed("inspect");
        // The sizes come from the font size each label style carries, printed by GUILayout.Label.
        // Only the clicked label opens its url.
        Assert.Contains("Mirror (size 26)\nStart (size 18)\nRead the docs (size 14)\n[Docs]", drawn);
        Assert.DoesNotContain("Open", drawn);
        Assert.Contains("Open https://mirror.example", Printed("inspect Docs"));
    }

    [Fact]
    public void ShowTutorialLoadsTheTutorialLayout()
    {
        Assert.Contains("Layout loaded: Assets/Mirror/Editor/LayoutTutorial.wlt", Printed("tutorial"));
    }
}
