using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Inspector references for the loading screen, the spreadsheet connection and the default sheets,
/// Base64 as they are stored, used when the spreadsheet can't be reached.
/// </summary>
[System.Serializable]
public class LoadingDataModel
{
    public FadeImage fadeFx;
    public Text loadingTxt;
    public Text tipTxt;
    public GooglePlayServiceController gps;
    public SpreadsheetConnector gsfu;
    public bool forceLoadSpreadsheet;

    public string default_settings;
    public string default_balls;
    public string default_powerups;
    public string default_promos;
    public string default_rankingPrices;
}
