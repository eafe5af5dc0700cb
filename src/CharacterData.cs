/// <summary>
/// Serializable character state: move speed, facing (left by default) and carried inventory.
/// </summary>
[System.Serializable]
public class CharacterData : TangibleElementData
{
    public float moveSpeed;
    public Direction facing = Direction.LEFT;
    public InventoryData inventory = new InventoryData();

}
