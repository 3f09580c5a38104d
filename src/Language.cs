/// <summary>
/// Index of a language's entry in the per-language content arrays; English is at 0.
/// </summary>
public enum Language
{
	EN,
	RU
}
