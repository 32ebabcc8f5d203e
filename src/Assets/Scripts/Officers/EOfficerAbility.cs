// An officer's special ability, parsed by name from the officer tables' "ability" key.
public enum EOfficerAbility
{
	NONE,
	Passive,
	Active
}
