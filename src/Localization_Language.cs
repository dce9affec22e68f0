/// <summary>
/// The languages a string can be translated into, English first.
/// </summary>
public enum Localization_Language
{
	English,
	French,
	German,
	Russian,
	Spanish,
}
