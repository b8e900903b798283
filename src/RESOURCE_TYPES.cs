/// <summary>
/// Resource kinds; stacking only merges stacks whose types are equal.
/// </summary>
public enum RESOURCE_TYPES
{
    AMBER,
    BOAT,
    CANNON,
    CART,
    CLOTH,
    CHARCOAL,
    COSSACK,
    FOOD,
    FUR,
    FISH,
    FIREARM,
    GRAINS,
    STONE,
    POWDER,
    HORSE,
    IRON_ORE,
    PLANKS,
    METAL_PARTS,
    MONEY,
    WOOD
}
