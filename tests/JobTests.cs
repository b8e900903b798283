/*
 * Drives GameScene the way a user would: play feeds it typed commands such as touch, drag,
 * release, button and timed waits, and fails the test on any command the scene refuses. Each test
 * then checks positions, animator flags, resource amounts, labels and models. said runs commands
 * while Console.Out points to a StringWriter, so sounds and log lines can be checked as text.
 * near, stick and icon each fold a common check into one call. The scene keeps its state between
 * commands, so each later step starts where the earlier ones left the player.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test a job of ../shared/JOBS.md, each through the example's scene and the commands a user
/// types. The engine stand-in is one shared world, so the tests of this class run one at a time.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Each drag lies 100 pixels right, left, up or down of the point 200 200 that most tests touch
    /// first. The fixed stick below reads 50 pixels as 0.5, so 100 pixels is a full tilt along one
    /// axis.
    /// </summary>
    const string right = "drag 300 200";
    const string left = "drag 100 200";
    const string up = "drag 200 300";
    const string down = "drag 200 100";

    [Fact]
    public void StickWalksThePlayerAndTheCameraFollows()
    {
        // Half a second at full right tilt moves the player 2 units along x. The camera keeps an
        // offset of 5 up and 5 back from the player.
        GameScene scene = play(new GameScene(), "touch 200 200", right, "wait 0.5");
        Transform player = scene.player.transform;
        near(new Vector3(2, 0, 0), player.position);
        near(new Vector3(2, 5, -5), scene.camera.transform.position);
        Assert.True(scene.animator.GetBool("isWalking"));
        // After release the player stays where it stopped and keeps facing the way it walked.
        play(scene, "release", "wait 0.1");
        near(new Vector3(2, 0, 0), player.position);
        near(Vector3.right, player.forward);
        Assert.False(scene.animator.GetBool("isWalking"));
    }

    [Fact]
    public void SticksPlaceTheirBackgroundAndMeasureTheFinger()
    {
        // The fixed background stays at 200 200. A touch 50 pixels to its right is half of the
        // 100-pixel range, which gives Horizontal 0.5.
        GameScene scene = play(new GameScene("fixed"), "touch 250 200");
        stick(scene, 200, 200, true, 0.5f, 0);
        // The finger at 200, 200 from the centre lies past the range, so the input is clamped to
        // length 1: 0.71 on each axis.
        play(scene, "drag 400 400");
        stick(scene, 200, 200, true, 0.71f, 0.71f);
        // The axis options only zero the other axis and do not rescale, so the kept axis stays at
        // 0.71.
        scene.stick.axisOptions = AxisOptions.Horizontal;
        stick(scene, 200, 200, true, 0.71f, 0);
        scene.stick.axisOptions = AxisOptions.Vertical;
        stick(scene, 200, 200, true, 0, 0.71f);
        // Release zeroes the input, but the fixed background stays shown in place.
        play(scene, "release");
        stick(scene, 200, 200, true, 0, 0);

        // A floating background is hidden until a touch places it at the finger and stays where it
        // was placed. A drag of 200 pixels is clamped to 1, and release hides it again.
        scene = new GameScene("floating");
        stick(scene, 200, 200, false, 0, 0);
        play(scene, "touch 300 300", "drag 350 300");
        stick(scene, 300, 300, true, 0.5f, 0);
        play(scene, "drag 500 300");
        stick(scene, 300, 300, true, 1, 0);
        play(scene, "release");
        stick(scene, 300, 300, false, 0, 0);

        // Past the move threshold the dynamic background follows the finger.
        scene = play(new GameScene("dynamic"), "touch 300 300", "drag 450 300");
        // The finger is 150 pixels from the touch, 50 past the 100-pixel range, so the background
        // moves 50 to 350 and the input stays 1.
        stick(scene, 350, 300, true, 1, 0);
        play(scene, "release");
        stick(scene, 350, 300, false, 0, 0);

        // The variable stick is checked in each of the three modes against the same numbers as the
        // plain sticks above.
        stick(play(new GameScene("variable", "fixed"), "touch 300 200"), 200, 200, true, 1, 0);
        stick(play(new GameScene("variable", "floating"), "touch 300 300", "drag 450 300"), 300, 300, true, 1, 0);
        scene = play(new GameScene("variable", "dynamic"), "touch 300 300", "drag 450 300");
        stick(scene, 350, 300, true, 1, 0);
        play(scene, "release");
        stick(scene, 350, 300, false, 0, 0);
    }

    [Fact]
    public void ButtonPicksWhatThePlayerTouchesAndDropsItUnderThePlayer()
    {
        // Half a second to the left brings the player to x -2, onto WoodA, before the first
        // button.
        GameScene scene = play(new GameScene(), "touch 200 200", left, "wait 0.5", "release");
        ResourceBase wood = scene.woodA;
        Assert.Contains("(sound: pick-drop)", said(scene, "button", "wait 0.04"));
        Assert.Equal("PickSlot", wood.transform.parent.gameObject.name);
        near(Vector3.zero, wood.transform.localPosition);
        Assert.False(wood.textAmount.activeSelf);
        Assert.True(scene.animator.GetBool("isCarrying"));

        // The second button drops the wood with no parent at the player's position.
        Assert.Contains("(sound: pick-drop)", said(scene, "button", "wait 0.04"));
        Assert.Null(wood.transform.parent);
        near(new Vector3(-2, 0, 0), wood.transform.position);
        Assert.False(scene.animator.GetBool("isCarrying"));

        // A second of walking right takes the player from -2 to 2, onto the axe. Once picked, the
        // axe sits at a small offset from its new parent, and when dropped it lies 0.2 above the
        // ground.
        play(scene, "touch 200 200", right, "wait 1", "release", "button");
        near(new Vector3(0.08f, 0.1f, 0.08f), scene.axe.transform.localPosition);
        play(scene, "button");
        near(new Vector3(2, 0.2f, 0), scene.axe.transform.position);
    }

    [Fact]
    public void CarriedStackTakesWhatFitsFromPilesOfItsType()
    {
        // WoodA (4) is picked, then the walk passes StoneA (5) and takes all of WoodB (2).
        GameScene scene = play(new GameScene(), "touch 200 200", left, "wait 0.5", "button", "wait 1");
        // The stone keeps its 5 because only piles of the carried type are taken. WoodB, emptied,
        // is destroyed and so compares equal to null.
        Assert.Equal(5, scene.stoneA.amount);
        Assert.Equal(6, scene.woodA.amount);
        Assert.True(scene.woodB == null);

        // WoodC (8) gives only the 4 that fit under maxStacked 10.
        play(scene, "wait 0.5");
        // 6 plus the 4 that fit gives 10, and WoodC keeps 8 - 4 = 4.
        Assert.Equal(new[] { "10", "4" }, new[] { scene.woodA, scene.woodC }.Select(r => label(r).text));
        // Walking off WoodC and back with a full stack leaves both amounts as they were.
        play(scene, right, "wait 0.5", left, "wait 0.5");
        Assert.Equal(new[] { 10, 4 }, new[] { scene.woodA.amount, scene.woodC.amount });
    }

    [Fact]
    public void LabelsShowOnTouchOrAlwaysAndFaceTheCamera()
    {
        // The label of a loose pile starts hidden, while a platform's stone shows its label from
        // the start.
        GameScene scene = new GameScene();
        Assert.False(scene.woodA.textAmount.activeSelf);
        Assert.True(scene.stoneOnPlatform.textAmount.activeSelf);
        play(scene, "touch 200 200", left, "wait 0.5");
        Transform text = scene.woodA.textAmount.transform;
        Assert.True(text.gameObject.activeSelf);
        // The label's forward points from the label toward the camera.
        near((scene.camera.transform.position - text.position).normalized, text.forward);
        play(scene, right, "wait 0.5");
        Assert.False(text.gameObject.activeSelf);
    }

    [Fact]
    public void MiningWithTheRightToolLeavesItsOutput()
    {
        // The axe does not mine the rock.
        GameScene scene = play(new GameScene("fixed"), "touch 200 200", right, "wait 0.5", "button", "wait 0.5", down, "wait 0.5", "release", "wait 2.1");
        Assert.True(scene.rock != null);
        Assert.False(scene.animator.GetBool("isMiningStone"));

        // Walking into the tree's area with the axe starts the wood mining, with sound, animator
        // flag and particles.
        Assert.Contains("(sound: mining-tree)", said(scene, "touch 200 200", left, "wait 0.5", "release", "wait 1"));
        Assert.True(scene.animator.GetBool("isMiningWood"));
        Assert.True(scene.tree.particleWhenMining.isPlaying);

        // Leaving before 2 s cancels.
        play(scene, "touch 200 200", up, "wait 0.5", "release", "wait 1.5");
        Assert.False(scene.animator.GetBool("isMiningWood"));
        Assert.False(scene.tree.particleWhenMining.isPlaying);
        Assert.True(scene.tree != null);

        // Staying 2.1 s, past the 2 s the mining takes, fells the tree. Single asserts that
        // exactly one Wood clone and one stump clone appear.
        play(scene, "touch 200 200", down, "wait 0.5", "release", "wait 2.1");
        Assert.True(scene.tree == null);
        Assert.False(scene.animator.GetBool("isMiningWood"));
        ResourceBase wood = Object.FindObjectsOfType<ResourceBase>().Single(r => r.gameObject.name == "Wood(Clone)");
        Assert.Equal(2, wood.amount);
        near(new Vector3(2, 0, -2), wood.transform.position);
        near(new Vector3(2, 0, -2), Object.FindObjectsOfType<Transform>().Single(t => t.gameObject.name == "Stump(Clone)").position);
    }

    [Fact]
    public void PlatformSumsStacksByTypeAndTakesOnlyWholeCosts()
    {
        GameScene scene = play(new GameScene(), "wait 0.04");
        BuildPlatform platform = scene.buildingPlatform;
        List<ResourceBase> twoWood = new List<ResourceBase> { scene.woodPrefab };
        // The wood on the platform, two stacks of 1, covers the cost at multiplier 1 but not at 2.
        Assert.True(platform.hasEnoughResourcesFor(twoWood, 1));
        Assert.False(platform.hasEnoughResourcesFor(twoWood, 2));

        // No planks: the stone and wood that are there stay.
        platform.consumeResources(new List<ResourceBase> { scene.stonePrefab, scene.woodPrefab, scene.planksPrefab }, 1);
        Assert.Equal(new[] { 3, 1, 1 }, new[] { scene.stoneOnPlatform.amount, scene.woodOnPlatform1.amount, scene.woodOnPlatform2.amount });

        platform.consumeResources(new List<ResourceBase> { scene.stonePrefab, scene.woodPrefab }, 1);
        // Destroy acts at the end of the frame, so one step must run before the emptied wood
        // stacks compare equal to null.
        play(scene, "wait 0.02");
        Assert.Equal(2, scene.stoneOnPlatform.amount);
        Assert.True(scene.woodOnPlatform1 == null && scene.woodOnPlatform2 == null);
    }

    [Fact]
    public void UpgradeTablePaysTheLevelsCostAndRaisesTheLevel()
    {
        // Holding up for 2 s and then right brings the player onto the building's upgrade table. A
        // white label means the platform can pay the cost.
        GameScene scene = play(new GameScene("fixed"), "touch 200 200", up, "wait 2", right, "wait 0.5", "release", "wait 0.1");
        BaseBuilding building = scene.building;
        GameObject costs = building.transform.Find("UpgradeTable").Find("Requirements").gameObject;
        Assert.Equal("1 white", icon(costs));
        // After 3 s the upgrade pays 1 of the platform's 3 stone and swaps in the Level1 model.
        play(scene, "wait 3");
        Assert.Equal(1, building.level);
        Assert.Equal(2, scene.stoneOnPlatform.amount);
        Assert.Equal(new[] { "Level1(Clone)" }, models());
        Assert.True(building.transform.Find("ProduceTable").gameObject.activeSelf);

        // Leaving first cancels; staying 3 s pays 2 for level 2.
        string[] reenter = { "touch 200 200", left, "wait 0.5", right, "wait 0.5", "release" };
        play(scene, reenter);
        // One second on the table, then leaving: the timer is dropped, and 2.5 s off the table do
        // not finish it.
        play(scene, "wait 1", "touch 200 200", left, "wait 0.5", "release", "wait 2.5");
        Assert.Equal(1, building.level);
        // Level 2 takes the 2 stone left, so the emptied stack is destroyed.
        play(scene, "touch 200 200", right, "wait 0.5", "release", "wait 3.1");
        Assert.Equal(2, building.level);
        Assert.True(scene.stoneOnPlatform == null);

        // Level 3 asks for 3 stone and none is there.
        play(scene, reenter);
        play(scene, "wait 3.1");
        // With no stone on the platform the cost of 3 shows red and the level stays.
        Assert.Equal("3 red", icon(costs));
        Assert.Equal(2, building.level);

        // StoneB (5) carried onto the platform pays it; the upgrade table goes.
        play(scene, "touch 200 200", right, "wait 0.5", down, "wait 0.5", "release", "button",
            "touch 200 200", left, "wait 0.5", "release", "button",
            "touch 200 200", up, "wait 0.5", "release", "wait 3.1");
        Assert.Equal(3, building.level);
        // Of StoneB's 5, level 3 takes 3 and leaves 2. models lists only Level3, so the older
        // level models are gone.
        Assert.Equal(2, scene.stoneB.amount);
        Assert.Equal(new[] { "Level3(Clone)" }, models());
        Assert.Null(building.transform.Find("UpgradeTable"));
    }

    [Fact]
    public void ProduceTableTurnsInputIntoOutputTimesTheLevel()
    {
        // The first part repeats the upgrade test's walk up to level 2, then walks for 1 s to the
        // produce table.
        GameScene scene = play(new GameScene("fixed"), "touch 200 200", up, "wait 2", right, "wait 0.5", "release", "wait 3.1",
            "touch 200 200", left, "wait 0.5", right, "wait 0.5", "release", "wait 3.1", "touch 200 200", left, "wait 1", "release", "wait 0.1");
        Assert.Equal(2, scene.building.level);
        GameObject inputs = scene.building.transform.Find("ProduceTable").Find("Requirements").gameObject;
        Assert.Equal("2 white", icon(inputs));
        play(scene, "wait 3");
        ResourceBase planks = Object.FindObjectsOfType<ResourceBase>().Single(r => r.resourceType == RESOURCE_TYPES.PLANKS);
        // The 2 wood on the platform become 4 planks, the output times level 2, placed at 0, 0, 6.
        Assert.Equal(4, planks.amount);
        near(new Vector3(0, 0, 6), planks.transform.position);
        Assert.True(scene.woodOnPlatform1 == null && scene.woodOnPlatform2 == null);

        // The wood is gone: nothing more is made.
        play(scene, "touch 200 200", right, "wait 0.5", left, "wait 0.5", "release", "wait 3.1");
        Assert.Equal("2 red", icon(inputs));
        // With no wood left the inputs show red, and a second visit adds no planks stack.
        Assert.Single(Object.FindObjectsOfType<ResourceBase>(), r => r.resourceType == RESOURCE_TYPES.PLANKS);
    }

    [Fact]
    public void UnlockerTakesItsRequirementsFromItsPlatformOnce()
    {
        GameScene scene = play(new GameScene(), "touch 200 200", down, "wait 0.5", left, "wait 1", "release", "wait 0.1");
        AreaUnlocker unlocker = scene.unlocker;
        // The unlocker asks for 2 wood, and its platform has none, so the label is red.
        Assert.Equal("2 red", icon(unlocker.requirementContainer));
        Assert.True(scene.gates.leftGateClosed.activeSelf);

        // WoodA (4) carried onto the unlocker's platform.
        play(scene, "touch 200 200", right, "wait 0.5", up, "wait 0.5", "release", "button",
            "touch 200 200", down, "wait 0.5", "release", "button",
            "touch 200 200", left, "wait 0.5", "release", "wait 0.1");
        // WoodA dropped on the platform gives 2 of its 4 to the unlocker, which then opens the
        // gates and swaps its particles.
        Assert.Equal(2, scene.woodA.amount);
        Assert.True(scene.gates.leftGateOpened.activeSelf && scene.gates.rightGateOpened.activeSelf);
        Assert.False(scene.gates.leftGateClosed.activeSelf);
        Assert.True(unlocker.particleUnlocked.isPlaying);
        Assert.False(unlocker.particleLocked.isPlaying);

        // Entering again takes nothing more, and the unlocker's requirement list is left with no
        // shown resources.
        play(scene, "touch 200 200", right, "wait 0.5", left, "wait 0.5", "release", "wait 0.1");
        Assert.Equal(2, scene.woodA.amount);
        Assert.Empty(unlocker.requirementContainer.GetComponentsInChildren<ResourceBase>());
    }

    [Fact]
    public void GatesSwapTheirModelsAndStartAsOpenedSays()
    {
        GameScene scene = new GameScene();
        Gates gates = scene.gates;
        // The order is left closed, right closed, left opened, right opened, as built by
        // models(Gates).
        Assert.Equal(new[] { true, true, false, false }, models(gates));
        gates.OpenGates();
        Assert.Equal(new[] { false, false, true, true }, models(gates));
        gates.CloseGates();
        Assert.Equal(new[] { true, true, false, false }, models(gates));

        // A copy made with opened set shows the opened models once a step has run.
        gates.opened = true;
        Gates copy = Object.Instantiate(gates);
        play(scene, "wait 0.02");
        Assert.Equal(new[] { false, false, true, true }, models(copy));
    }

    [Fact]
    public void CubeLogsWhatTouchesIt()
    {
        // The player picks the axe, then walks up through the cube and back. This gives the cube
        // both a trigger with the carried axe and a collision with the player.
        GameScene scene = play(new GameScene(), "touch 200 200", right, "wait 0.5", "button");
        string log = said(scene, up, "wait 0.5", down, "wait 0.5");
        foreach (string line in new[] { "Trigger with Axe", "Collision with Player", "Trigger ended with Axe", "Collision ended with Player" })
        {
            // Matching whole lines keeps a message from passing as part of a longer one.
            Assert.Contains(line, log.Split(Environment.NewLine));
        }
    }

    [Fact]
    public void VariableStickPushesTheBallEachFixedStep()
    {
        GameScene scene = play(new GameScene("variable", "fixed"), "touch 200 200", right, "wait 0.5");
        // 25 steps each add input 1 x speed 10 x 0.02.
        near(new Vector3(5, 0, 0), scene.ball.velocity);
        // The x of 1.3 fits a ball starting at x 0 that moves by its new velocity each step: 0.2 ×
        // (1 + 2 + … + 25) × 0.02 = 1.3.
        near(new Vector3(1.3f, 0, -8), scene.ball.transform.position);
    }

    static GameScene play(GameScene scene, params string[] commands)
    {
        foreach (string command in commands)
        {
            // The command is the assert message, so a refused command names itself in the failure.
            Assert.True(scene.Command(command), command);
        }
        return scene;
    }

    /// <summary>
    /// Console.Out is restored in finally, even when a command fails, so later output goes to the
    /// real console again.
    /// </summary>
    static string said(GameScene scene, params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            play(scene, commands);
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    static void near(Vector3 expected, Vector3 actual)
    {
        // The vectors count as equal when the distance between them is under 0.01.
        Assert.True((expected - actual).magnitude < 0.01f, "expected " + expected + ", was " + actual);
    }

    /// <summary>
    /// The background is compared in pixels with z 0. The axes are compared to 2 decimals after
    /// rounding, so 0.7071 passes as 0.71.
    /// </summary>
    static void stick(GameScene scene, float x, float y, bool shown, float horizontal, float vertical)
    {
        near(new Vector3(x, y, 0), scene.background.position);
        Assert.Equal(shown, scene.background.gameObject.activeSelf);
        Assert.Equal(horizontal, scene.stick.Horizontal, 2);
        Assert.Equal(vertical, scene.stick.Vertical, 2);
    }

    static TMP_Text label(ResourceBase resource) => resource.textAmount.GetComponent<TextMeshPro>();

    /// <summary>
    /// GetComponentsInChildren leaves out inactive objects, so this reads the last shown
    /// requirement. Any colour other than exact white is reported as red.
    /// </summary>
    static string icon(GameObject container)
    {
        TMP_Text text = label(container.GetComponentsInChildren<ResourceBase>().Last());
        return text.text + (text.color.Equals(Color.white) ? " white" : " red");
    }

    /// <summary>
    /// Only active level models are found, since FindObjectsOfType skips inactive objects.
    /// Instantiated ones carry the (Clone) suffix.
    /// </summary>
    static string[] models() => Object.FindObjectsOfType<Transform>().Select(t => t.gameObject.name).Where(name => name.StartsWith("Level")).ToArray();

    static bool[] models(Gates gates) => new[] { gates.leftGateClosed, gates.rightGateClosed, gates.leftGateOpened, gates.rightGateOpened }.Select(g => g.activeSelf).ToArray();
}
