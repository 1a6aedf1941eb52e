/// <summary>
/// Other-item kinds (ItemOther.Type) whose award is shown by name alone. No item of this game's
/// table has them, so they are numbered after ItemOther.eType's kinds.
/// </summary>
public enum eItemOther
{
	TAKARA_SINGLE = (int)ItemOther.eType.GrowthMaterial + 1,
	HONEY_SINGLE,
	FRUIT_SINGLE,
	INS_SINGLE,
}
