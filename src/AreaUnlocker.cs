/*
 * Keeps an area closed until the player has placed the listed resources on the linked build
 * platform. On entering the trigger the player sees one icon per requirement, each marked by
 * whether the platform holds enough of that single resource. If every requirement is met in the
 * same entry, the resources are consumed, the gates open and the particles switch to the unlocked
 * effect. Once unlocked, later entries do nothing, and leaving the trigger hides and clears the
 * icons.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class AreaUnlocker : MonoBehaviour
{
    public Gates gates;
    public BuildPlatform buildPlatform;
    public List<ResourceBase> requiresToUnlock;
    public AudioClip unlockSound;
    public List<GameObject> resourcesOnUnlockedArea;
    public GameObject requirementContainer;
    private bool unlocked = false;

    public ParticleSystem particleUnlocked;
    public ParticleSystem particleLocked;
    // Start is called before the first frame update
    void Start()
    {
        // Applies the unlocked visuals when the flag is already set by the time Start runs.
        if (unlocked)
        {
            toggleParticlesUnlocked();
            gates.OpenGates();
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void hideRequirementInfo()
    {
        ResourceBase[] children = requirementContainer.gameObject.GetComponentsInChildren<ResourceBase>();
        foreach (ResourceBase child in children)
        {
            Destroy(child.gameObject);
        }
    }

    private void showRequirementInfo()
    {
        setRequirementContainerVisibility(true);
        PopulateRequirementContainer();
    }
    private void setRequirementContainerVisibility(bool isVisible)
    {
        requirementContainer.SetActive(isVisible);
    }

    public void PopulateRequirementContainer()
    {
        // Icons are spaced 0.5 units apart along world X from the container's position, so with
        // three requirements they sit at offsets 0, 0.5 and 1.
        for (int i = 0; i < requiresToUnlock.Count; i++)
        {
            var unlockResource = requiresToUnlock[i];
            //this "i * 0.5f" is just to put the resources side by side in alignment
            Vector3 offset = Vector3.right * 0.5f * i;

            Vector3 vector = requirementContainer.transform.position;
            vector += offset;
            var requirementObject = Instantiate(unlockResource, vector, Quaternion.identity);
            requirementObject.textAlwaysVisible = true;

            requirementObject.transform.parent = requirementContainer.transform;
            // Checks this one requirement alone at correction 1, so each icon reflects its own
            // resource even when others are short.
            bool isWithSufficientResources = buildPlatform.hasEnoughResourcesFor(new List<ResourceBase> { unlockResource }, 1);
            requirementObject.SetAvailabilityState(isWithSufficientResources);
        }
    }
    void OnTriggerEnter(Collider other)
    {
        // After unlocking, requirement icons are no longer shown.
        if (unlocked) return;
        GameObject collidedGameObject = other.gameObject;
        if (collidedGameObject.CompareTag(PlayerController.tagName))
        {
            showRequirementInfo();
        }

        if (collidedGameObject.CompareTag(PlayerController.tagName) && canUnlock())
        {
            unlock();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(PlayerController.tagName))
        {
            setRequirementContainerVisibility(false);
            hideRequirementInfo();
        }
    }

    private bool canUnlock()
    {
        return buildPlatform.hasEnoughResourcesFor(requiresToUnlock, 1);
    }

    void unlock()
    {
        // Rechecks so resources are never consumed unless the whole list is covered.
        if (canUnlock())
        {
            buildPlatform.consumeResources(requiresToUnlock, 1);
            unlocked = true;
            gates.OpenGates();
            toggleParticlesUnlocked();
            hideRequirementInfo();
        }
    }
    private void toggleParticlesUnlocked()
    {
        if (unlocked)
        {
            particleLocked.Stop();
            particleUnlocked.Play();

        }
        else
        {
            particleLocked.Play();
            particleUnlocked.Stop();
        }
    }
}
