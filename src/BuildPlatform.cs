/*
 * Tracks the resource objects currently inside its trigger and answers whether they cover a list
 * of requirements, summing amounts per resource type across separate piles. consumeResources takes
 * the amounts out of those piles and destroys the ones that run out. A requirement's needed amount
 * is its own amount times the correction factor passed in.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]

public class BuildPlatform : MonoBehaviour
{
    private HashSet<ResourceBase> resources = new HashSet<ResourceBase>();

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(ResourceBase.tagName))
        {
            ResourceBase res = other.gameObject.GetComponent<ResourceBase>();
            resources.Add(res);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(ResourceBase.tagName))
        {
            ResourceBase res = other.gameObject.GetComponent<ResourceBase>();
            resources.Remove(res);
            Debug.Log("Platform lost: " + res.resourceType);
        }
        if (other.gameObject.CompareTag(PlayerController.tagName))
        {
            resources.Remove(null);
        }
    }
    private int amountForResource(ResourceBase res)
    {
        return resources.Aggregate(0, (acc, anotherResource) =>
        {
            // Skips entries that compare equal to null, which for Unity objects includes ones
            // already destroyed.
            if (anotherResource == null) return acc;

            if (anotherResource.resourceType != res.resourceType) return acc;

            return acc + anotherResource.amount;
        });
    }
    private ResourceBase getRefToResourceOnPlatformBy(ResourceBase res)
    {
        //Let's say we can have 2 resources in the array, and still not enough because the total amount is missing
        return resources.Where((r) => r != null).Where((r) => r.resourceType == res.resourceType).First();
    }
    public void consumeResources(List<ResourceBase> input, int amountLevelCorrection)
    {
        // Nothing is taken unless every requirement can be met, which also keeps the First call in
        // the loop from finding no match.
        if (!hasEnoughResourcesFor(input, amountLevelCorrection)) return;


        foreach (ResourceBase resourceObj in input)
        {
            int amountRequiredToConsume = resourceObj.amount * amountLevelCorrection;

            while (amountRequiredToConsume > 0)
            {
                ResourceBase refToResourceOnPlatformBy = getRefToResourceOnPlatformBy(resourceObj);
                int amountOnPlatformByPrimaryRes = refToResourceOnPlatformBy.amount;
                refToResourceOnPlatformBy.RemoveAmount(amountRequiredToConsume);
                // Reduced by what the pile held before removal: needing 5 with a first pile of 3
                // leaves 2 to take from the next pile of that type, and the loop ends once this
                // reaches zero or below.
                amountRequiredToConsume -= amountOnPlatformByPrimaryRes;

                if (refToResourceOnPlatformBy.amount <= 0)
                {
                    resources.Remove(refToResourceOnPlatformBy);
                    Destroy(refToResourceOnPlatformBy.gameObject);
                }
            }
        }

    }

    public bool hasEnoughResourcesFor(List<ResourceBase> requiredResources, int amountLevelCorrection)
    {
        foreach (ResourceBase resourceObj in requiredResources)
        {
            int amountRequired = resourceObj.amount * amountLevelCorrection;
            int totalGroupedResourcesOnPlatform = amountForResource(resourceObj);

            // Each requirement is compared with the full platform total for its type; an empty
            // list returns true.
            if (amountRequired > totalGroupedResourcesOnPlatform) return false;
        }

        return true;
    }
}
