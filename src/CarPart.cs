/// <summary>
/// Paintable part of a car, one palette each.
/// </summary>
public enum CarPart
{
	BODY,
	BODY2,
	GLASS,
	RIMS
}
