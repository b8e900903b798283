/*
 * A table that upgrades its building when the building allows it, showing the build requirements
 * scaled by the building's level correction.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeBuildingBase : ActionableTableBase
{
    public override bool CanStartProcess()
    {
        return baseBuilding.canUpgrade();
    }

    public override void PopulateRequirementContainer()
    {
        List<ResourceBase> items = baseBuilding.requiresToBuild;
        for (var i = 0; i < items.Count; i++)
        {
            ResourceBase r = items[i];
            Vector3 positionCorrection = Vector3.right * 0.5f * i;
            Vector3 position = requirementContainer.transform.position;
            position += positionCorrection;
            // Copies are placed 0.5 apart along x in list order.
            ResourceBase requirementObject = Instantiate(r,
                position,
                Quaternion.identity);
            requirementObject.textAlwaysVisible = true;
            // The displayed amount is multiplied, e.g. 3 with a correction of 2 shows 6; the same
            // factor goes to the availability check below.
            requirementObject.amount = requirementObject.amount * baseBuilding.amountLevelCorrection;
            requirementObject.transform.parent = requirementContainer.transform;

            bool enoughResource = baseBuilding.buildPlatform.hasEnoughResourcesFor(new List<ResourceBase>() { r }, baseBuilding.amountLevelCorrection);
            requirementObject.SetAvailabilityState(enoughResource);
        }
    }

    public override void ExecuteAttachedAction()
    {
        baseBuilding.upgradeBuilding();
    }
}
