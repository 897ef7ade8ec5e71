/// <summary>
/// Enemy-specific character data type; it adds no members beyond CharacterDataClass.
/// </summary>
public class EnemyDataClass : CharacterDataClass

{



}
