/// <summary>
/// Letter case of a localized label.
/// </summary>
public enum Letters
{
	UPPER_FIRST,
	UPPER_CASE,
	LOWER_CASE
}
