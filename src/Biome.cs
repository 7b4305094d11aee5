/// <summary>
/// Scenery of one side of a road segment; the two transition pieces join a hill and a meadow.
/// </summary>
public enum Biome
{
	MEADOW,
	HILL,
	HILL_TO_MEADOW,
	MEADOW_TO_HILL,
	HOUSE,
	CROSSING,
	RIVER
}
