/*
 * Checks a German entry and the German LANG_ID, an empty string for unknown ids, and the English
 * fallback for an unknown language.
 */
using Xunit;

public class LocalizationTests
{
    [Fact]
    public void TableGivesTheLanguageTextEmptyForUnknownIdsAndFallsBackToEnglish()
    {
        var manager = new LocalizationManager();
        manager.init("German");
        Assert.Equal("Laden", manager.GetText("LOADING"));
        Assert.Equal("de", manager.GetText(LString.LANG_ID));
        Assert.Equal(string.Empty, manager.GetText("NO_SUCH_ID"));

        manager.init("Klingon");
        Assert.Equal("Loading", manager.GetText("LOADING"));
    }
}
