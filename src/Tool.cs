/*
 * A holdable tool of a Tools kind, held at a small offset in the pick slot and dropped 0.2 up.
 */
using UnityEngine;


public class Tool : MonoBehaviour,  IPickableAndDroppable
{
    public Tools toolType;
    void IPickableAndDroppable.Dropped()
    {

    }

    float IPickableAndDroppable.GetDropHeight()
    {
        return 0.2f;
    }

    Vector3 IPickableAndDroppable.GetHoldPosition()
    {
        return new Vector3(0.08f, 0.1f, 0.08f);
    }

    void IPickableAndDroppable.Picked()
    {
    }
}
