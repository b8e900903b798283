using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Which stick axes give input, and how the stick base is placed on screen.
/// </summary>
public enum AxisOptions { Both, Horizontal, Vertical }
public enum JoystickType { Fixed, Floating, Dynamic }
