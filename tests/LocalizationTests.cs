/*
 * Checks text lookup: a parameter filled into a pt-BR string, an explicit language whose entry has
 * more than one accepted wording, a label refreshing when re-enabled, and an unknown id.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LocalizationTests : GameTest
{
    [Fact]
    public void J34_LocalizeWithParametersAndVariantsAndTextRefreshes()
    {
        Boot("pt-BR");
        Assert.Equal("Fiz 42 pontos!", LocalizationController.instance.Localize("facebook_game_title", new[] { "42" }));
        // The en entry has variants, so either wording is accepted.
        Assert.Contains(LocalizationController.instance.Localize("gameover_victory", null, "en"), new[] { "Victory!", "You won!" });

        var text = new GameObject("Label").AddComponent<LocalizationText>();
        // The label is off while the language changes; switching it on again must load the Spanish
        // text.
        text.gameObject.SetActive(false);
        text.localizationID = "startmenu_stamina";
        LocalizationController.instance.language = "es";
        text.gameObject.SetActive(true);
        Assert.Equal("Energía", text.text);
    }

    [Fact]
    public void LocalizationTextWithAnUnknownIdKeepsItsTextAndLogs()
    {
        Boot();
        var text = new GameObject("Label").AddComponent<LocalizationText>();
        text.text = "before";
        text.localizationID = "no_such_id";
        text.LoadText();
        Assert.Equal("before", text.text);
        Assert.Contains("LocalizationController Error: ID no_such_id not found", Debug.logs);
    }
}
