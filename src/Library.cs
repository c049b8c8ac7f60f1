using System.Globalization;

public static class Library {

	/// <summary>
	/// The machine's language by its English name, as SystemLanguage names it ("English",
	/// "Spanish").
	/// </summary>
	public static string GetLanguage()
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		if (!culture.IsNeutralCulture && culture.Parent != CultureInfo.InvariantCulture) {
			culture = culture.Parent;
		}
		return culture.EnglishName;
	}
}
