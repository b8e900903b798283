using System;
using System.Linq;
using TMPro;
using UnityEngine;

/// <summary>
/// Starts the scene with the stick named by the first argument and reads commands, one a line, from
/// standard input; after each wait it prints what the scene shows.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        GameScene scene;
        try
        {
            scene = new GameScene(args.Length > 0 ? args[0] : "floating", args.Length > 1 ? args[1] : "floating");
        }
        catch (ArgumentException e)
        {
            Console.WriteLine(e.Message);
            return 1;
        }
        Console.WriteLine("Commands: touch X Y, drag X Y, release, button, wait S");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "")
            {
                continue;
            }
            if (!scene.Command(line))
            {
                Console.WriteLine("? cannot read: " + line);
            }
            else if (line.StartsWith("wait"))
            {
                print(scene);
            }
        }
        return 0;
    }

    static void print(GameScene scene)
    {
        Transform player = scene.player.transform;
        Transform carried = player.Find("PickSlot").Cast<Transform>().FirstOrDefault();
        ResourceBase carriedResource = carried?.GetComponent<ResourceBase>();
        Console.WriteLine("player at " + player.position + " facing " + player.forward + ", carrying "
            + (carried == null ? "nothing" : carried.gameObject.name + (carriedResource == null ? "" : " x" + carriedResource.amount)));
        Console.WriteLine("stick input (" + scene.stick.Horizontal.ToString("0.00") + ", " + scene.stick.Vertical.ToString("0.00")
            + "), background at " + (Vector2)scene.background.position + (scene.background.gameObject.activeSelf ? " shown" : " hidden"));
        Console.WriteLine("animator: " + string.Join(", ", new[] { PlayerController.isWalking, PlayerController.isCarrying, PlayerController.isMiningWood, PlayerController.isMiningStone }
            .Select(flag => flag + "=" + scene.animator.GetBool(flag))));
        foreach (ResourceBase resource in UnityEngine.Object.FindObjectsOfType<ResourceBase>())
        {
            TMP_Text label = resource.textAmount.GetComponent<TextMeshPro>();
            Console.WriteLine("  " + resource.gameObject.name + ": " + resource.resourceType + " x" + resource.amount + " at " + resource.transform.position
                + ", label \"" + label.text + "\" " + (label.color.Equals(Color.white) ? "white" : "red") + (resource.textAmount.activeSelf ? " shown" : " hidden"));
        }
        string models = string.Join(", ", UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject.name)
            .Where(name => new[] { "Level", "Tree", "Rock", "Stump", "Rubble" }.Any(name.StartsWith)));
        string tables = string.Join(", ", new[] { "ProduceTable", "UpgradeTable" }.Where(name => scene.building.transform.Find(name)?.gameObject.activeSelf == true));
        Console.WriteLine("building level " + scene.building.level + ", tables: " + (tables == "" ? "none" : tables) + "; models: " + models);
        Console.WriteLine("gates " + (scene.gates.leftGateOpened.activeSelf ? "open" : "closed") + ", particles: "
            + (scene.unlocker.particleUnlocked.isPlaying ? "unlocked" : "") + (scene.unlocker.particleLocked.isPlaying ? "locked" : ""));
        if (scene.ball != null)
        {
            Console.WriteLine("ball at " + scene.ball.transform.position);
        }
    }
}
