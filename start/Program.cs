// The start: plays the engine's part for the first scenes and runs the game from its logo to the
// start menu, then prints what the game holds. A second run finds the sheets, the start date and the
// reminder flags that the first stored.
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        Application.systemLanguage = Scenes.SystemLanguageOf(CultureInfo.CurrentUICulture);
        Scenes.Register(Scenes.SheetsFolder);
        Engine.LoadNow(Scenes.Logo);
        if (!Engine.StepUntil(() => SceneManager.GetActiveScene().name == "StartMenuScreen", 3000))
        {
            System.Console.WriteLine("The start menu was not reached.");
            return 1;
        }
        Engine.StepSeconds(3);
        System.Console.WriteLine();
        System.Console.WriteLine("Scene:    " + SceneManager.GetActiveScene().name);
        System.Console.WriteLine("Language: " + LocalizationController.instance.language);
        System.Console.WriteLine("Player:   " + GameSettings.playerName);
        System.Console.WriteLine("Coins:    " + GameSettings.currency);
        System.Console.WriteLine("Stamina:  " + GameSettings.stamina);
        var keys = typeof(GameSettings).GetFields(BindingFlags.Public | BindingFlags.Static)
            .Where(f => f.IsLiteral && f.Name.StartsWith("META_")).Select(f => (string)f.GetValue(null)).Distinct()
            .Where(PlayerPrefs.HasKey);
        System.Console.WriteLine("Saved:    " + string.Join(", ", keys));
        return 0;
    }
}
