/// <summary>
/// The kinds of tool a Tool component can be set to.
/// </summary>
public enum Tools
{
    AXE,
    PICKAXE
}
