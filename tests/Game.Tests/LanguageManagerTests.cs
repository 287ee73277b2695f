using Xunit;

public class LanguageManagerTests
{
	[Fact]
	public void GetTextLooksUpTheChosenLanguageAndFillsArguments()
	{
		LanguageManager lm = new LanguageManager();
		lm.m_dKorean["HELLO"] = "-";
		lm.m_dEnglish["HELLO"] = "Hello #1@#2";
		lm.SetBaseLanguage("English");

		Assert.Equal("Hello Ann\n#2", lm.GetText("HELLO", "Ann"));
		// The Korean table decides whether an id is known.
		lm.m_dEnglish["ONLY_EN"] = "x";
		Assert.Equal("ONLY_EN", lm.GetText("ONLY_EN"));
	}
}
