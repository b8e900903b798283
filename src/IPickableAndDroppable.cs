/*
 * Hooks and placement offsets the player uses when picking or dropping items.
 */
using UnityEngine;
interface IPickableAndDroppable
{
    void Picked();
    void Dropped();
    float GetDropHeight();

    Vector3 GetHoldPosition();
}
