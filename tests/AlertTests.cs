/*
 * Checks that AlertScreen.Alert, given a caller component, opens a dialog that shows only the
 * buttons of its alert type and runs the callback of the button clicked. For a yes/no alert, it
 * also checks that the other callback stays unrun and that the screen unloads after the click.
 */
using UnityEngine;
using Xunit;

public class AlertTests : GameTest
{
    [Fact]
    public void J30_YesNoAlertRunsTheYesCallbackAndUnloads()
    {
        Boot();
        var caller = new GameObject("Caller").AddComponent<TutorialModalPositionView>();
        bool yes = false, no = false;
        AlertScreen.Alert(caller, "Title", "Message", AlertScreen.ALERT_YN, null, () => yes = true, () => no = true);
        Engine.Step(2);
        Assert.Equal("Title", DialogTitle());
        Assert.False(DialogPannel("AlertScreen").Find("BotaoOk").gameObject.activeSelf);
        ClickDialog("BotaoSim");
        Assert.True(yes);
        Assert.False(no);
        Assert.False(Loaded("AlertScreen"));
    }

    [Fact]
    public void OkAlertRunsItsCallback()
    {
        Boot();
        var caller = new GameObject("Caller").AddComponent<TutorialModalPositionView>();
        bool ok = false;
        AlertScreen.Alert(caller, "T", "M", AlertScreen.AlertType.OK, () => ok = true);
        Engine.Step(2);
        Assert.False(DialogPannel("AlertScreen").Find("BotaoSim").gameObject.activeSelf);
        ClickDialog("BotaoOk");
        Assert.True(ok);
    }
}
