// (int)SkinTheme picks the theme's objects in UI_ThemeHandler.
public enum SkinTheme
{
	Summer,
	Winter,
	Spring,
}
