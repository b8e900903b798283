/*
 * Manages a building that is upgraded in levels by spending resources placed on its build
 * platform, and that, from level 1 on, turns input resources into output. The model for the
 * current level is picked from levelsGO by index and swapped on each upgrade, so that list needs
 * an entry for every level up to maxLevel. Child objects named ProduceTable and UpgradeTable are
 * shown, hidden or removed to match the level.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseBuilding : MonoBehaviour
{
    public BuildPlatform buildPlatform;
    public List<GameObject> levelsGO;

    public int level;

    private string dummyTag = "DummyGameObject";
    private GameObject currentGameObject;
    public List<ResourceBase> requiresToBuild;
    public List<ResourceBase> input;
    public ResourceBase output;

    private int maxLevel = 3;
    // Start is called before the first frame update
    void Start()
    {
        GameObject obj = levelsGO[level];

        this.currentGameObject = Instantiate(obj, this.transform.position, obj.transform.rotation);

        // Placeholder children tagged DummyGameObject are removed once the real model exists.
        foreach (Transform child in transform)
        {
            if (child.gameObject.CompareTag(dummyTag))
            {
                Destroy(child.gameObject);
            }
        }

        setVisibilityForProduceTable();
        setVisibilityForUpgradeTable();
    }
    public int amountLevelCorrection
    {
        // Upgrade costs scale as 1 + level: from level 0 each requirement is paid once, from level
        // 2 three times.
        get { return 1 + level; }
    }
    public int productionOutputLevelCorrection
    {
        get { return level; }
    }
    public bool canUpgrade()
    {
        bool isMaxLevel = this.level >= maxLevel;
        // Fails at level 3 or above even with enough resources.
        return buildPlatform.hasEnoughResourcesFor(this.requiresToBuild, this.amountLevelCorrection) && !isMaxLevel;
    }

    public bool upgradeBuilding()
    {
        if (canUpgrade())
        {
            buildPlatform.consumeResources(this.requiresToBuild, this.amountLevelCorrection);
            Destroy(currentGameObject);
            this.level++;
            GameObject obj = levelsGO[level];

            this.currentGameObject = Instantiate(obj, this.transform.position, transform.rotation, this.transform);
            // Set everything else visibility according to current level
            this.setVisibilityForProduceTable();
            this.setVisibilityForUpgradeTable();
            return true;
        }
        return false;
    }

    private void setVisibilityForProduceTable()
    {
        bool isVisible = this.level > 0;
        transform.Find("ProduceTable").gameObject.SetActive(isVisible);
    }
    private void setVisibilityForUpgradeTable()
    {
        Transform upgradeTransform = transform.Find("UpgradeTable");
        if (this.level >= maxLevel)
        {
            Destroy(upgradeTransform.gameObject);
        }

    }
    public bool CanProduce()
    {
        return this.buildPlatform.hasEnoughResourcesFor(this.input, 1);
    }
    public bool Produce()
    {
        if (CanProduce())
        {
            this.buildPlatform.consumeResources(this.input, 1);
            ResourceBase obj = Instantiate(this.output, this.buildPlatform.transform.position, Quaternion.identity);
            // Output scales with level, so an output amount of 5 yields 10 at level 2; level 0
            // would yield 0, and at that level the produce table is hidden.
            obj.amount = this.output.amount * productionOutputLevelCorrection;
            return true;
        }

        return false;
    }

}
