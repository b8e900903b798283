/*
 * A stack of one resource type that shows its amount on a TextAmount child label, can be picked up
 * and dropped by the player, and merges with other stacks up to maxStacked. Its collider is made a
 * trigger so the player can walk through it; the label appears while the player is inside it or
 * when textAlwaysVisible is set, and is hidden while picked. An amount that reaches zero or below
 * destroys the object.
 */
using System;
using TMPro;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class ResourceBase : MonoBehaviour, IPickableAndDroppable
{

    public int amount;
    public RESOURCE_TYPES resourceType;
    public GameObject textAmount;
    public bool textAlwaysVisible;
    private bool isPicked = false;
    public int maxStacked;

    public static String tagName = "Resource";
    private void Start()
    {
        GetComponent<BoxCollider>().isTrigger = true;
        textAmount = transform.Find("TextAmount").gameObject;
        setAmountTextVisible(textAlwaysVisible);

        updateText();
    }

    // Adding resource value from player or another resources
    public int AddAmount(int addValue)
    {
        amount += addValue;
        updateText();
        return amount;
    }

    public void StackWith(ResourceBase another)
    {
        // Worked example: maxStacked 10, amount 7, another.amount 5 gives space 3, so this becomes
        // 10 and the other 2; a full stack returns without change.
        int spaceInStack = maxStacked - amount;
        if(spaceInStack <= 0)
        {
            return;
        }
        int valueToStack = Mathf.Min(spaceInStack, another.amount);
        this.AddAmount(valueToStack);
        another.RemoveAmount(valueToStack);
    }

    // Remove resource value from resource itself
    public void RemoveAmount(int removeValue)
    {
        this.amount -= removeValue;
        updateText();
        // A stack emptied by stacking into another ends at 0 and is destroyed here.
        if (amount <= 0)
        {
            Destroy(gameObject);
            return;
        }
        
    }
    public ResourceBase(int amount, RESOURCE_TYPES resourceType)
    {
        this.amount = amount;
        this.resourceType = resourceType;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(PlayerController.tagName)){
            setAmountTextVisible(true);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (other.CompareTag(PlayerController.tagName))
        {
            setAmountTextVisible(textAlwaysVisible);
        }
    }

    void setAmountTextVisible(bool isVisible)
    {
        // Shown when asked or always visible, but never while picked.
        textAmount.SetActive((isVisible || textAlwaysVisible) && !isPicked);
    }

    public void updateText()
    {
        try
        {
            TMP_Text textMeshPro = textAmount.GetComponent<TextMeshPro>();
            textMeshPro.text = amount.ToString();
        } catch (MissingReferenceException)
        {
            Debug.Log("there is bug");
        }
    }

    public bool canStackWith(ResourceBase another) {
        // Type is matched by the caller; this checks only that this stack still has room.
        return amount < maxStacked;
    }

    public void setCollisionEnable(bool enable)
    {
        GetComponent<Collider>().enabled = enable;
    }

    public void SetAvailabilityState(bool isEnough)
    {
        Color textColor = isEnough ? Color.white : Color.red;
        textAmount.GetComponent<TextMeshPro>().color = textColor;
    }

    public void Picked()
    {
        isPicked = true;
        setAmountTextVisible(false);
    }

    public void Dropped()
    {
        isPicked = false;
        setAmountTextVisible(textAlwaysVisible);
    }

    float IPickableAndDroppable.GetDropHeight()
    {
        // Dropped resources are placed at world y = 0.
        return 0.0f;
    }

    Vector3 IPickableAndDroppable.GetHoldPosition()
    {
        return Vector3.zero;
    }
}
