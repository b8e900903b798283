/*
 * A table that runs its building's produce action when the building reports it can produce, and
 * lays out one copy of each required input on its requirement container.
 */
using System.Collections.Generic;
using UnityEngine;

public class ProduceTable : ActionableTableBase
{
    
    public override bool CanStartProcess()
    {
        return baseBuilding.CanProduce();
    }

    public override void ExecuteAttachedAction()
    {
        baseBuilding.Produce();
    }

    public override void PopulateRequirementContainer()
    {
        List<ResourceBase> items = baseBuilding.input;
        for (var i = 0; i < items.Count; i++)
        {
            ResourceBase r = items[i];
            // Copies are spaced 0.5 right per index: the third input (i = 2) sits 1.0 right of the
            // container.
            Vector3 positionCorrection = Vector3.right * 0.5f * i;
            Vector3 position = requirementContainer.transform.position;
            position += positionCorrection;
            ResourceBase requirementObject = Instantiate(r,
                position,
                Quaternion.identity);
            requirementObject.textAlwaysVisible = true;
            requirementObject.transform.parent = requirementContainer.transform;

            // Each input is checked on its own at multiplier 1, and a copy that isn't covered
            // shows red text.
            bool enoughResource = baseBuilding.buildPlatform.hasEnoughResourcesFor(new List<ResourceBase>() { r }, 1);
            requirementObject.SetAvailabilityState(enoughResource);
        }
    }
}
