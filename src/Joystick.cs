using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Which stick axes give input, and how the stick base is placed on screen.
/// </summary>
public enum AxisOptions { Both, Horizontal, Vertical }
public enum JoystickType { Fixed, Floating, Dynamic }

/// <summary>
/// The on-screen stick: input is the finger's offset from the background's centre over its radius,
/// at most 1 long.
/// </summary>
public class Joystick : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public AxisOptions axisOptions = AxisOptions.Both;
    [SerializeField] protected RectTransform background;

    private RectTransform baseRect;
    private Vector2 input = Vector2.zero;

    public float Horizontal { get { return axisOptions == AxisOptions.Vertical ? 0 : input.x; } }
    public float Vertical { get { return axisOptions == AxisOptions.Horizontal ? 0 : input.y; } }

    protected virtual void Start()
    {
        baseRect = GetComponent<RectTransform>();
    }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        OnDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 radius = background.sizeDelta / 2;
        input = (eventData.position - (Vector2)background.position) / radius;
        HandleInput(input.magnitude, input.normalized, radius, null);
    }

    protected virtual void HandleInput(float magnitude, Vector2 normalised, Vector2 radius, Camera cam)
    {
        if (magnitude > 1)
        {
            input = normalised;
        }
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        input = Vector2.zero;
    }

    /// <summary>
    /// A screen point as an anchored position on the stick's own rect.
    /// </summary>
    protected Vector2 ScreenPointToAnchoredPosition(Vector2 screenPosition)
    {
        return screenPosition - (Vector2)baseRect.position;
    }
}
