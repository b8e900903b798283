/*
 * Moves the player from the on-screen joystick each frame, turning the body and pick slot to face
 * the motion, keeping the camera at a fixed offset and feeding walking and carrying into animator
 * bools. Trigger contacts fill the shared candidateToPick state and may stack resources or start
 * mining, while onPickDrop picks the candidate up or drops carryItem.
 */
using System;
using UnityEngine;

public class PlayerController : MonoBehaviour
{

    public Camera gameCamera;
    public CharacterController controller;
    public Joystick joystick;
    public int level;

    /// <summary>
    /// At full stick deflection of length 1 this moves 4 units per second.
    /// </summary>
    private float playerSpeed = 4f;

    /// <summary>
    /// Null when the hands are empty.
    /// </summary>
    private GameObject carryItem;
    private GameObject candidateToPick;
    /// <summary>
    /// Carried items are parented here so they follow and turn with the player.
    /// </summary>
    private GameObject pickSlot;

    public AudioClip pickDropSound;
    private AudioSource audioSource;
    public static String toolTag = "Tool";
    public static String tagName = "Player";

    public Animator animator;

    public static string isWalking = "isWalking";
    public static string isIdle = "isIdle";
    public static string isCarrying = "isCarrying";
    public static string isMiningWood = "isMiningWood";
    public static string isMiningStone = "isMiningStone";

    void Start()
    {
        pickSlot = transform.Find("PickSlot").gameObject;
        updateCameraPosition();
        audioSource = GetComponent<AudioSource>();
        Transform playerModel = transform.Find("PlayerModel");
        animator = playerModel.GetComponent<Animator>();
    }

    void Update()
    {
        // Stick x maps to world x and stick y to world z.
        Vector3 direction = new Vector3(joystick.Horizontal, 0, joystick.Vertical);
        controller.Move(direction * Time.deltaTime * playerSpeed);

        bool playerIsWalking = direction != Vector3.zero;
        // Heading only changes while moving, so the player keeps facing its last direction.
        if (playerIsWalking)
        {
            gameObject.transform.forward = direction;
            pickSlot.transform.forward = direction;
        }

        updateCameraPosition();
        animator.SetBool(PlayerController.isWalking, playerIsWalking);
        animator.SetBool(PlayerController.isCarrying, carryItem != null);
    }

    void OnTriggerEnter(Collider other)
    {
        // Resources become the candidate and, when the type matches the carried stack, merge into
        // it at once; tools only wait for onPickDrop.
        if (isResourceGameObject(other.gameObject))
        {
            candidateToPick = other.gameObject;
            autoPick(candidateToPick.GetComponent<ResourceBase>());
        }
        else if (isToolGameObject(other.gameObject))
        {
            candidateToPick = other.gameObject;
        } else if (isMineableResourceGameObject(other.gameObject)) {
            processMiningOfResource(other.GetComponent<MineableResource>());
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Leaving any resource or tool clears the candidate, whichever object it was.
        if (isResourceGameObject(other.gameObject) || isToolGameObject(other.gameObject))
        {
            candidateToPick = null;
        } else if (isMineableResourceGameObject(other.gameObject)) {
            stopMiningResourceOnExit(other.GetComponent<MineableResource>());
        }
    }

    void updateCameraPosition()
    {
        // A player at (2, 0, 3) puts the camera at (2, 5, -2).
        gameCamera.transform.position = new Vector3(transform.position.x, 5f, transform.position.z - 5f);
    }

    /// <summary>
    /// False when nothing or a non-resource such as a tool is carried; otherwise needs equal types
    /// and room in the carried stack.
    /// </summary>
    private bool canStackResource(ResourceBase other)
    {
        if (carryItem == null)
        {
            return false;
        }

        ResourceBase carryItemResource = carryItem.GetComponent<ResourceBase>();
        if (carryItemResource == null)
        {
            return false;
        }


        return other.resourceType == carryItemResource.resourceType && carryItemResource.canStackWith(other);
    }

    private void autoPick(ResourceBase other)
    {
        if (canStackResource(other))
        {
            stackResource(other);
        }
    }

    /// <summary>
    /// With empty hands it picks the candidate if there is one; while holding anything it drops it.
    /// The sound plays only when one of these happens.
    /// </summary>
    public void onPickDrop()
    {
        if (carryItem == null && candidateToPick != null)
        {
            pickGameObject(candidateToPick);
            audioSource.PlayOneShot(pickDropSound);
        }
        else if (carryItem != null)
        {
            dropPickedObject();
            audioSource.PlayOneShot(pickDropSound);
        }
    }

    private void pickGameObject(GameObject obj)
    {
        carryItem = obj;
        IPickableAndDroppable ipad = carryItem.GetComponent<IPickableAndDroppable>();
        
        carryItem.transform.parent = pickSlot.transform;

        carryItem.transform.localPosition = ipad.GetHoldPosition();
        carryItem.transform.rotation = Quaternion.identity;
        // This local rotation replaces the world rotation set on the line above.
        carryItem.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 45));
        ipad.Picked();
        candidateToPick = null;
    }

    private void dropPickedObject()
    {
        IPickableAndDroppable ipad = carryItem.GetComponent<IPickableAndDroppable>();
        candidateToPick = null;
        carryItem.transform.parent = null;
        Vector3 playerPosition = transform.position;
        // Lands under the player at the item's own height: 0 for resources, 0.2 for tools.
        carryItem.transform.position = new Vector3(playerPosition.x, ipad.GetDropHeight(), playerPosition.z);
        carryItem.transform.rotation = Quaternion.identity;
        ipad.Dropped();

        // Cleared only after the transform calls above have used it.
        carryItem = null;
    }

    private void stackResource(ResourceBase another)
    {
        ResourceBase carryItemResource = carryItem.GetComponent<ResourceBase>();
        // Skips stacking when the passed resource is the carried one itself.
        if (another != carryItemResource)
        {
            carryItemResource.StackWith(another);
        }
    }

    bool isResourceGameObject(GameObject obj)
    {
        return obj.CompareTag(ResourceBase.tagName);
    }

    bool isToolGameObject(GameObject obj)
    {
        return obj.CompareTag(toolTag);
    }

    bool isMineableResourceGameObject(GameObject obj)
    {
        return obj.CompareTag(MineableResource.tagName);
    }

    public Tool CarriedTool
    {
        get
        {
            if (carryItem != null && isToolGameObject(carryItem))
            {
                return carryItem.GetComponent<Tool>();
            }
            return null;
        }
    }

    void processMiningOfResource(MineableResource mineableResource)
    {
        // Needs a held tool the resource accepts; the resource names the animator bool, and the
        // callback given to startMining turns it off again.
        if (carryItem != null && isToolGameObject(carryItem))
        {
            Tool tool = carryItem.GetComponent<Tool>();
            if (mineableResource.canBeProcessedByTool(tool))
            {
                animator.SetBool(mineableResource.miningAnimationName, true);
                mineableResource.startMining(() => { stopMiningResourceAnimation(mineableResource); });
            }
        }
    }

    /// <summary>
    /// The animation is cleared before the resource is told to stop.
    /// </summary>
    void stopMiningResourceOnExit(MineableResource mineableResource)
    {
        stopMiningResourceAnimation(mineableResource);
        mineableResource.stopMining();
    }

    void stopMiningResourceAnimation(MineableResource mineableResource)
    {
        animator.SetBool(mineableResource.miningAnimationName, false);
    }

}
