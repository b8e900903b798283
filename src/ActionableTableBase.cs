/*
 * Base for a station that runs a timed action while the player stands in its trigger. Entering
 * shows requirement icons through the subclass's PopulateRequirementContainer. If CanStartProcess
 * also passes, a sound plays, the start time is stored and the animator flag is set. Update polls
 * that time, and once more than three seconds have passed it clears the icons, calls
 * ExecuteAttachedAction and resets the animation. Leaving the trigger clears the start time first,
 * so an unfinished action is dropped without running.
 */
using System;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public abstract class ActionableTableBase : MonoBehaviour
{
    public BaseBuilding baseBuilding;
    public GameObject requirementContainer;
    public AudioClip actionSound;
    private AudioSource audioSource;
    /// <summary>
    /// Three seconds: the action runs on the first frame after this much wall-clock time has passed
    /// since the player triggered it.
    /// </summary>
    private TimeSpan actionDuration = new TimeSpan(0, 0, 3);
    /// <summary>
    /// Null means no action is pending; it is set on a qualifying trigger entry and cleared on
    /// completion or exit.
    /// </summary>
    private DateTime? onActionStartedTime;
    public GameObject animatedObject;
    public String activeAnimationName = "producing";

    public abstract bool CanStartProcess();

    public abstract void PopulateRequirementContainer();

    public abstract void ExecuteAttachedAction();

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        processAction();
    }


    void setRequirementContainerVisibility(bool isVisible)
    {
        requirementContainer.SetActive(isVisible);
    }

    private void processAction()
    {
        if (onActionStartedTime != null)
        {
            var diff = DateTime.Now - onActionStartedTime;
            if (diff > actionDuration)
            {
                // Cleared before finalizing so the action runs once per start rather than on every
                // later frame.
                onActionStartedTime = null;
                finalizeAction();
            }
        }

    }

    private void finalizeAction()
    {
        hideRequirementInfo();
        ExecuteAttachedAction();
        stopAnimation();
    }
    private void showRequirementInfo()
    {
        setRequirementContainerVisibility(true);
        PopulateRequirementContainer();

    }
    private void hideRequirementInfo()
    {
        var children = requirementContainer.gameObject.GetComponentsInChildren<ResourceBase>();

        foreach (var child in children)
        {
            Destroy(child.gameObject);
        }
    }
    void OnTriggerEnter(Collider other)
    {
        GameObject collidedGameObject = other.gameObject;
        print(collidedGameObject.tag);
        if (collidedGameObject.CompareTag(PlayerController.tagName))
        {
            showRequirementInfo();
        }

        if (collidedGameObject.CompareTag(PlayerController.tagName) && CanStartProcess())
        {
            audioSource.PlayOneShot(actionSound);
            onActionStartedTime = DateTime.Now;
            startAnimation();
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(PlayerController.tagName))
        {
            stopAnimation();
            setRequirementContainerVisibility(false);
            audioSource.Stop();
            onActionStartedTime = null;
            hideRequirementInfo();
        }
    }

    private void startAnimation()
    {
        animatedObject.GetComponent<Animator>().SetBool("isActionActive", true);
    }

    private void stopAnimation()
    {
        animatedObject.GetComponent<Animator>().SetBool("isActionActive", false);

    }
}
